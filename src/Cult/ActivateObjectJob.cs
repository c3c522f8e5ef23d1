/*
 * Runs as a story job that shows or hides obj according to shouldActivate. It also saves obj's own
 * active flag under a key prefixed with SavingID, so a load restores obj's exact visibility
 * whatever the job last set.
 */
using Cult.LevelBuilding;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Activates/deactivates objects and their children
    /// </summary>
    public class ActivateObjectJob : Job
    {
        [Sirenix.OdinInspector.Required]
        public GameObject obj;
        public bool shouldActivate = true;

        public override void activate()
        {
            base.activate();
            if (obj!=null)
            {
                obj.SetActive(shouldActivate);
                
            }
        }

        public override void Save(ES3File writter)
        {
            base.Save(writter);
            if (obj != null)
            {
                // The flag is written only when obj is assigned, and Load reads it back under the
                // same condition.
                writter.Save<bool>($"{SavingID}isObjectActive", obj.activeSelf);
            }
        }


        public override void Load(ES3File reader)
        {
            base.Load(reader);
            if (obj != null)
            {
                // Job.Load runs first, then the saved flag overrides any visibility it set.
                bool isActive = reader.Load<bool>($"{SavingID}isObjectActive");
                obj.SetActive(isActive);
            }
        }
    }
}
