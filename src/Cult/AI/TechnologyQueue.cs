/*
 * Holds technology actions with their priorities as loaded from the scenario sheet. Sort orders
 * them by descending priority, and lookups find entries by action type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult.AI
{
    [Serializable]
    public class TechnologyQueue
    {
        [SerializeField]
        private List<TechnologyPriority> _technologiesPriority = new List<TechnologyPriority>();

        public TechnologyQueue()
        {
        }

        public void Add(int priority, ActionBase.PossibleActions technology)
        {
            _technologiesPriority.Add(new TechnologyPriority(priority, technology));
        }

        public void Sort()
        {
            // OrderByDescending is stable, so technologies with equal priority keep the order in
            // which they were added.
            _technologiesPriority = _technologiesPriority.OrderByDescending(technologyPriority => 
                technologyPriority.Priority).ToList();
        }

        public bool Contains(ActionBase.PossibleActions technology)
        {
            return _technologiesPriority.Any(technologyPriority => technologyPriority.Technology == technology);
        }

        /// <summary>
        /// Returns the priority of the first entry for that action type.
        /// </summary>
        public int PriorityOf(ActionBase.PossibleActions technologyType)
        {
            var tech = _technologiesPriority.Find(technologyPriority => technologyPriority.Technology == technologyType);
            return tech.Priority;
        }
    }
}
