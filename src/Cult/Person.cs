/*
 * Holds a person's name data and decides what the person does, as an interaction (kind of action)
 * and a strategy (how it is pursued). An order interaction or order strategy, when set, wins over
 * the active ones. Defaults are built lazily from pObj's action settings and descriptor. Changing
 * a strategy first ends the current ones, which fires OnOrderStrategyChange. Save and Load store
 * type names under keys prefixed by SavingID and rebuild the objects through MechanicsFactory.
 */
namespace Cult
{
	using Sirenix.OdinInspector;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.AI;
	using Object = UnityEngine.Object;
	using global::Cult.StateMachine;
	using System.Diagnostics.CodeAnalysis;
	[System.Serializable]
	public class Person: MapObject, IAtackable, ISavable
	{
		/// <summary>
		/// Name pools shared by every instance; CreatePerson draws a first name from males or
		/// females by the sex roll and a surname independently.
		/// </summary>
		internal static String[] males = { "Columbus", "Wiley", "Dean", "Ramiro", "Evan", "Mauro", "Hobert", "Ned", "Bud", "Andrew" };
		internal static String[] females = { "Nell", "Susy", "Tari", "Felisha", "Carman", "Elfreda", "Virgen", "Maybelle", "Nyla", "Clora", "Suk", "Crista", "Wen", "Dara", "Lacresha" };
		internal static String[] surnames = { "Hedley", "Sanzone", "Partington", "McCormick", "Hargis", "Kram", "Chatham", "Stetler", "Cumming", "Ragland", "Groom", "Eusebio" };
		// Important Generic Person class data
		[NonSerialized]
		public PersonObject pObj;

		/*
		*   Data
		*/
		public string nameOfPerson;
		public string surnameOfPerson;


		/// <summary>
		/// Backing field for IsDead, whose setter also mirrors it onto the movement unit.
		/// </summary>
		[Sirenix.OdinInspector.ReadOnly, SerializeField] private bool _isDead;

		/// <summary>
		/// Raised by EndCurrentStrategy only when an order strategy existed, after it has been
		/// cleared, so listeners see OrderStrategy as null at that moment.
		/// </summary>
		public event Action<Person> OnOrderStrategyChange;

		internal PersonStateMachine stateMachine;
		public PersonStateMachine StateMachine => stateMachine;
		private Vector3 _lastSyncMovingDirection;

		public override Interaction ActiveInteraction
		{
			get
			{
				// A default interaction is made only on the first read with nothing set, and it is
				// cached together with its name.
				if (OrderInteraction != null)
					return OrderInteraction;
				if (_activeInteraction == null)
				{
					_activeInteraction = GetDefaultInteraction();
					_activeInteractionName = _activeInteraction.InteractionName;
				}
				return _activeInteraction;
			}
			set
			{
				// Assigning null reverts to the default. A replacement happens only when the
				// interaction type differs, so assigning Fight while Fight is active keeps the old
				// instance and leaves the state machine alone.
				Interaction _newInteractionvalue = value;
				if (_newInteractionvalue == null)
				{
					_newInteractionvalue = GetDefaultInteraction();
				}
				if (_activeInteraction == null || _newInteractionvalue.InteractionType != _activeInteraction.InteractionType)
				{
					_activeInteraction = _newInteractionvalue;
					_activeInteractionName = _activeInteraction.InteractionName;
					pObj.StateMachine.ChangeState(((Interaction)_activeInteraction).GetIdleState());
				}
			}
		}

		private Interaction GetDefaultInteraction()
		{
			// Fight mode is checked last, so it overrides the rest: with AutoHealOn and
			// IsInSiegeMode both set, the result is Siege in fight mode and Loaf outside it.
			// Otherwise Heal wins over the descriptor default.
			var interactionType = pObj.actionSettings.AutoHealOn ? Interaction.Interactions.Heal : pObj.DescriptorOfThisObject.DefaultInteractionType;
			interactionType = pObj.actionSettings.IsInSiegeMode ? Interaction.Interactions.Siege : interactionType;
			interactionType = pObj.IsInFightMode ? interactionType : Interaction.Interactions.Loaf;
			return Interaction.InteractionFactory(interactionType, pObj);
		}

