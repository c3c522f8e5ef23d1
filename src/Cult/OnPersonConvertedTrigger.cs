/*
 * Polls every timeInterval seconds whether whomToConvert belongs to the chosen cult and applies
 * the selected actions to whatToTrigger when it does. LocalPlayer means the local player's cult.
 * enemyPlayer means the first player whose cult is neither the local one nor the neutral one.
 * Polling only starts once CGC.i, its NetworkSceneLauncher and level initialization are all ready.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult{
    /// <summary>
    /// Once the level is initialized, checks whomToConvert's cult every timeInterval seconds. It
    /// fires when that cult matches the target cult.
    /// </summary>
    public class OnPersonConvertedTrigger : MonoBehaviour
    {
        public PersonObject whomToConvert;
        public ToWhichCult toWhichCultConvert;
        public float timeInterval = 0.5f;
        public List<GameObject> whatToTrigger;
        public List<TriggerTarget > triggerTargets;
        /// <summary>
        /// Recomputed on every check. For enemyPlayer, such a player must exist, because Find
        /// returns null when none matches and reading its Cult then throws.
        /// </summary>
        private Cult targetCult {get
            {
                switch (toWhichCultConvert)
                {
                    case ToWhichCult.enemyPlayer:
                        return CGC.i.PlayersControler.players.ToList().Find(x => x.Cult != CGC.i.PlayersControler.localPlayer.Cult && x.Cult != Cult.NeutralCult()).Cult;

                    case ToWhichCult.LocalPlayer:
                        return CGC.i.PlayersControler.localPlayer.Cult;
                    default:
                        // Reached only for values outside the two named enum members, which give
                        // the neutral cult.
                        return Cult.NeutralCult();
                }
            }
        }
        private float lastTimeCheckin;
        /// <summary>
        /// Stored by value, so LocalPlayer is 0 and enemyPlayer is 1 in serialized data; reordering
        /// the members changes saved choices.
        /// </summary>
        public enum ToWhichCult { LocalPlayer, enemyPlayer }
        public enum TriggerTarget { Animation, Rigidbody, GameObject }
        void Update()
        {
            // Checks the prerequisites in order, so later parts are only read once earlier ones
            // exist.
            if (!CGC.i || !CGC.i.NetworkSceneLauncher || !CGC.i.NetworkSceneLauncher.LevelInitialized)
                return;
            if (CGC.time - lastTimeCheckin < timeInterval) {
                return;
            }

            lastTimeCheckin = CGC.time;
            activationCheck();

        }

        public void activationCheck()
        {
            // Fires on every check while the cult matches, not only once.
            if (whomToConvert.Cult == targetCult)
            {
                OnConverted();
            }
        }


        /// <summary>
        /// Animation enables a disabled Animator, Rigidbody sets isKinematic to false, and
        /// GameObject activates an inactive object.
        /// </summary>
        internal virtual void OnConverted() {
            // Each selected target type is applied to every object, and objects that lack the
            // matching component are skipped for that type.
            foreach (GameObject objectToTrigger in whatToTrigger) {
                if (triggerTargets.Exists(x => x == TriggerTarget.Animation)) {
                    if (objectToTrigger.GetComponent<Animator>()) {
                        {
                            if (!objectToTrigger.GetComponent<Animator>().enabled) {
                                objectToTrigger.GetComponent<Animator>().enabled = true;

                            }
                        }
                    }

                }
                if (triggerTargets.Exists(x => x == TriggerTarget.Rigidbody)) {
                    if (objectToTrigger.GetComponent<Rigidbody>()) {
                        {
                            if (objectToTrigger.GetComponent<Rigidbody>().isKinematic) {
                                objectToTrigger.GetComponent<Rigidbody>().isKinematic = false;

                            }
                        }
                    }

                }
                if (triggerTargets.Exists(x => x == TriggerTarget.GameObject)) {

                    {
                        // Activates the object itself; its parents must also be active for it to
                        // appear.
                        if (!objectToTrigger.gameObject.activeSelf) {
                            objectToTrigger.gameObject.SetActive(true);

                        }
                    }


                }


            }
        }
    }
}
