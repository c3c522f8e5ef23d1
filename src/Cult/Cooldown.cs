/*
 * Tracks the cooldown of one action: the time left, the full cooldown length, whether the cooldown
 * is activated, and the button it belongs to. Setting FinishedAction to true executes the action
 * when the cooldown was created to run it after the delay. Saving and loading go through
 * SaveGameManager.
 */
using System.Collections.Generic;

namespace Cult
{
    [System.Serializable]
    public class Cooldown : ISavable
    {
        public ActionBase forAction;
        public float timeLeft;
        public bool actionActivated;
        public float timeToCooldown;
        public CultButton button;

        private bool _shouldDoActionAfterDelay;
        private bool _finishedAction;

        public Cooldown(ActionBase action, float durationTime, float time, CultButton button, bool shouldDoActionAfterDelay = false, bool activateCooldownImmediately = true)
        {
            timeToCooldown = durationTime;
            forAction = action;
            timeLeft = time;
            this.button = button;
            _shouldDoActionAfterDelay = shouldDoActionAfterDelay;
            actionActivated = activateCooldownImmediately;
        }

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// Each assignment of true runs TryToExecute again when the delayed-action flag is set,
        /// even if the property was already true.
        /// </summary>
        public bool FinishedAction
        {
            get
            {
                return _finishedAction;
            }
            set
            {
                _finishedAction = value;
                if (_finishedAction && _shouldDoActionAfterDelay)
                {
                    forAction.TryToExecute();
                }
            }
        }

        /// <summary>
        /// The sum of the remaining time and the full cooldown; for example, 2 left with a cooldown
        /// of 10 gives 12.
        /// </summary>
        public float TimeToAvailable
        {
            get
            {
                return timeLeft + timeToCooldown;
            }
        }

        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }
        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
        }
    }
}
