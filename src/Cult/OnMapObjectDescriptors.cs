/*
 * Holds the serialized building and person descriptors and derives lookups from them.
 * BuildInteractionsMatrix gives every descriptor an index, with buildings first and then persons.
 * It fills a three-layer table of the interaction each actor type would use on each target type.
 * GetInteractionFromMatrix reads that table through those indices, so the matrix must be built
 * before any lookup. FreeTechnologies and IsTechnologyLocked scan the same descriptor lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class OnMapObjectDescriptors
    {
        public BuildingDescriptors buildingDescriptors;
        public PersonDescriptors personDescriptors;

        private Interaction.Interactions[,,] _interactionsMatrix;
        private List<ActionBase.PossibleActions> _freeTechnologies;

        /// <summary>
        /// Built lazily on first use by joining the free technologies of all building descriptors
        /// and then all person descriptors. The result is cached while it is non-empty.
        /// </summary>
        public List<ActionBase.PossibleActions> FreeTechnologies
        {
            get
            {
                if (_freeTechnologies.IsNullOrEmpty())
                {
                    _freeTechnologies = new List<ActionBase.PossibleActions>();

                    foreach (var buildingTypeDescriptor in buildingDescriptors.ListOfDescriptors)
                    {
                        _freeTechnologies.AddRange(buildingTypeDescriptor.FreeTechnologies);
                    }

                    foreach (var personTypeDescriptor in personDescriptors.ListOfDescriptors)
                    {
                        _freeTechnologies.AddRange(personTypeDescriptor.FreeTechnologies);
                    }
                }

                return _freeTechnologies;
            }
        }

        /// <summary>
        /// Returns true when any person or building descriptor unlocks the action, meaning the
        /// action needs that descriptor before it can be used.
        /// </summary>
        internal bool IsTechnologyLocked(ActionBase.PossibleActions actionType)
        {
            PersonTypeDescriptor personTech = personDescriptors.ListOfDescriptors.FirstOrDefault(x => x.IsUnlockingTechnology(actionType));
            BuildingTypeDescriptor buildingTech  = buildingDescriptors.ListOfDescriptors.FirstOrDefault(x => x.IsUnlockingTechnology(actionType));

            return personTech != null || buildingTech != null;
        }

        /// <summary>
        /// Builds a table indexed [actor, target, relation] of size n by n by 3, where n is the
        /// building count plus the person count. With 2 buildings and 3 persons the table is 5x5x3,
        /// and index 3 is personDescriptors[1]. Relation 0 uses the target's WhatAllyCanDoToMe
        /// list, 1 uses WhatCanBeDoneToMeIfImNeutral and 2 uses WhatEnenmyCanDoToMe.
        /// </summary>
        internal void BuildInteractionsMatrix()
        {
            var buildingDescriptorsListOfDescriptors = buildingDescriptors.ListOfDescriptors;
            var personDescriptorsListOfDescriptors = personDescriptors.ListOfDescriptors;

            var contBuilding = buildingDescriptorsListOfDescriptors.Count;
            var contPerson = personDescriptorsListOfDescriptors.Count;

            _interactionsMatrix = new Interaction.Interactions[contBuilding + contPerson, contBuilding + contPerson, 3];

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < contBuilding + contPerson; j++)
                {
                    for (int k = 0; k < contBuilding + contPerson; k++)
                    {
                        var listActionsAlly = new List<Interaction.Interactions>();

                        // Building actors are given an empty action list, so every building row
                        // ends up as BlankInteraction. Each pass also writes the descriptor's
                        // inMatrixIndex.
                        if (j < contBuilding)
                        {
                            buildingDescriptorsListOfDescriptors[j].inMatrixIndex = j;
                            listActionsAlly = new List<Interaction.Interactions>();
                        }
                        else
                        {
                            personDescriptorsListOfDescriptors[j - contBuilding].inMatrixIndex = j;
                            listActionsAlly = personDescriptorsListOfDescriptors[j - contBuilding].WhatCanIDo;
                        }

                        List<Interaction.Interactions> listActionsToSearch = new List<Interaction.Interactions>();

                        if (k < contBuilding)
                        {
                            if (i == 0)
                            {
                                listActionsToSearch = buildingDescriptorsListOfDescriptors[k].WhatAllyCanDoToMe;
                            }

                            if (i == 1)
                            {
                                listActionsToSearch = buildingDescriptorsListOfDescriptors[k].WhatCanBeDoneToMeIfImNeutral;
                            }

                            if (i == 2)
                            {
                                listActionsToSearch = buildingDescriptorsListOfDescriptors[k].WhatEnenmyCanDoToMe;
                            }
                        }
                        else
                        {
                            if (i == 0)
                            {
                                listActionsToSearch = personDescriptorsListOfDescriptors[k - contBuilding].WhatAllyCanDoToMe;
                            }

                            if (i == 1)
                            {
                                listActionsToSearch = personDescriptorsListOfDescriptors[k - contBuilding].WhatCanBeDoneToMeIfImNeutral;
                            }

                            if (i == 2)
                            {
                                listActionsToSearch = personDescriptorsListOfDescriptors[k - contBuilding].WhatEnenmyCanDoToMe;
                            }
                        }

                        bool found = false;

                        // Walks the target's list in its own order and stores the first entry the
                        // actor can perform. If nothing matches, the cell gets BlankInteraction.
                        for (int l = 0; l < listActionsToSearch.Count; l++)
                        {
                            if (listActionsAlly.Contains(listActionsToSearch[l]))
                            {
                                _interactionsMatrix[j, k, i] = listActionsToSearch[l];
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            _interactionsMatrix[j, k, i] = Interaction.Interactions.BlankInteraction;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for objects that are neither a PersonObject nor a Building.
        /// </summary>
        public OnMapObjectDescriptor FindOnMapObjectDescriptor(OnMapObject obj)
        {
            OnMapObjectDescriptor ans = null;

            if (obj is PersonObject)
            {
                ans = personDescriptors.Find(obj as PersonObject);
            }
            else if (obj is Building)
            {
                ans = buildingDescriptors.Find(obj as Building);
            }

            return ans;
        }

        /// <summary>
        /// matrixIndex is the relation layer, from 0 to 2. Both objects' descriptors need the
        /// inMatrixIndex assigned by BuildInteractionsMatrix.
        /// </summary>
        internal Interaction.Interactions GetInteractionFromMatrix(OnMapObject onMapObject, OnMapObject target, int matrixIndex)
        {
            return _interactionsMatrix[onMapObject.DescriptorOfThisObject.inMatrixIndex,
                target.DescriptorOfThisObject.inMatrixIndex, matrixIndex];
        }
    }
}
