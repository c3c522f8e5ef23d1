/*
 * Descriptor that ties shared descriptor data to one cult type.
 */
using System;


namespace Cult
{
    [Serializable]
    public class FactionDescriptor : BaseDescriptor
    {
        public Cult.AvailableCults cultType;
    }
}