		public override OrderStrategy OrderStrategy
		{
			get
			{
				return _orderStrategy;
			}
			set
			{
				// Null over null is a no-op. Null over an existing order ends it and installs the
				// default active strategy.
				if (_orderStrategy == null && value == null)
				{
					return;
				}
				else
				{
					// This also clears the active strategy, so while an order strategy is set, the
					// ActiveStrategy getter returns the order instead.
					EndCurrentStrategy();
					if (value != null)
						InternalSetOrderStrategy(value);
					else
					{
						SetDefaultStrategy();
					}
				}
			}
		}

		private void InternalSetOrderStrategy(OrderStrategy value)
		{
			_orderStrategy = value;
			if (value != null)
			{
				_orderStrategyName = _orderStrategy.GetType().Name;
				// Initialize runs on every non-null assignment, including the one made during
				// Load.
				_orderStrategy.Initialize();
			}
			else
			{
				_orderStrategyName = "null";
			}
		}

		private void EndCurrentStrategy()
		{
			if (_orderStrategy != null)
			{
				// The outgoing strategy is notified while it is still referenced, then the field
				// is cleared.
				_orderStrategy.OnStrategyChange();
				InternalSetOrderStrategy(null);
				OnOrderStrategyChange?.Invoke(this);
			}
			if (_activeStrategy != null)
			{
				_activeStrategy.OnStrategyChange();
				InternalSetActiveStrategy(null);
			}

			// Reset on every strategy end, even when neither strategy was set.
			pObj._beforeWaitNearBuildingStrategy = 0;
		}

		private void InternalSetActiveStrategy(Strategy value)
		{
			_activeStrategy = value;
			_activeStrategyName = _activeStrategy != null ? _activeStrategy.GetType().Name : "null";
		}

		public override Strategy ActiveStrategy
		{
			get
			{
				// A read has side effects: a finished order is cleared through the OrderStrategy
				// setter, which ends it and installs the default active strategy returned below.
				if (OrderStrategy != null && OrderStrategy.IsFinished)
				{
					OrderStrategy = null;
				}
				Strategy _strategy = null;
				if (this.OrderStrategy != null)
				{
					_strategy = this.OrderStrategy;
				}
				else if (_activeStrategy == null)
				{
					// Reading ActiveInteraction here may itself create and cache the default
					// interaction.
					InternalSetActiveStrategy(Strategy.StrategyFactory(ActiveInteraction.DefaultStrategyType, this));
					_strategy = _activeStrategy;
				}
				else
				{
					_strategy = _activeStrategy;
				}
				return _strategy;
			}
			set
			{
				// Any order strategy is ended too, so assigning an active strategy cancels an
				// order.
				EndCurrentStrategy();
				if (value != null)
				{
					InternalSetActiveStrategy(value);
				}
				else
				{
					SetDefaultStrategy();
				}
			}
		}

		public bool IsDead
		{
			get { return _isDead; }
			set
			{
				_isDead = value;
				// Needs pObj and its movement unit to exist before the flag is set.
				pObj.MovementCommander.unit.isAlive = !value;
			}
		}
		public bool IsAlive => !_isDead;

		/// <summary>
		/// The person type is set before InitializeFromDescriptor so the prophet descriptor is
		/// used. Assigning ActiveStrategy ends any current strategies. actionSettings is replaced
		/// near the end, which discards any earlier settings, and auto-convert is turned off.
		/// </summary>
		public void makeProphet(Cult cult)
		{
			pObj.PersonType = EPersonType.Prophet;
			pObj.InitializeFromDescriptor();
			pObj.ForceInstantConvert(cult, true, false);
			ActiveStrategy = new GuardPlaceStrategy(this);
			CGC.i.NetworkSceneLauncher.SetCultsRead(true);
			cult.player.prophet = this.pObj;
			// A prophet of the neutral cult is registered but its game object is hidden, with its model
			// made first (a hidden person can't make one).
			if (cult == Cult.NeutralCult())
			{
				pObj.CreateOrUpdateModel();
				pObj.gameObject.SetActive(false);
			}
			pObj.closeToProphetDistance = 10000;
			pObj.actionSettings = new ActionSettings(pObj);
			pObj.actionSettings.AutoConvertOn = false;
		}

