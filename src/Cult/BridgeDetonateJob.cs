/*
 * After base activation, spawns the explosion prefab unrotated at the target's position and hides
 * the bridge. Nothing happens unless all three references are set.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult {
  public class BridgeDetonateJob : Job {
    [Required]
    public GameObject explosionPrefab;

    [Required]
    public GameObject target;

    [Required]
    public GameObject bridgeObject;

    public override void activate() {
      base.activate();
      if (explosionPrefab != null && target != null && bridgeObject != null) {
        Instantiate(explosionPrefab, target.transform.position, Quaternion.identity);
        bridgeObject.SetActive(false);
      }
    }
  }
}
