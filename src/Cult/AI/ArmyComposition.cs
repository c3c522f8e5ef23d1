/*
 * Stores an ordered list of squad specializations and converts it to and from a compact string
 * with one letter per specialization. The scenario loader fills it from sheet cells via
 * PopulateFromString; GetSpecializationAt and SpecializationsCount let callers walk the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult.AI
{
    [Serializable]
    public class ArmyComposition
    {
        [SerializeField]
        private List<ESquadSpecialization> specializationsOrder = new List<ESquadSpecialization>();

        private readonly Dictionary<ESquadSpecialization, char> _specializationCharId =
            new Dictionary<ESquadSpecialization, char>
        {
            {ESquadSpecialization.None, 'N'},
            {ESquadSpecialization.Defend, 'D'},
            {ESquadSpecialization.Scout, 'S'},
            {ESquadSpecialization.Harass, 'H'},
            {ESquadSpecialization.Conquer, 'C'},
            {ESquadSpecialization.AttackHq, 'A'},
            {ESquadSpecialization.CounterAttack, 'X'},
            {ESquadSpecialization.Convert, 'V'},

        };

        /// <summary>
        /// Builds the code letter by letter; a specialization missing from the letter map makes the
        /// lookup throw.
        /// </summary>
        public string StringCode
        {
            get
            {
                var code = string.Empty;
                foreach (var specialization in specializationsOrder)
                {
                    code += _specializationCharId[specialization];
                }

                return code;
            }
        }

        /// <summary>
        /// Each character is matched by reverse lookup in the letter map; for example, "DCA"
        /// becomes Defend, Conquer, AttackHq. An unknown character matches nothing, and
        /// FirstOrDefault then yields the enum's default value, which is still added, so the list
        /// length always equals the string length.
        /// </summary>
        public void PopulateFromString(string compositionString)
        {
            specializationsOrder.Clear();
            for (int i = 0; i < compositionString.Length; i++)
            {
                var specialization =
                    _specializationCharId.FirstOrDefault(x => x.Value == compositionString[i]).Key;
                specializationsOrder.Add(specialization);
            }
        }

        public int SpecializationsCount => specializationsOrder.Count;

        public ESquadSpecialization GetSpecializationAt(int index)
        {
            return specializationsOrder[index];
        }
    }
}
