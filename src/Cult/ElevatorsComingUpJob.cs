/*
 * Enables the animators gathered by area finders. Each non-null finder is moved out of objs and
 * its animators are appended to the list, then every non-null collected animator is enabled.
 * Consumed finders are removed, so a later activation does not add their animators twice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult {
  public class ElevatorsComingUpJob : Job {
    internal List<Animator> animators = new List<Animator>();
    public List<AnimatorsInAreaFinder> objs;

    protected override bool ShouldActivateWhenLoading => true;

    public override void activate() {
      if (objs.Count > 0) {
        // The loop runs backwards because ActualizeList removes the current finder, which would
        // make a forward loop skip the next one.
        for (int i = objs.Count - 1; i >= 0; i--) {
          if (objs[i] != null) {
            ActualizeList(objs[i]);
          }
        }
      }

      foreach (Animator anim in animators) {
        if (anim != null) {
          anim.enabled = true;
        }
      }

      base.activate();
    }

    private void ActualizeList(AnimatorsInAreaFinder finder) {
      objs.Remove(finder);
      animators.AddRange(finder.animators);
    }
  }
}
