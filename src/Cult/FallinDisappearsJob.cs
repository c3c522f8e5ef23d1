/*
 * Takes the fallin out of play. It deselects and deactivates the fallin, moves it to
 * teleportTarget when one is set, and removes it from its cult's believers, from every squad and
 * from the story units list. Only a PersonObject fallin is handled.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class FallinDisappearsJob : Job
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
                personObject.Deselect();
                personObject.gameObject.SetActive(false);
                TryToTeleportOutsideTheMap();
                personObject.Cult.RemoveBeliever(personObject);
                RemoveFromSquads(personObject);
                CGC.i.ListVisualizer.RemoveFromStoryUnitsList(personObject.PersonType);
            }
        }

        private void TryToTeleportOutsideTheMap()
        {
            if (teleportTarget != null)
            {
                fallin.transform.position = teleportTarget.transform.position;
            }
        }

        private void RemoveFromSquads(PersonObject fallinPerson)
        {
            // SelectedSquad is handled separately after the loop over Squads, so the fallin is
            // taken out of it even when that squad is not in Squads.
            Player localPlayer = fallinPerson.Cult.player;
            foreach (Squad squad in localPlayer.Squads)
            {
                squad.TryToRemove(fallinPerson);
            }
            localPlayer.SelectedSquad.TryToRemove(fallin);
        }
    }

}
