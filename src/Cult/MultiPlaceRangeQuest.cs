/*
 * Requires believers to visit each of several places. Every IsRealized call removes the places a
 * believer is within activationRange of, along with their map pointers. It returns true only once
 * the list is empty, which is on the call after the last place is reached.
 */
using System;
using System.Collections.Generic;
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cult
{
    public class MultiPlaceRangeQuest : Quest
    {
        [Required]
        [ValidateInput("ListValidation", "Required field!!!")]
        public List<GameObject> places;
        public float activationRange = 20;
        public override bool IsRealized()
        {
            if (places.Count == 0)
            {
                return true;
            }
            foreach (var beliver in CGC.i.PlayersControler.localPlayer.Cult.belivers)
            {
                // Each believer removes at most one place per call, the first one found within
                // range.
                if (beliver != null && places.Exists(x => (beliver.transform.position - x.transform.position).magnitude < activationRange))
                {
                    var go = places.Find(x => (beliver.transform.position - x.transform.position).magnitude < activationRange);
                    places.Remove(go);
                    // Walks backwards so that RemoveAt doesn't skip entries.
                    for (int i = mapPointers.Count - 1; i >= 0 ; i--)
                    {
                        if (mapPointers[i].WorldObject == go)
                        {
                            mapPointers[i].DestroyPointer();
                            mapPointers.RemoveAt(i);
                        }
                    }
                }
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            if (places.Count > 0)
            {
                foreach (var place in places)
                {
                    Gizmos.DrawWireSphere(place.transform.position, activationRange);   
                }
            }
        }
    }
}
