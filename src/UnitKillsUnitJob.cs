/*
 * Makes one unit attack another on activation: the killer is forced to target the victim, the
 * victim's HackyChangeHp is called with 1, and god mode is turned off if the victim is a person.
 * If the killer was pausable, it is marked as not pausable, and Update restores the stored state
 * once more than three seconds of game time have passed.
 */
using Sirenix.OdinInspector;
using UnityEngine;

using Cult;

public class UnitKillsUnitJob : Job
{
    private const float DISABLE_CANNOT_BE_PAUSED = 3.0f;
    [Required] public OnMapObject killer;
    [Required] public OnMapObject unitToBeKilled;

    private bool _executionStarted;
    private float _executionStartedTime;
    private bool _previousCannotBePauseState;

    public UnitKillsUnitJob() { }

    public override void activate()
    {
        base.activate();
        if (killer != null && unitToBeKilled != null)
        {
            if (!killer.cannotBePaused)
            {
                _executionStarted = true;
                _executionStartedTime = CGC.time;
                // Recorded only inside this branch, where the flag is false, so the restore sets
                // it back to false.
                _previousCannotBePauseState = killer.cannotBePaused;
                killer.cannotBePaused = true;
            }
            killer.ForceOrderTarget(unitToBeKilled);

            unitToBeKilled.HackyChangeHp(1.0f);
            PersonObject unitPersonObject = unitToBeKilled as PersonObject;
            if (unitPersonObject != null) {
                unitPersonObject.godModeEnabled = false;
            }
        }
    }

    private void Update()
    {
        if (_executionStarted && (CGC.time - _executionStartedTime) > DISABLE_CANNOT_BE_PAUSED)
        {
            _executionStarted = false;
            if (killer != null) {
                killer.cannotBePaused = _previousCannotBePauseState;
            }
        }
    }
}
