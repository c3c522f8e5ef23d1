/*
 * Action that toggles the actor's nano cloak. After the base execution succeeds, an active cloak
 * is turned off; otherwise a sound plays, the cloak turns on and the action deactivates.
 */
using UnityEngine;

namespace Cult
{
    public class NanoCloakAction : ActionBase
    {
        private Material _nanoCloakMaterial;

        public NanoCloakAction()
        {
        }

        /// <summary>
        /// Passes 0 for the base cost and 0 for the activation distance.
        /// </summary>
        public NanoCloakAction(OnMapObject actingOnMapObject, PossibleActions actionType) : base(actingOnMapObject,
            actionType, 0, 0)
        {
        }

        public override bool TryToExecute()
        {
            if (base.TryToExecute() && ActingPersonObject != null)
            {
                // Turning the cloak off returns false and leaves the action active; only turning
                // it on returns true.
                if (ActingPersonObject.actionSettings.HasHiddenIdentity)
                {
                    ActingPersonObject.DeactivateNanoCloak();
                }
                else
                {
                    AudioController.AudioSfxConfessorNanocloack(ActingOnMapObject.Position);
                    ActingPersonObject.ActivateNanoCloak();
                    UnActivateAction(false);
                    return true;
                }
            }

            return false;
        }
    }
}
