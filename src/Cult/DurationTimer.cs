/*
 * Tracks whether a timed duration is running. StartDuration runs a coroutine on CGC.i that sets a
 * flag for the configured number of seconds, so SetDurationTime should come first; otherwise the
 * wait is zero seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class DurationTimer
    {
        bool durationOn;
        float durationTime;

        public DurationTimer()
        {

        }

        public void SetDurationTime(float givenTime)
        {
            durationTime = givenTime;
        }

        public IEnumerator DurationOn()
        {
            durationOn = true;
            yield return new WaitForSeconds(durationTime);
            durationOn = false;
        }

        public void StartDuration()
        {
            CGC.i.StartCoroutine(DurationOn());
        }
    }
}
