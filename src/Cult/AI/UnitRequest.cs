/*
 * One person type and how many units of it a squad request wants; the count may be negative to
 * record a shortage.
 */
using System;
using UnityEngine;

namespace Cult.AI
{
    [Serializable]
    public class UnitRequest
    {
        [SerializeField]
        internal EPersonType personType;

        [SerializeField]
        internal int count;

        public UnitRequest(EPersonType personType, int count = 0)
        {
            this.personType = personType;
            this.count = count;
        }
    }
}
