/*
 * Turns the fallin into its resurrected form. It moves the fallin to teleportTarget when one is
 * set, switches its state machine to an upgrade into FalinResurrected, adds it to its cult's
 * believers and shows the story portrait for that type. Nothing happens unless fallin is a
 * PersonObject.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class FallinChangesJob : Job
    {
        [Required]
        public OnMapObject fallin;

        [Required]
        public GameObject teleportTarget;

        public override void activate()
        {
            base.activate();
            PersonObject personObject = fallin as PersonObject;
            if (personObject != null)
            {
                TryToTeleport();
                personObject.StateMachine.ChangeState(new StateMachine.BeingUpgradedStateActive(EPersonType.FalinResurrected));
                personObject.Cult.AddBeliever(personObject);

                CGC.i.ListVisualizer.ActivateStoryPortrait(personObject, EPersonType.FalinResurrected);
            }
        }

        private void TryToTeleport()
        {
            if (teleportTarget != null)
            {
                fallin.transform.position = teleportTarget.transform.position;
            }
        }
    }

}
