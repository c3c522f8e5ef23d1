/*
 * Holds a single duration value for an active action.
 */
using DG.Tweening;
using UnityEngine;

namespace Cult
{
    public class StateDurationTimes
    {
        public float ActiveActionTime;
    }
}
