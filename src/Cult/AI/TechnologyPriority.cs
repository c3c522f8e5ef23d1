/*
 * Serializable pair of a technology action and its integer priority. It is set only through the
 * constructor and exposed read-only to the assembly.
 */
using System;
using UnityEngine;

namespace Cult.AI
{
    [Serializable]
    public class TechnologyPriority
    {
        [SerializeField]
        private int _priority;

        [SerializeField]
        private ActionBase.PossibleActions _technology;

        public TechnologyPriority(int priority, ActionBase.PossibleActions technology)
        {
            _priority = priority;
            _technology = technology;
        }

        internal int Priority => _priority;

        internal ActionBase.PossibleActions Technology => _technology;
    }
}
