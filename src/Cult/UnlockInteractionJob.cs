/*
 * When the activation work runs, unblocks each listed interaction in the map settings and then
 * enables every non-null building tracked by the person manager.
 */
using static Cult.Interaction;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UnlockInteractionJob : JobDoneAfterLoad
    {
        public List<Interactions> interactionsToUnlock;

        public UnlockInteractionJob() { }

        protected override void MakeActivationJob()
        {
            foreach (Interactions interaction in interactionsToUnlock)
            {
                CGC.i.mapSettings.UnblockInteraction(interaction);
            }

            List<Building> buildings = CGC.i.PersonManager.Buildings;
            foreach (Building building in buildings)
            {
                if (building != null)
                {
                    building.SetBuildingEnabled(true);
                }
            }
        }
    }
}
