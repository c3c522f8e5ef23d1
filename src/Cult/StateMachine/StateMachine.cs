/*
 * Network-synced state machine for a person. On the server, changing state stores the new state
 * and sends its type name to other clients by RPC. Clients rebuild that state by reflection, while
 * a state set locally on a client takes priority for one second. ChangeState runs the exit and
 * enter hooks in order and keeps a short history. Save and Load store the state's type and data,
 * falling back to the person's idle state when restoring fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult.StateMachine
{
    public abstract class StateMachine : Photon.PunBehaviour, ISavable
    {
        #region StateMachine
        #region Variables
        /// <summary>
        /// This is only for debug purpose
        /// </summary>
        [SerializeField] private string _currentStateName;
        /// <summary>
        /// This is the authoritative state, set by the server through CurrentState and by clients
        /// through RpcSyncronizeState.
        /// </summary>
        [Header("Data")]
        public State _currentState;
        /// <summary>
        /// The client-side state is preferred by CurrentState for one second after
        /// lastClientStateChange.
        /// </summary>
        public State _currentClientState;
        public float lastClientStateChange;
        /// <summary>
        /// lastActivationTime throttles Activate by the state's ActivationTime; lastStateTime is
        /// when the current state was entered, and history entries use it for durations.
        /// </summary>
        public float lastActivationTime;
        public float lastStateTime;
        public List<string> previousStatesList;
        #endregion

        #region Abstract Methods
        public abstract void UpdateStateMachine();
        #endregion

        private void Start()
        {
            // The check uses the local player's photonView, not this object's.
            if (CGC.i.PlayersControler.localPlayer.photonView.isMine)
            {
                FillComponentDependencies();
                CurrentState.actingPersonObject = this.personObject;
            }
        }

        public State CurrentState
        {
            get
            {
                // Example: a client state set at time 10 is returned at 10.5 and at exactly 11.0,
                // since 1 is not greater than 1; from 11.01 on, _currentState is returned.
                if (CGC.time - lastClientStateChange > 1 || _currentClientState == null)
                {
                    return _currentState;
                }
                else
                {
                    return _currentClientState;
                }
            }
            set
            {
                if (Server.IsServer)
                {
                    // Assigning a state of the same type is ignored, so no RPC is sent and the
                    // existing instance stays.
                    if (_currentState == null ||
                         value.GetType() != _currentState.GetType())
                    {
                        _currentState = value;
                        _currentState.StateMachine = this;
                        _currentState.actingPersonObject = this.personObject;
                        _currentStateName = _currentState.GetType().Name;
                        // Only the short type name is sent; receivers look it up in the
                        // Cult.StateMachine namespace.
                        photonView.RPC("RpcSyncronizeState", PhotonTargets.Others, _currentState.GetType().Name);
                    }
                }
                else
                {
                    // On clients this does not touch _currentState; it only sets a local state for
                    // the one-second window.
                    _currentClientState = value;
                    _currentClientState.StateMachine = this;
                    lastClientStateChange = CGC.time;
                }
            }
        }

        [PunRPC]
        protected void RpcSyncronizeState(string name)
        {
            if (Server.IsClient)
            {
                // Relies on a parameterless constructor and on the state type living in
                // Cult.StateMachine.
                var state = (State)Activator.CreateInstance(Type.GetType($"Cult.StateMachine.{name}"));
                state.StateMachine = this;
                // If the client already set this type locally, that instance is kept so its local
                // data survives.
                if (_currentClientState != null && _currentClientState.GetType() == state.GetType())
                {
                    _currentState = _currentClientState;
                }
                else
                {
                    _currentState = state;
                }
                _currentStateName = name;
            }
        }

        /// <summary>
        /// Because serialization/deserialziation for UnityEngine.Component is not available.
        /// </summary>
        private void FillComponentDependencies()
        {
            mapObject = GetComponent<OnMapObject>();
            // personObject is null when the OnMapObject is not a PersonObject.
            personObject = mapObject as PersonObject;
        }

        [HideInInspector]
        public OnMapObject mapObject;
        [HideInInspector]
        public PersonObject personObject;

        public bool stateIsActive;
        public void UpdateMe()
        {
            UpdateStateMachine();
        }

        public void ChangeState(State newState)
        {
            if (mapObject == null)
                FillComponentDependencies();

            // A null state is ignored, and so is a change to the same type.
            if (newState != null)
            {
                if (CurrentState != null)
                {
                    if (newState.GetType() != CurrentState.GetType())
                    {
                        // A dead person only leaves DeadState for a state marked IsResurrecting.
                        if (!(CurrentState is DeadState) || newState.IsResurrecting)
                        {
                            // The history entry is written and the old state exited before the new
                            // state is set.
                            UpdateStatesHistory(CurrentState);
                            CurrentState.OnStateExit();
                            SetNewState(newState);
                        }
                    }
                }
                else
                {
                    SetNewState(newState);
                }
            }
        }

        private void SetNewState(State newState)
        {
            // This goes through the property, so the server broadcasts the change; if the type
            // matches, the existing instance receives the enter calls.
            CurrentState = newState;
            CurrentState.SetMachineState(this);
            CurrentState.OnStateEnter();
            lastStateTime = CGC.time;
        }

        private float _lastTimeIdle = 0;
        public void Activate()
        {
            // An IdleState can be triggered again even while already active.
            if (!stateIsActive || CurrentState is IdleState)
            {
                stateIsActive = true;
                // Example: with ActivationTime 2 and a last activation at 5, a call at 6.5 does
                // nothing and a call at 7.5 activates.
                if (CGC.time - lastActivationTime > _currentState.ActivationTime)
                {
                    lastActivationTime = CGC.time;
                    CurrentState.Activate();
                }
            }
        }

        private Coroutine _deactivator;
        internal void Deactivate()
        {
            // Locked states are never deactivated here.
            if (CurrentState.Unlocked)
            {
                if (stateIsActive || CurrentState is ActiveState)
                {
                    // The person is put into the idle animation and its effects removed before the
                    // state's own Deactivate runs.
                    personObject.ForceImmediateAnimation(EAnimationParameter.Idle);
                    personObject.DespawnMyEffects();

                    stateIsActive = false;
                    CurrentState.Deactivate();
                }
            }
        }

        private void UpdateStatesHistory(State state)
        {
            // Example: a state entered at 3 and left at 7.5 is logged with 4.5 after its string
            // form.
            previousStatesList.Add($"{state} ({CGC.time - lastStateTime})   -  ");
            // Trimming when the count hits 11 keeps the last 10 entries.
            if (previousStatesList.Count == 11)
                previousStatesList.RemoveAt(0);
        }

        #endregion

        #region Saving

        public string SavingID
        {
            get { return $"{personObject.SavingID}statemachine"; }
            // The ID is always derived from the person's ID, so assignments are ignored.
            set { }
        }

        public List<string> PrimitiveFields { get; }
        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData<StateMachine>(writer, this);

            // Storing the full type name lets Load recreate the state by reflection.
            writer.Save<string>($"{SavingID}currentStateType",
                _currentState.GetType().FullName);
            // The state's data is keyed under this machine's ID, matching the key Load uses.
            _currentState.SavingID = $"{SavingID}currentState";
            _currentState.Save(writer);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData<StateMachine>(reader, this);

            string stateTypeName = reader.Load<string>($"{SavingID}currentStateType");
            Type stateType = Type.GetType(stateTypeName);
            try
            {
                // An unknown type name yields a null type, and any exception here or while
                // entering the state falls back to idle.
                State state = Activator.CreateInstance(stateType) as State;
                state.SavingID = $"{SavingID}currentState";
                // The machine is attached before state.Load so the state can reach it while
                // loading.
                state.SetMachineState(this);
                state.Load(reader);

                SetNewState(state);
            }
            catch (Exception)
            {
                // The fallback is the idle state supplied by the person's active interaction.
                PersonState idle = personObject.person.ActiveInteraction.GetIdleState();
                SetNewState(idle);
            }
        }
        #endregion
    }
}
