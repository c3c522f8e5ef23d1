/*
 * Draws editor gizmos for a selected person: the computer player's observations as blue spheres,
 * the person's visual range as a yellow wire sphere, and red lines to observed objects inside that
 * range. Each layer has its own toggle, and all three share one alpha value.
 */
using UnityEngine;

namespace Cult.AI {
    [RequireComponent(typeof(PersonObject))]
    public sealed class PersonObjectVisualizer : MonoBehaviour {
        private PersonObject pObj;
        public bool DrawObservations = true;
        public bool DrawVisualRange = true;
        public bool DrawObservationsWhichAreSeen = true;
        public float alphaLevelOfGizmos = 1f;

        /// <summary>
        /// pObj is cached before enabled is set, so the reference exists even when the component
        /// switches itself off because the AI lacks full control.
        /// </summary>
        private void OnEnable() {
            pObj = GetComponent<PersonObject>();
            enabled = CGC.i.mapSettings.aiHasFullControll;
        }

        private void OnDrawGizmosSelected() {
            if (pObj == null)
                return;

            if (DrawObservations) {
                Color color = Color.blue;
                color.a = alphaLevelOfGizmos;
                Gizmos.color = color;

                // Observations belong to the whole computer player, not to this person, so every
                // observed object is marked; a person owned by a non-computer player draws none.
                ComputerPlayer computerPlayer = pObj.Cult.player as ComputerPlayer;
                if (computerPlayer != null) {
                    foreach (OnMapObjectObservation observation in computerPlayer.Observations) {
                        if(observation.OnMapObject)
                            Gizmos.DrawSphere(observation.OnMapObject.transform.position, 1.5f);
                    }
                }
            }

            if (DrawVisualRange) {
                Color color = Color.yellow;
                color.a = alphaLevelOfGizmos;
                Gizmos.color = color;
                Gizmos.DrawWireSphere(pObj.transform.position, pObj.personStats.VisualRange);
            }

            if (DrawObservationsWhichAreSeen) {
                Color color = Color.red;
                color.a = alphaLevelOfGizmos;
                Gizmos.color = color;

                ComputerPlayer computerPlayer = pObj.Cult.player as ComputerPlayer;
                if (computerPlayer != null) {
                    foreach (OnMapObjectObservation observation in computerPlayer.Observations) {
                        if(observation.OnMapObject) { 
                            // Squared distances avoid a square root: with VisualRange 10, an
                            // object 9 away gives 81 < 100 and gets a line.
                            if ((pObj.transform.position - observation.OnMapObject.transform.position).sqrMagnitude < pObj.personStats.VisualRange * pObj.personStats.VisualRange) {
                                Gizmos.DrawLine(pObj.transform.position, observation.OnMapObject.transform.position);
                            }
                        }
                    }
                }
            }
        }
    }
}
