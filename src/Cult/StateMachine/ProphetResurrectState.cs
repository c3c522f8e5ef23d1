/*
 * Keeps a prophet standing still and flagged as resurrecting, with its minion info hidden. Update
 * does nothing, so only another state change ends it. Loading it from a save returns to DeadState.
 */
using DG.Tweening;
using UnityEngine;

namespace Cult.StateMachine
{
    public class ProphetResurrectState : EffectState
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            actingPersonObject.MovementCommander.StandStill(true);
            actingPersonObject.IsResurrecting = true;
            if (actingPersonObject.minionInfo != null)
                actingPersonObject.minionInfo.gameObject.SetActive(false);
        }

        public override void Update() { }

        public override void Load(ES3File reader)
        {
            base.Load(reader);
            StateMachine.ChangeState(new DeadState());
        }
    }
}
