/*
 * Turns one interaction on or off for a unit type by editing the WhatCanIDo list returned for
 * personType from the prefabs manager's person descriptors; base.activate is not called here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class EnableInteractionForOneUnitTypeJob : Job
    {
        public EPersonType personType;
        public Interaction.Interactions interaction;
        public bool enable = true;

        public override void activate()
        {

            List<Interaction.Interactions> whatCanIDo = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(personType).WhatCanIDo;
            if (enable)
            {
                // The Contains check stops repeated activations from adding the interaction twice;
                // in the else branch, Remove does nothing when the interaction is absent.
                if (!whatCanIDo.Contains(interaction))
                {
                    whatCanIDo.Add(interaction);
                }
            }
            else
            {
                whatCanIDo.Remove(interaction);
            }
        }
    }
}