		/// <summary>
		/// Copies only the two name fields.
		/// </summary>
		internal void UpdateVals(Person fromPerson)
		{
			this.nameOfPerson = fromPerson.nameOfPerson;
			this.surnameOfPerson = fromPerson.surnameOfPerson;
		}

		public void CreatePerson()
		{
			// On a non-server instance nothing is set here.
			if (Server.IsServer)
			{
				pObj.personStats = new Statistics(pObj.AdjustStatsToDifficulty(CGC.i.mapSettings.dificultyLevel));
				surnameOfPerson = surnames[UnityEngine.Random.Range(0, surnames.Length)];
				// The integer Random.Range excludes its maximum, so each index stays within its
				// array. A roll of 0.3 gives a male name and ModelCitizen. A roll of 0.5 or more
				// gives a female name and WomanCitizen.
				float sex = UnityEngine.Random.Range(0f, 1f);
				if (sex < 0.5f)
				{
					nameOfPerson = males[UnityEngine.Random.Range(0, males.Length)];
					pObj.PersonType = EPersonType.ModelCitizen;
				}
				else
				{
					nameOfPerson = females[UnityEngine.Random.Range(0, females.Length)];
					pObj.PersonType = EPersonType.WomanCitizen;
				}

				pObj.SetInfo();
			}
		}

		private Interaction ChooseInteraction(bool forcePick = false)
		{
			if (pObj.PersonType == EPersonType.Security) { return new Fight(this); }
			if (!forcePick && pObj.Cult == Cult.NeutralCult())
				return new Talk(this);
			switch (pObj.PersonType)
			{
				case EPersonType.Preacher: return new Convert(this);
				case EPersonType.Hacker: return new Earn(this);
				case EPersonType.GodsWarrior: return new Fight(this);
				case EPersonType.Purifier: return new Fight(this);
				case EPersonType.Worshiper: return new Pray(this);
				case EPersonType.PoliceGuard: return new Fight(this);
				default: return new Talk(this);
			}
		}

		/// <summary>
		/// Prophets and Eljon use SecondAttackStrength only when a target is closer than the
		/// stick-fight distance. All other cases use Strength. Both are scaled by the damage
		/// modifier, so Strength 10 with a modifier of 1.5 gives 15.
		/// </summary>
		public float getDmg()
		{
			if (pObj.PersonType == EPersonType.Prophet || pObj.PersonType == EPersonType.Eljon)
			{
				if (pObj.Target != null)
				{
					var distance = (pObj.transform.position - pObj.Target.transform.position).magnitude;
					var stickFightDistance = GameFlowController.i.GameMechanicsParameters.distances.prophetStickFightDistance;
					if (distance < stickFightDistance)
					{
						return pObj.personStats.SecondAttackStrength * GameFlowController.i.GameMechanicsParameters.personStatistics.mods.damage;
					}
				}
			}
			return pObj.personStats.Strength * GameFlowController.i.GameMechanicsParameters.personStatistics.mods.damage;
		}

		public OnMapObject getKiller()
		{
			return pObj;
		}
		internal bool IsStandingTooFarToInteractWith(OnMapObject target)
		{
			return !IsInCorrectDistanceToInteractWith(target);
		}
		internal bool IsInCorrectDistanceToInteractWith(OnMapObject target)
		{
			// Squared distances avoid a square root. A distance of 3 gives 9, which passes against
			// a range of 2 squared to 4 only if the squared range is at least 9. Equality counts
			// as in range.
			var sqrDistanceRangeToCheck = (target.Position - pObj.Position).sqrMagnitude;
			var sqrInteractionActivationRange = pObj.SqrInteractionActivationRange(target);

			return sqrDistanceRangeToCheck <= sqrInteractionActivationRange;
		}
		internal bool IsNotStandingIn(Vector3 position)
		{
			return !IsStandingIn(position);
		}
		internal bool IsStandingIn(Vector3 position)
		{
			// The threshold is already squared, so it is compared directly. A position on the
			// boundary counts as reached.
			var reachedDestination = GameFlowController.i.GameMechanicsParameters.distances.SqrReachedDestinationDistance;
			var sqrDistanceToCheck = (position - pObj.Position).sqrMagnitude;

			return sqrDistanceToCheck <= reachedDestination;
		}
		internal void SetOrderInteractionAndGainResourcesStrategy(Interaction.Interactions interaction)
		{
			// The order interaction is set first. The ActiveStrategy assignment then ends any
			// order strategy but keeps this interaction.
			OrderInteraction = Interaction.InteractionFactory(interaction, pObj);
			ActiveStrategy = new GainResourcesStrategy(this);
		}

