/*
 * Carries the saved target, two targeting flags, a vector and hit points, which are handed by ref
 * to PersonObject.LoadCustomData.
 */
using UnityEngine;

namespace Cult
{
    public struct PersonObjectCustomSavedData
    {
        public OnMapObject target;
        public bool orderTargeting;
        public bool blockAutoTargeting;
        /// <summary>
        /// Both person loaders fill this from the keys named direction.
        /// </summary>
        public Vector3 destination;
        public float hp;

        public PersonObjectCustomSavedData(OnMapObject target, bool orderTargeting, bool blockAutoTargeting,
            Vector3 destination, float hp)
        {
            this.target = target;
            this.orderTargeting = orderTargeting;
            this.blockAutoTargeting = blockAutoTargeting;
            this.destination = destination;
            this.hp = hp;
        }
    }
}
