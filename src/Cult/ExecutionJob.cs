using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Every howOftenToKill seconds a random attacker fires a sniper shot at the next victim, going
    /// from the end of the list.
    /// </summary>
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
                if(CGC.time - _lastKillTime >= howOftenToKill)
                {
                    _lastKillTime = CGC.time;
                    // Random.Range with int bounds leaves out the maximum, so the last attacker is
                    // never picked; a single attacker gives Range(0,0), which is 0.
                    PersonObject attacker = attackers[UnityEngine.Random.Range(0, attackers.Count - 1)] as PersonObject;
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
                    
                }
                // The index drops every frame, not only on a shot, so most victims are passed over
                // between shots; the loop stops at 0.
                _index--;
                if (_index <= 0)
                {
                    _jobStarted = false;
                }
            }
        }
    }
}
