/*
 * Activates when local-cult objects are near a spot while the local prophet is away from it. With
 * andrew set, the spot is andrew, and the check runs only while andrew belongs to the neutral
 * cult. Without andrew, the spot is this object, and a second path can fire once
 * objectToBeAttacked has lost half its hp. Nearby objects come from a physics sphere query under a
 * fixed layer mask. Prophet distance is measured against prophetAwayDistance, not activationRange.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class notProphetButSomebodyElseInRangeTrigger : RangeTrigger
    {
        public float prophetAwayDistance;
        [Required]
        public OnMapObject andrew;
        [SerializeField]
        bool _withoutSpecialCheck;
        public bool triggerIfObjectAttacked = false;
        public OnMapObject objectToBeAttacked;
        public Quest questThatHasToBeActivated;

        private bool _specialCheck = false;
        private float _timeFromSpecialCheck;

        public override void activationCheck()
        {
            if (andrew != null)
            {
                if (andrew.Cult == Cult.NeutralCult())
                {
                    if (CGC.i.PlayersControler.localPlayer.prophet == null || (CGC.i.PlayersControler.localPlayer.prophet.transform.position - andrew.transform.position).magnitude > prophetAwayDistance)
                    {
                        // Ownership here is compared with the local player's cult object, while
                        // the other branch uses the cult's IsLocalPlayerFaction flag.
                        Collider[] affected = Physics.OverlapSphere(andrew.transform.position, activationRange, 196608);

                        for (int i = 0; i < affected.Length; i++)
                        {
                            var onMapObject2 = affected[i].GetComponent<OnMapObject>();

                            if (onMapObject2 != null && onMapObject2.Cult == CGC.i.PlayersControler.localPlayer.Cult)
                            {
                                // There is no break, so activate() can be called for each matching
                                // collider in one check.
                                activate();
                            }
                        }
                    }
                }
            }
            else
            {
                if (CGC.i.PlayersControler.localPlayer.prophet == null || (CGC.i.PlayersControler.localPlayer.prophet.transform.position - transform.position).magnitude > prophetAwayDistance)
                {
                    Collider[] affected = Physics.OverlapSphere(transform.position, activationRange, 196608);

                    for (int i = 0; i < affected.Length; i++)
                    {
                        var onMapObject2 = affected[i].GetComponent<OnMapObject>();

                        if (onMapObject2 != null && onMapObject2.Cult.IsLocalPlayerFaction)
                        {
                            activate();
                            return;
                        }
                    }

                    // This path is reached only when no local object was found in range, since a
                    // match returns before it.
                    if (triggerIfObjectAttacked && objectToBeAttacked != null && HaveLostHalfOfHp() && ActiveQuestValidation())
                    {
                        if (!_specialCheck)
                        {
                            // The start time is recorded on the first check where the attack
                            // conditions hold. It is never reset when they stop holding.
                            _timeFromSpecialCheck = CGC.time;
                            _specialCheck = true;
                        }
                        // For example, if the conditions are first met at time 10, checks after
                        // time 12 fire, unless _withoutSpecialCheck removes the wait.
                        if (_withoutSpecialCheck || CGC.time - _timeFromSpecialCheck > 2f)
                        {
                            activate();
                        }
                    }
                }
            }
        }

        bool HaveLostHalfOfHp()
        {
            // Half is inclusive. For example, with MaxHp 100 this holds at Hp 50 or below.
            return objectToBeAttacked.Hp <= objectToBeAttacked.MaxHp / 2f;
        }

        bool ActiveQuestValidation()
        {
            // With no quest assigned this passes; otherwise the quest needs at least one active
            // instance.
            return questThatHasToBeActivated == null || (questThatHasToBeActivated != null && questThatHasToBeActivated.activeInstances.Count > 0);
        }
    }
}
