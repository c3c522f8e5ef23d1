/*
 * Sends a list of attackers against one target when the job activates. If a building placement is
 * linked, Start subscribes to it, and the first building it spawns becomes the target before the
 * subscription is dropped. On activation, the person of each non-null attacker gets a combat
 * interaction and an attack-to-position strategy aimed at the target. Base activation runs after
 * that.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult {
  public class AttackingWaveJob : Job {
    [Required]
    [ValidateInput("ListOMOValidation", "Required field!!!")]
    public List<OnMapObject> attackers;

    [Required]
    public OnMapObject target;

    [Required]
    public BuildingPlacement targetPlacement;

    private void Start() {
      
      if (targetPlacement != null) {
        targetPlacement.Register(OnBuildingSpawned);
      }
    }

    private void OnBuildingSpawned(OnMapObject spawnedBuilding) {
      target = spawnedBuilding;
      targetPlacement.Unregister(OnBuildingSpawned);
    }

    public override void UpdatePlacement() {
      targetPlacement = target.GetComponentInParent<BuildingPlacement>();
    }

    public override void activate() {
      if (target != null) {
        foreach (OnMapObject oMO in attackers) {
          if (oMO != null) {
            Person person = (oMO as PersonObject).person;
            if (person != null) {
              // Units that are currently shooting get a Shoot interaction, and all others get
              // Fight.
              person.OrderInteraction = (person.pObj.IsShooting ? (Interaction) new Shoot(person) : new Fight(person));
              person.OrderStrategy = new AttackToPositionStrategy(person, target);
            }
          }
        }
      }

      base.activate();
    }
  }
}
