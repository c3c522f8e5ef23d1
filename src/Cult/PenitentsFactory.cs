/*
 * Building that marks its type as a penitents factory on start and otherwise keeps the base
 * behaviour.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class PenitentsFactory : Building
    {
        private void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            BuildingType = BuildingTypeDescriptor.TypesOfBuildings.PenitentsFactory;
            base.Start();
        }
    }
}
