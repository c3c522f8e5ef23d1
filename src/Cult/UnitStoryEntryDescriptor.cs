/*
 * Serializable record of a story type, a description and the person type it suits; the shown type
 * has no members that read these private fields.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class UnitStoryEntryDescriptor 
    {
        private enum UnitSotryType
        {
            Backstory,
            Converting,
            Upgrade,
            Killed,
            Died
        }

        private UnitSotryType storyType;
        private string description;

        private EPersonType suitableFor = EPersonType.Unknown;
    }
}
