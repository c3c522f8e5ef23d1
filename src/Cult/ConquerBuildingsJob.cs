/*
 * Converts the buildings that spawn at the listed placements to a chosen owner when the job
 * activates. Start registers a spawn callback with each placement and keeps the delegates those
 * registrations return, and OnDestroy invokes them. Spawned buildings are collected in _buildings.
 * Activation converts each one still alive to the cult picked by newOwner.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Cult {
  public class ConquerBuildingsJob : Job {
    public Placement.Owner newOwner;

    [Required]
    [ValidateInput(
      "BPListValidation", "Required field!!!")]
    public List<BuildingPlacement> forWhoBuildingPlacements = new List<BuildingPlacement>();

    private List<OnMapObject> _buildings = new List<OnMapObject>();
    private UnityAction _onDeinitialize;
    private float lastTimeChecking = 0;
    private int _neededAmount;
    private Cult _ownersCult;

    /// <summary>
    /// The cult is recomputed on every read. The enemy case takes the first player whose cult is
    /// neither neutral nor local. If no such player exists, the previously stored value is returned
    /// unchanged, which may be null.
    /// </summary>
    private Cult OwnersCult {
      get {
        switch (newOwner) {
          case Placement.Owner.localPlayer:
            _ownersCult = CGC.i.PlayersControler.localPlayer.Cult;
            break;
          case Placement.Owner.neutralPlayer:
            _ownersCult = Cult.NeutralCult();
            break;
          case Placement.Owner.enemyPlayer:
            foreach (Player player in CGC.i.PlayersControler.players) {
              if (player.Cult != Cult.NeutralCult() && player.Cult != CGC.i.PlayersControler.localPlayer.Cult) {
                _ownersCult = player.Cult;
                break;
              }
            }
            break;
        }
        
        return _ownersCult;
      }
    }

    public override void activate() {
      base.activate();
      // Only buildings already spawned at the listed placements are converted.
      foreach (OnMapObject building in _buildings) {
        if (building != null) {
          building.ForceInstantConvert(OwnersCult);
        }
      }
    }

    private void Start() {
      foreach (BuildingPlacement buildingPlacement in forWhoBuildingPlacements) {
        if (buildingPlacement != null) {
          // Register returns a delegate, and these are combined into one multicast delegate that
          // OnDestroy calls.
          _onDeinitialize += buildingPlacement.Register(OnForWhoBuildingSpawned);
        }
      }

      _neededAmount = forWhoBuildingPlacements.Count;
    }

    private void OnForWhoBuildingSpawned(OnMapObject spawnedBuilding) {
      // check if there are already any nulls
      if (_buildings.Any(x => x == null)) {
        for (int i = 0; i < _buildings.Count; i++) {
          if (_buildings[i] == null) {
            _buildings[i] = spawnedBuilding;
            break;
          }
        }
      }
      else {
        _buildings.Add(spawnedBuilding);
      }
    }

    private void OnDestroy() {
      // unregister
      if (_onDeinitialize != null) {
        // Invokes each delegate collected in Start, in the order they were registered.
        _onDeinitialize();
      }
    }
  }
}