		#region save/load
		/// <summary>
		/// Prefix for every key this person writes or reads.
		/// </summary>
		public string SavingID { get; set; }

		public List<string> PrimitiveFields { get; }

		public void Save(ES3File writer)
		{
			// Missing pieces are filled first so that every key is always written. The interaction
			// fallback here uses the descriptor's default type directly.
			if (_activeStrategy == null)
			{
				InternalSetActiveStrategy(Strategy.StrategyFactory(ActiveInteraction.DefaultStrategyType, this));
			}
			if (_activeInteraction == null)
			{
				_activeInteraction = MechanicsFactory.i().GetInteraction((pObj.DescriptorOfThisObject as PersonTypeDescriptor).DefaultInteractionType.ToString(), this);
			}

			_activeStrategy.SavingID = $"{SavingID}activeStrategy";
			// Interactions are stored only by type name, while strategies also save their own
			// state under derived IDs. The string "null" marks an absent order.
			writer.Save($"{SavingID}strategytype", _activeStrategy.GetType().Name);
			_activeStrategy.Save(writer);
			writer.Save($"{SavingID}interactionNtype", _activeInteraction.GetType().Name);
			if (_orderStrategy == null)
			{
				writer.Save($"{SavingID}orderstrategytype", "null");
			}
			else
			{
				writer.Save($"{SavingID}orderstrategytype", _orderStrategy.GetType().Name);
				_orderStrategy.SavingID = $"{SavingID}orderStrategy";
				_orderStrategy.Save(writer);
			}
			if (_orderInteraction == null)
			{
				writer.Save($"{SavingID}orderinteractionNtype", "null");
			}
			else
			{
				writer.Save($"{SavingID}orderinteractionNtype", _orderInteraction.GetType().Name);
			}
		}
		public void Load(ES3File reader)
		{
			var stratname = reader.Load<string>($"{SavingID}strategytype");
			// Assignment goes through the setter, so current strategies are ended before the
			// loaded one is installed.
			ActiveStrategy = CGC.i.MechanicsFactory.GetStrategy(stratname, this);
			_activeStrategy.SavingID = $"{SavingID}activeStrategy";
			_activeStrategy.Load(reader);
			var interactionname = reader.Load<string>($"{SavingID}interactionNtype");
			// Set directly, bypassing the ActiveInteraction setter, so the state machine is not
			// reset here.
			_activeInteraction = CGC.i.MechanicsFactory.GetInteraction(interactionname, this);
			var orderstrategyname = reader.Load<string>($"{SavingID}orderstrategytype");
			if (orderstrategyname != "null")
			{
				this.OrderStrategy = CGC.i.MechanicsFactory.GetStrategy(orderstrategyname, this) as OrderStrategy;
				_orderStrategy.SavingID = $"{SavingID}orderStrategy";
				_orderStrategy.Load(reader);
			}
			var orderInteractionname = reader.Load<string>($"{SavingID}orderinteractionNtype");
			if (orderInteractionname != "null")
			{
				_orderInteraction = CGC.i.MechanicsFactory.GetInteraction(orderInteractionname, this);
			}
		}
		#endregion

		public void SetDefaultActiveInteractionAndStrategy()
		{
			// The interaction must come first because the default strategy is derived from
			// ActiveInteraction.
			SetDefaultActiveInteraction();
			SetDefaultStrategy();
		}

		internal void SetDefaultActiveInteraction()
		{
			ActiveInteraction = GetDefaultInteraction();
		}

		public void SetDefaultStrategy()
		{
			ActiveStrategy = Strategy.StrategyFactory(ActiveInteraction.DefaultStrategyType, this);
		}

		/// <summary>
		/// Pairs an integer with an interaction kind.
		/// </summary>
		public class Pair
		{
			public int Value;
			public Interaction.Interactions inter;

			public Pair(int value, Interaction.Interactions inter)
			{
				Value = value;
				this.inter = inter;
			}
		}

		public override string ToString()
		{
			return $"Person: {pObj}";
		}

	}

}
