/*
 * Tracks one object, forWho2, that must stay alive, optionally come within range of a target
 * point, and optionally belong to the local player's cult. IsRealized ends the quest without
 * success if the object is gone or dead. On success it can hide the object and make a target
 * person touchable. isFailed applies the same conditions and, when defeatReasonOnFail is set,
 * passes the object's displayed name to the level summary as extra defeat text.
 */
using System.Runtime.CompilerServices;
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class IsObjectInRangeQuest : Quest
    {
        [Required]
        public OnMapObject forWho2;
        [Required]
        public GameObject targetPointObject;
        
        public float range = 25;
        public bool shouldPersonDisapear = false;
        public bool isTargetNeedsToBeConverted = false;
        public bool defeatReasonOnFail;

        /// <summary>
        /// Runs after base.Awake, so StoryUnitDied is the reason left in place when the flag is
        /// set.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (defeatReasonOnFail)
            {
                _defeatReason = LevelSummaryPanelController.EDefeatReason.StoryUnitDied;
            }
        }

        public override bool IsRealized()
        {
            if (forWho2 == null || forWho2.IsDead())
            {
                finishQuest(CGC.i.PlayersControler.localPlayer, false, false);
                return false;
            }
            // Without a target point, only the conversion condition can hold the quest back.
            if ((targetPointObject != null && (forWho2.transform.position - targetPointObject.transform.position).sqrMagnitude > range * range) ||
                (isTargetNeedsToBeConverted && forWho2.Cult != CGC.i.PlayersControler.localPlayer.Cult))
            {
                return false;
            }
            // Runs on every call that gets this far, not only the first.
            if (shouldPersonDisapear)
            {
                forWho2.gameObject.SetActive(false);
            }

            if (targetPointObject != null && targetPointObject.GetComponent<PersonObject>() != null)
            {
                targetPointObject.GetComponent<PersonObject>().isUntouchable = false;
            }
            return true;
        }

        /// <summary>
        /// True under exactly the conditions that make IsRealized return false, so an object still
        /// out of range or unconverted reports failure.
        /// </summary>
        public override bool isFailed(Player p)
        {
            if (forWho2 == null || forWho2.IsDead() ||
                (targetPointObject != null && (forWho2.transform.position - targetPointObject.transform.position).sqrMagnitude > range * range) ||
                (isTargetNeedsToBeConverted && forWho2.Cult != CGC.i.PlayersControler.localPlayer.Cult))
            {
                if (defeatReasonOnFail && forWho2 != null)
                {
                    string fname = forWho2.DescriptorOfThisObject.DisplayedName;
                    CGC.i.uiController.levelSummaryPanelController.SetAdditionalDefeatText(fname);
                }
                return true;
            }

            return false;
        }
        
        
        private void OnDrawGizmosSelected()
        {
            if (targetPointObject != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(targetPointObject.transform.position, range);   
            }
        }
    }
}
