/*
 * Holds the data a Dogma copies when built: changed statistics, unlocked actions, its type and
 * separate campaign and skirmish faith costs.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class DogmaDescriptor : BaseDescriptor
    {
        public Statistics upgradeStatistics;
        public ActionBase.PossibleActions[] unlockingAction;
        public Dogma.PossibleDogmas dogmaType;
        public bool shouldBeShownOnRecieving = false;
        
        [SerializeField]
        private int _campaignCost;
        [SerializeField]
        private int _skirmishCost;
        
        private int? _faithCost;

        /// <summary>
        /// Chosen on first read from the map's skirmish flag and cached, so later flag changes or
        /// ImportCosts calls don't affect it.
        /// </summary>
        public int FaithCost => _faithCost ??= (CGC.i.mapSettings.isSkirmish ? _skirmishCost : _campaignCost);

        public DogmaDescriptor()
        {
        }

        public void ImportCosts(int campaignCost, int skirmishCost)
        {
            _campaignCost = campaignCost;
            _skirmishCost = skirmishCost;
        }
    }
}
