/*
 * Binds to the nearest building within 1000 units once the network scene reports AllReady. It then
 * forwards ownership, health, death, and gate open, close and closed state to that building. There
 * is no type filter, so the nearest building is taken whether or not it is a Gate.
 * AddToOnMapObjectsList is empty, so this object does not register itself, and
 * onWhichSceneToAppear is not read here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Use it in story and mapeditor only
    /// </summary>
    public class GatePlacement : OnMapObject
    {
        public List<string> onWhichSceneToAppear;
        internal OnMapObject mapObject;

        public bool destroyed
        {
            get
            {
                if (mapObject is Building)
                {
                    return (mapObject as Building).destroyed;
                }
                return false;
            }
        }

        public override Cult Cult
        {
            get
            {
                if (mapObject != null)
                {
                    return mapObject.Cult;
                }
                return global::Cult.Cult.NeutralCult();
            }
        }

        public override float Hp
        {
            get
            {
                return mapObject.Hp;
            }
        }

        /// <summary>
        /// Unlike BuildingStoryPlacement, an unbound placement reports itself dead.
        /// </summary>
        public override bool IsDead()
        {
            if (mapObject != null)
            {
                return mapObject.IsDead();
            }
            return true;
        }

        public void open()
        {
            (mapObject as Gate).open();
        }

        public void close()
        {
            (mapObject as Gate).close();
        }

        /// <summary>
        /// False when unbound or when bound to something that is not a Gate.
        /// </summary>
        public bool isClosed
        {
            get
            {
                if (mapObject != null && mapObject is Gate)
                {
                    return (mapObject as Gate).isClosed;
                }
                return false;
            }
        }

        IEnumerator Start()
        {
            while (!CGC.i.NetworkSceneLauncher.AllReady)
            {
                yield return new WaitForSeconds(1f);
            }
            // Each closer hit shrinks the search radius to its own distance, so the last
            // assignment is the nearest building; null entries are skipped.
            float closest = 1000;
            foreach (var building in CGC.i.PersonManager.Buildings)
            {
                if (building != null && building != this)
                {
                    if ((building.transform.position - transform.position).sqrMagnitude < closest * closest)
                    {
                        mapObject = building;
                        closest = (building.transform.position - transform.position).magnitude;
                    }
                }
            }
        }



        public override void Earn(PersonObject pObj)
        {
        }

        public override void Pray(PersonObject pObj)
        {
        }

        public override void Die()
        {
            CGC.i.PersonManager.RemoveOnMapObjectFromListWhenDead(this);
        }

        protected override void AddToOnMapObjectsList()
        {
        }
    }
}
