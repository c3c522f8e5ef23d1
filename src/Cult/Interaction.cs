/*
 * Abstract base for every action a person can perform on map objects. Each subclass calls
 * Initialize with its distance and type, validates targets, and supplies idle, preparation and
 * active states for the person's state machine. InteractionFactory builds instances by reflection
 * from the enum name, so each non-blank member it receives needs a matching Cult class with a
 * constructor that takes an OnMapObject. Game parameters are fetched from GameFlowController on
 * first use and cached.
 */
using System;
using System.Collections.Generic;
using Cult.StateMachine;

namespace Cult
{
	public abstract class Interaction
	{
		/// <summary>
		/// InteractionFactory resolves classes from these names; the values are explicit and skip
		/// 6, 8, 10 and 11.
		/// </summary>
		public enum Interactions
		{
			Pray = 0,
			Convert = 1,
			Earn = 2,
			Fight = 3,
			Talk = 4,
			Conquer = 5,
			Shoot = 7,
			Take = 13,
			Heal = 9,
			AreaFight = 12,
			Hide = 15,
			ScanForHiden = 16,
			ArtilleryAttack = 17,
			BlankInteraction = 14,
			Loaf = 18,
			Siege = 19,
			Worship = 20
		}

		private GameMechanicsParameters.Distances _distances;

		private GameMechanicsParameters.EconomyParameters _economyParameters;

		/// <summary>
		/// Stays null when the interaction is built from an object that is not a PersonObject.
		/// </summary>
		protected readonly Person _person;

		protected float _activationDistance;

		private float _lastTime;

		public Interactions InteractionType { get; protected set; }

		public virtual float ActivationDistance
		{
			get
			{
				return _activationDistance;
			}
			set
			{
				_activationDistance = value;
			}
		}

		/// <summary>
		/// Squares the stored field, not the virtual property; for example, a distance of 5 gives
		/// 25.
		/// </summary>
		public float SqrActivationDistance => _activationDistance * _activationDistance;

		protected GameMechanicsParameters.Distances Distances
		{
			get
			{
				if (_distances == null)
				{
					_distances = GameFlowController.i.GameMechanicsParameters.distances;
				}
				return _distances;
			}
		}

		public GameMechanicsParameters.EconomyParameters EconomyParameters
		{
			get
			{
				if (_economyParameters == null)
				{
					_economyParameters = GameFlowController.i.GameMechanicsParameters.economyParameters;
				}
				return _economyParameters;
			}
		}

		internal virtual Strategy.PossibleStrategies DefaultStrategyType => Strategy.PossibleStrategies.GuardPlaceStrategy;

		/// <summary>
		/// Reach beyond 20 counts as ranged, so Talk's 20 is not ranged while 20.5 would be.
		/// </summary>
		public bool IsRange => ActivationDistance > 20f;

		public string InteractionName { get; protected set; }

		protected Interaction()
		{
		}

		/// <summary>
		/// Sets blank defaults; subclass constructors then call Initialize again with their own
		/// distance and type.
		/// </summary>
		protected Interaction(OnMapObject obj)
		{
			if (obj is PersonObject)
			{
				_person = (obj as PersonObject).person;
			}
			Initialize(Distances.defaultInteractionActivate, Interactions.BlankInteraction);
		}

		protected Interaction(Person person)
		{
			_person = person;
			Initialize(Distances.defaultInteractionActivate, Interactions.BlankInteraction);
		}

		/// <summary>
		/// The name becomes the enum name, for example Interactions.Heal gives "Heal". Subclasses
		/// that want another name set InteractionName after this call.
		/// </summary>
		protected void Initialize(float activationDistance, Interactions type)
		{
			InteractionName = type.ToString();
			ActivationDistance = activationDistance;
			InteractionType = type;
		}

		public virtual PersonState GetPreparationState()
		{
			return null;
		}

		public virtual bool NothingToDoWith(OnMapObject orderedTarget)
		{
			return false;
		}

		/// <summary>
		/// Blank yields null. Any other value resolves "Cult." plus the enum name, for example
		/// Fight resolves to Cult.Fight, and calls its OnMapObject constructor.
		/// </summary>
		public static Interaction InteractionFactory(Interactions i, OnMapObject obj)
		{
			if (i == Interactions.BlankInteraction)
			{
				return null;
			}
			Type type = Type.GetType($"Cult.{i}");
			return Activator.CreateInstance(type, new object[] { obj }) as Interaction;
		}

		/// <summary>
		/// By default returns the manager's own list, not a copy.
		/// </summary>
		internal virtual List<OnMapObject> GetProperObjectsList()
		{
			return CGC.i.PersonManager.OnMapObjects;
		}

		public abstract bool IsTargetValid(OnMapObject targetToValidate);

		public abstract PersonState GetIdleState();

		public abstract PersonState GetActiveState();

		/// <summary>
		/// Called after a target reset; returns whether the strategy changed, which is false unless
		/// a subclass overrides it.
		/// </summary>
		internal virtual bool TryChangeStrategyAfterResetTarget()
		{
			return false;
		}
	}
}
