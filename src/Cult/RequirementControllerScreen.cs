/*
 * Hides objects according to the user's resolution setting at Start. "LowRes" deactivates both
 * lists, "MedRes" deactivates only NormalRequirements, and any other value leaves all of them
 * active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class RequirementControllerScreen : MonoBehaviour
    {
        /// <summary>
        /// Hidden only at the LowRes setting.
        /// </summary>
        public List<GameObject> LowRequirements;
        /// <summary>
        /// Hidden at both LowRes and MedRes.
        /// </summary>
        public List<GameObject> NormalRequirements;

        void Start()
        {
            if (GameFlowController.i.userSettings.res == "LowRes")
            {
                foreach (GameObject resourceOrnament in LowRequirements)
                {
                    resourceOrnament.SetActive(false);
                }
                for (int i = 0; i < NormalRequirements.Count; i++)
                {
                    NormalRequirements[i].SetActive(false);
                }
            }

            if (GameFlowController.i.userSettings.res == "MedRes")
            {
                for (int i = 0; i < NormalRequirements.Count; i++)
                {
                    NormalRequirements[i].SetActive(false);
                }
            }
        }        
    }
}
