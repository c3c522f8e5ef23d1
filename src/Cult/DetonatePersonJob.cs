/*
 * While activated is still false, detonates each non-null forWho object and then runs base
 * activation.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Job = Cult.Job;

namespace Cult {
  public class DetonatePersonJob : Job {
    public override void activate() {
      if (!activated) {
        foreach (var item in forWho) {
          if (item != null) {
            item.Detonate();
          }
        }
        base.activate();
      }
    }
  }
}
