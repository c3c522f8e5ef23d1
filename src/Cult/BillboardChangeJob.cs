/*
 * Forces nearby billboards to a new texture. On activation it collects every BillboardInterpolator
 * whose collider is hit by a sphere sweep around this object, then tells each one to change to
 * changeTo over changingTime seconds. It also overrides ShouldActivateWhenLoading to return true.
 * When selected in the editor, the search radius is drawn as a cyan wire sphere.
 */
using System.Collections.Generic;
using UnityEngine;
using Job = Cult.Job;

namespace Cult {
  public class BillboardChangeJob : Job {
    private List<BillboardInterpolator> billboardsToChange;
    public TextureParameters changeTo;
    public float changingTime = 6;
    protected override bool ShouldActivateWhenLoading => true;

    public float inWhatRangeToSearch = 20;

    public override void activate() {
      billboardsToChange = new List<BillboardInterpolator>();
      // A sphere of radius inWhatRangeToSearch moves upward by the same distance. With a range of
      // 20 at y=0, it sweeps from y=0 to y=20, so colliders reaching from about y=-20 up to y=40
      // can be hit.
      RaycastHit[] hits = Physics.SphereCastAll(transform.position, inWhatRangeToSearch, Vector3.up,
        inWhatRangeToSearch);
      foreach (var item in hits) {
        BillboardInterpolator bill = item.collider.GetComponent<BillboardInterpolator>();
        if (bill != null) {
          billboardsToChange.Add(bill);
        }
      }

      foreach (var item in billboardsToChange) {
        item.ForceChange(changeTo, changingTime);
      }

      base.activate();
    }

    private void OnDrawGizmosSelected() {
      Gizmos.color = Color.cyan;
      Gizmos.DrawWireSphere(transform.position, inWhatRangeToSearch);
    }
  }
}
