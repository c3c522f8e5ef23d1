/*
 * Base of all person states. It holds the lifecycle members each state implements, phase
 * durations, lazy lookups of shared managers, and saving and loading through the save game
 * manager. Assigning StateMachine also sets the acting person from it, so a state must be bound
 * before it uses actingPersonObject.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public abstract class State : ISavable
    {
        internal PersonObject actingPersonObject;

        private StateMachine _stateMachine;

        private static int _seedForRandomization;

        private PoolManager _poolManager;
        private ColorCoding _colorCoding;
        private PrefabsManager _prefabsManager;
        private RentaTro.AchievementsAndLeaderboards.AchievementsAndLeaderboardsManager _achievementsAndLeaderboards;

        public abstract void Activate();

        public abstract void Deactivate();

        public abstract void Update();

        public abstract void OnStateEnter();

        public abstract void OnStateExit();

        /// <summary>
        /// Total interaction time. With the default values, 1 + 0 gives 1 second;
        /// FightPreparationState changes the first part.
        /// </summary>
        internal float InteractionTime => PreparationDuration + ActiveStateDuration;

        protected virtual float PreparationDuration => 1f;

        protected virtual float ActiveStateDuration => 0f;

        protected GameObject Person => StateMachine.gameObject;

        public StateMachine StateMachine
        {
            get => _stateMachine;
            set
            {
                _stateMachine = value;
                actingPersonObject = _stateMachine.personObject;
            }
        }

        /// <summary>
        /// Each manager getter looks up its singleton on first use and caches it for the life of
        /// the state.
        /// </summary>
        protected PoolManager PoolManager
        {
            get
            {
                if (_poolManager == null) {
                    _poolManager = CGC.i.poolManager;
                }
                return _poolManager;
            }
        }

        protected PrefabsManager PrefabsManager
        {
            get
            {
                if (_prefabsManager == null) {
                    _prefabsManager = GameFlowController.i.PrefabsManager;
                }
                return _prefabsManager;
            }
        }

        protected RentaTro.AchievementsAndLeaderboards.AchievementsAndLeaderboardsManager AchievementsAndLeaderboardsManager
        {
            get
            {
                if (_achievementsAndLeaderboards == null) {
                    _achievementsAndLeaderboards = RentaTro.RentaTroManager.instance.achievements;
                }
                return _achievementsAndLeaderboards;
            }
        }

        protected ColorCoding ColorCoding
        {
            get
            {
                if (_colorCoding == null) {
                    _colorCoding = CGC.i.colorCoding;
                }
                return _colorCoding;
            }
        }

        internal virtual float ActivationTime => 0.2f;

        public string SavingID { get; set; }

        public System.Collections.Generic.List<string> PrimitiveFields { get; }

        /// <summary>
        /// True only for the two resurrect state types.
        /// </summary>
        public bool IsResurrecting => this is FallinResurrectState || this is ProphetResurrectState;
        
        /// <summary>
        /// Unlocked is the negation of Locked, which only subclasses can set.
        /// </summary>
        public bool Unlocked => !Locked;
        public bool Locked { get; protected set; }

        /// <summary>
        /// Binds the state to a machine. PersonStateMachine calls this on Start for its first
        /// state.
        /// </summary>
        public void SetMachineState(StateMachine stateMachine)
        {
            StateMachine = stateMachine;
            actingPersonObject = stateMachine.personObject;
        }

        /// <summary>
        /// Saves primitive fields first, then map-object references. Load reads them back in the
        /// same order, and ProphetResurrectState's override calls the base first.
        /// </summary>
        public virtual void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
            SaveGameManager.Instance.SaveAllMapObjectReferencesData(writer, this);
        }
        
        public virtual void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            SaveGameManager.Instance.LoadAllMapObjectReferencesData(reader, this);
        }

        protected void DebugDrawCircleRadius(Vector3 position, float radius, Color color, float duration = 5f)
        {
        }
    }
}
