/*
 * Holds a person in a resurrecting state for a set time, then revives it in the place of a given
 * person and returns it to idle. Only the master client moves the person to that spot and kills
 * the given person. Revival, the particle and the state change run on every client.
 */
using DG.Tweening;
using Photon.Pun;
using UnityEngine;

namespace Cult.StateMachine
{
    public class FallinResurrectState : EffectState
    {
        private PersonObject _specificTarget;

        /// <summary>
        /// resurrectionTime becomes the effect duration, and specificTarget is the person whose
        /// place is taken.
        /// </summary>
        public FallinResurrectState(float resurrectionTime, PersonObject specificTarget)
        {
            _effectTime = resurrectionTime;
            _specificTarget = specificTarget;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            actingPersonObject.MovementCommander.StandStill(true);
            actingPersonObject.IsResurrecting = true;
            if (actingPersonObject.minionInfo != null)
                actingPersonObject.minionInfo.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the base timer loop. Once the time is up it resurrects, and EndEffect runs only
        /// if this is still the current state after Resurrect's own change to idle.
        /// </summary>
        public override void Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= _effectTime)
            {
                Resurrect();
                if (StateMachine.CurrentState == this)
                {
                    EndEffect();
                }
            }
        }

        private void Resurrect()
        {
            var specificTarget = _specificTarget;
            if (PhotonNetwork.isMasterClient)
            {
                actingPersonObject.transform.position = specificTarget.transform.position;
                specificTarget.Die();
            }
            actingPersonObject.Resurrect();
            // Only a person of the local player's cult joins the specials list and is passed to
            // GotoPersonPositionButDontChoose.
            if (actingPersonObject.Cult == CGC.i.PlayersControler.localPlayer.Cult) {
                CGC.i.PersonManager.specialsList.Add(actingPersonObject);                    
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(actingPersonObject.gameObject);
            }
            GameObject particle = GameFlowController.i.PrefabsManager.Particles.ProphetResurrection;
            CGC.i.poolManager.SpawnAndDespawnAfter(particle, actingPersonObject.transform.position, 5f);

            StateMachine.ChangeState(ActiveInteraction.GetIdleState());

            // IsResurrecting is cleared only after the change to idle.
            actingPersonObject.IsResurrecting = false;
        }
    }
}
