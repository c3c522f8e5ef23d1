/*
 * Skill indicator with its own static activation counter, so single-instance limits count only
 * ConversionRangeIndicator objects.
 */
using UnityEngine;

namespace Cult
{
    public class ConversionRangeIndicator : SingleInstanceIndicator
    {
        private static int _count;

        protected override int Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }
}
