/*
 * Holds the three destructible descriptors set in the Inspector and looks one up by type. Add must
 * run before Find, because it stamps each descriptor with its type and fills the lookup list.
 */
using System;
using System.Collections.Generic;

namespace Cult
{
    [Serializable]
    public class DestructibleDescriptors
    {
        public DestructibleDescriptor canister;
        public DestructibleDescriptor barrel;
        public DestructibleDescriptor gasTank;

        private List<DestructibleDescriptor> _descriptors = new List<DestructibleDescriptor>();

        public void Add()
        {
            canister.type = DestructableObject.EType.Canister;
            barrel.type = DestructableObject.EType.Barrel;
            gasTank.type = DestructableObject.EType.GasTank;

            _descriptors.Add(barrel);
            _descriptors.Add(canister);
            _descriptors.Add(gasTank);
        }

        /// <summary>
        /// Searches the list in order and returns the first descriptor with that type, or default
        /// when none matches, which includes every call made before Add.
        /// </summary>
        public DestructibleDescriptor Find(DestructableObject.EType destructibleType)
        {
            return _descriptors.Find(descriptor => descriptor.type == destructibleType);
        }

        public void Clear()
        {
            _descriptors.Clear();
        }
    }
}
