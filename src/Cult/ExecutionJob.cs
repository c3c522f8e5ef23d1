/*
 * Has attackers fire sniper shots at victims, one every howOftenToKill seconds of CGC.time, going
 * from the last victim to the first. activate sets the start index, and Update fires and counts
 * down until the index drops below 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class ExecutionJob : Job
    {
        public List<OnMapObject> attackers;
        public List<OnMapObject> victims;
        private int _index;
        public float howOftenToKill = 7f;
        private float _lastKillTime;

        public override void activate()
        {
            base.activate();
            if (victims != null)
                _index = victims.Count - 1;
            _jobStarted = true;

        }

        private void Update()
        {
            if (_jobStarted)
            {
                // _lastKillTime starts at 0, so the first shot comes on the first Update where
                // CGC.time is at least howOftenToKill. With the default of 7 and three victims,
                // shots at indices 2, 1 and 0 are at least 7 seconds apart, and _index drops each
                // interval whether or not a shot was issued.
                if(CGC.time - _lastKillTime >= howOftenToKill)
                {
                    _lastKillTime = CGC.time;
                    // Random.Range with int bounds leaves out the maximum, so any attacker can be
                    // picked.
                    PersonObject attacker = attackers[UnityEngine.Random.Range(0, attackers.Count)] as PersonObject;
                    // The factory action carries the acting object, while the target is written on
                    // the attacker's own action of the same type before UseAction is called on the
                    // attacker's player.
                    SniperShootAction action = ActionBase.ActionFactory(ActionBase.PossibleActions.SniperShootAction, null) as SniperShootAction;
                    if (action != null && attacker != null)
                    {
                        if(victims != null)
                        {
                            action.ActingOnMapObject = attacker;
                            attacker.GetAction(action.actionType).targetOfAction = victims[_index];                    
                            attacker.Cult.player.UseAction(action, attacker);
                        }                        
                    }
                    
                    // The index drops only on a shot; the loop stops after the first victim.
                    _index--;
                    if (_index < 0)
                    {
                        _jobStarted = false;
                    }
                }
            }
        }
    }
}
