/*
 * Building that marks its type as a gym on start.
 */
using UnityEngine;

namespace Cult
{
    public class Gym : Building
    {
        protected override void Start()
        {
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.Gym;
            base.Start();
        }
    }
}
