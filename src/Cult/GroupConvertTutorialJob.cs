/*
 * Skill tutorial that ends once every listed object is in the local player's cult. Until then,
 * each check clears the prophet's area-convert cooldown, so the skill can be used again right away
 * while the group is still being converted.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class GroupConvertTutorialJob : SkillUsageTutorial
    {
        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)] [Required]
        public List<OnMapObject> objectsToConvert;
        
        /// <summary>
        /// Looked up from the local player on first use and cached; the lookup repeats while the
        /// value is still null.
        /// </summary>
        private PersonObject Prophet
        {
            get
            {
                if (_prophet == null)
                {
                    _prophet = CGC.i.PlayersControler.localPlayer.prophet;
                }

                return _prophet;
            }
        }

        private PersonObject _prophet;


        public override void activate()
        {
            // The activated guard stops repeat calls from creating the skill button pointer again.
            if (!activated)
            {
                base.activate();
            }
        }

        protected override void CheckIfTutorialDone()
        {
            if (!tutorialCompleted)
            {
                bool result = true;
                foreach (OnMapObject convObj in objectsToConvert)
                {
                    // Null entries count as converted, so destroyed objects do not block
                    // completion.
                    if (convObj != null && convObj.Cult != CGC.i.PlayersControler.localPlayer.Cult)
                    {
                        result = false;
                    }
                }

                if (result)
                {
                    FinishTutorial();
                }
                else
                {
                    if (Prophet != null)
                    {
                        Cooldown cooldown = Prophet.GetSkillCooldown(ActionBase.PossibleActions.AreaConvertAction);
                        if (cooldown != null)
                        {
                            Prophet.RemoveCooldown(cooldown);
                        }
                    }
                }
            }
        }
    }
}
