/*
 * Drives a list of citizens toward a target point and destroys each one that gets close to it.
 * Once activated, Update works once per second of game time. It re-issues a move order to every
 * remaining citizen, then drops from the list any citizen that is null or within 10 units of the
 * target. The job stops when the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class RunningUnitsOutsideTheGameJob : Job
    {
        public List<OnMapObject> citizens;
        public GameObject target;

        private float _lastCheckingTime;

        public override void activate()
        {
            base.activate();

            // Nothing starts without a target and at least one citizen.
            if(target != null && citizens != null && citizens.Count > 0)
            {
                _lastCheckingTime = CGC.time;
                _jobStarted = true;
            }
        }

        private void Update()
        {
            if(_jobStarted)
            {
                // Throttles the work to once per second of CGC.time, however many frames pass.
                if(CGC.time - _lastCheckingTime >= 1)
                {
                    _lastCheckingTime = CGC.time;

                    if (citizens.Count > 0)
                    {
                        foreach (OnMapObject citizen in citizens)
                        {
                            PersonObject person = (PersonObject)citizen;

                            if (person != null)
                            {
                                person.Target = null;
                                // The target is cleared and the move order replaced on every tick,
                                // so an order changed elsewhere is overwritten within a second.
                                person.person.OrderStrategy = new MoveToPositionStrategy(person.person, target.transform.position, -1);
                            }
                        }

                        // Iterates backwards so that RemoveAt does not shift entries not yet
                        // visited. Destroyed or already missing citizens leave the list.
                        for (int i = citizens.Count - 1; i >= 0; i--)
                        {
                            if (citizens[i] != null)
                            {
                                // A squared distance under 100 means the citizen is within 10
                                // units of the target.
                                if ((citizens[i].transform.position - target.transform.position).sqrMagnitude < 10 * 10)
                                {
                                    Destroy(citizens[i].gameObject);
                                    citizens.RemoveAt(i);
                                }
                            }
                            else
                            {
                                citizens.RemoveAt(i);
                            }
                        }
                    }
                    else
                    {
                        // Reached on the tick after the last citizen is removed, which ends the
                        // per-second work.
                        _jobStarted = false;
                    }
                }
            }
        }

        private IEnumerator DestroyWhenTargetReached()
        {
            yield return new WaitForSeconds(1.5f);
            while(citizens.Count > 0)
            {
                yield return new WaitForSeconds(1);
            }
        }
    }
}
