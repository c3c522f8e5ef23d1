/*
 * A map object whose earn and pray hooks do nothing, which never reports itself dead, and whose
 * list-registration override has an empty body.
 */
using UnityEngine;

namespace Cult
{
    public class WayPoint : OnMapObject
    {
        public override void Earn(PersonObject pObj)
        {

        }

        public override void Pray(PersonObject pObj)
        {

        }

        public override bool IsDead()
        {
            return false;
        }

        protected override void AddToOnMapObjectsList()
        {

        }
    }
}
