/*
 * Building whose second bar value is always full (1).
 */
using UnityEngine;

namespace Cult
{
    public abstract class DestructibleBuilding : Building
    {
        internal override float SecondBarValue
        {
            get { return 1f; }
        }
    }
}
