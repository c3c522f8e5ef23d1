/*
 * Indexes the six inspector-assigned faction descriptors by their cultType so the generic base can
 * serve them keyed by Cult.AvailableCults.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cult
{
    [System.Serializable]
    public class FactionDescriptors : Descriptors<Cult.AvailableCults, FactionDescriptor>
    {
        public FactionDescriptor childrenOfFalin;
        public FactionDescriptor citizens;
        public FactionDescriptor corporations;
        public FactionDescriptor cultOfBlood;
        public FactionDescriptor cultOfFibonacci;
        public FactionDescriptor theOnes;

        /// <summary>
        /// Replaces DescriptorsDictionary; each field must be assigned and carry a distinct
        /// cultType, or the key selector or the duplicate-key check throws.
        /// </summary>
        public override void Add()
        {
            var descriptors = new List<FactionDescriptor>
            {
                childrenOfFalin, citizens, corporations, cultOfBlood, cultOfFibonacci, theOnes
            };
            DescriptorsDictionary = descriptors.ToDictionary(descriptor => descriptor.cultType, descriptor => descriptor);
        }
    }
}
