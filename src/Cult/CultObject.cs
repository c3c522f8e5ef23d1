/*
 * Photon behaviour that owns one Cult model and drives its timed updates and money and faith
 * listeners. Awake creates the model if none is assigned and links it back to this object, and
 * Start registers this object with the players controller. Once the game has launched, Update runs
 * faith, stats and income steps on separate timers for every cult except the neutral one.
 * MoneyChanged and FaithChanged add up positive changes, and once a second these sums are folded
 * into a smoothed per-second income. Save and Load store the timer and income fields by name, then
 * pass the model an ID derived from this object's SavingID.
 */
using System.Collections.Generic;
using System;
using Photon;
using Steamworks;
using UnityEngine;

namespace Cult
{

public class CultObject : PunBehaviour, ISavable {
	/// <summary>
	/// Seconds between forced faith recalculations in Update, so faith is refreshed about five
	/// times per second.
	/// </summary>
	private const float FORCE_FAITH_RECALCULATION = 0.2f;
	private const float STATS_CALCULATE_INTERVAL = 5f;
	/// <summary>
	/// Weight of the previous average in the income smoothing: new = (9 * old + lastSecondSum) /
	/// 10.
	/// </summary>
	private const float INCOME_COMPENSATION_PARAMETER = 9f;
	private const float INCOME_CALCULATION_INTERVAL = 1f;

	public string cultDescriptor;
	public Cult cult;
	public bool resourcesSet;
	public bool activateFaithSynchro;

	[UnityEngine.Serialization.FormerlySerializedAs("cultConverterSymbol")]
	public Material cultAllyConverterMaterial;
	public Material cultEnemyConverterMaterial;
	public GameObject hqToken;
	public GameObject altairToken;
	public Cult.AvailableCults cultType;
	public Material districtBorderSymbolAlly;
	public Material districtBorderSymbolEnemy;

	/// <summary>
	/// Flags, so relations combine; GetRelation returns SAME | ALLY for itself and ENEMY | HOSTILE
	/// for an opposing cult.
	/// </summary>
	[FlagsAttribute]
	public enum CultRelation
	{
		SAME = 1<<0,
		ALLY = 1<<1,
		ENEMY = 1<<2,
		HOSTILE = 1<<3,
		NEUTRAL = 1<<4,
		NONVIOLENT = 1<<5,
		USABLE = 1<<6,
	}
	
	Action _onMoneyChanged;
	Action _onFaithChanged;
	Action<int,int> _onPopulationChanged;

	float _lastTimeRecalculateStats;
	float _lastTimePassiveIncome;
	float _lastTimeFaithRelease;

	bool _isLocalPlayer;
	
	GameMechanicsParameters.TimePeriods _timePeriods;

	private float _sumOfFaithIncome;
	private float _sumOfMoneyIncome;
	private float _faithIncomePerSecond;
	private float _moneyIncomePerSecond;
	private float _lastTimeIncomeCalculated;
	private float _lastTimeForceFaithRecalcuation;

	/// <summary>
	/// Read from GameFlowController on first use and cached afterwards.
	/// </summary>
	public GameMechanicsParameters.TimePeriods TimePeriods
	{
		get
		{
			if (_timePeriods == null)
			{
				_timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
			}
			return _timePeriods;
		}
	}

	public int MaxMoney { get { return cult.MaxMoney; } }
	public int MaxFaith { get { return cult.MaxFaith; } }

	/// <summary>
	/// Setting Money applies only the difference to the model; for example, setting 70 when it
	/// holds 100 calls UseMoney(30), and setting the same value does nothing.
	/// </summary>
	public int Money {
		get { return cult.Money; } 
		set
		{
			int change = value - cult.Money;
			if (change == 0) return;
			if (change > 0) cult.AddMoney(change);
			else if (change < 0)
			{
				change = -change;
				cult.UseMoney(change);
			}
		} }

	public int Faith
	{
		get { return cult.Faith; }
		// Same difference-based update as Money: a rise calls AddFaith and a fall calls UseFaith
		// with the absolute change.
		set { int change = value - cult.Faith;
			if (change == 0) return;
			if (change > 0) cult.AddFaith(change);
			else if (change < 0)
			{
				change = -change;
				cult.UseFaith(change);
			}} }

	public float FaithIncomePerSecond { get { return _faithIncomePerSecond; } }
	public float MoneyIncomePerSecond { get { return _moneyIncomePerSecond; } }

	private void Awake()
	{
		// The model is created only when none was assigned, and its back-reference is set before
		// InitializeBelieversTypesList runs.
		if (cult == null)
		{
			cult = new Cult();
		}
		cult.cultObject = this;
		cult.InitializeBelieversTypesList();
	}

	void Start()
	{
		CGC.i.PlayersControler.RegisterCultObject(this);
	}

	void OnMoneyChanged()
	{
		if (_onMoneyChanged != null) _onMoneyChanged();
	}

	void OnFaithChanged()
	{
		if (_onFaithChanged != null) _onFaithChanged();
	}

	internal void RegisterOnMoneyChanged(Action onMoneyChanged)
	{
		_onMoneyChanged += onMoneyChanged;
	}

	internal void RegisterOnFaithChanged(Action onFaithChanged)
	{
		_onFaithChanged += onFaithChanged;
	}

	/// <summary>
	/// Checks run in order: itself, then same team, then neutral. So a neutral cult on the same
	/// team counts as ALLY, not NEUTRAL.
	/// </summary>
	internal CultRelation GetRelation(CultObject other)
	{
		if (this == other)
		{
			return CultRelation.SAME | CultRelation.ALLY;
		}
		if (cult.player.Team == other.cult.player.Team)
		{
			return CultRelation.ALLY;
		}
		if (other.cult == Cult.NeutralCult() || cult == Cult.NeutralCult())
		{
			return CultRelation.NEUTRAL;
		}
		return CultRelation.ENEMY | CultRelation.HOSTILE;
	}
	
	void Update()
	{
		// Nothing runs until the scene launcher reports the game launched, and the neutral cult
		// never runs these updates.
		if (CGC.i != null && CGC.i.NetworkSceneLauncher != null && CGC.i.NetworkSceneLauncher.gameLaunched && cult != Cult.NeutralCult())
		{
			if (CGC.time - _lastTimeForceFaithRecalcuation > FORCE_FAITH_RECALCULATION)
			{
				_lastTimeForceFaithRecalcuation = CGC.time;
				cult.UpdateFaith();
			}
			
			// Each timer fires when more than its interval has elapsed since it last fired; the
			// faith release interval comes from the game mechanics parameters.
			if (CGC.time - _lastTimeFaithRelease > TimePeriods.faithRelease)
			{
				_lastTimeFaithRelease = CGC.time;
				cult.FaithRelease();
			}
			if (CGC.time - _lastTimeRecalculateStats > STATS_CALCULATE_INTERVAL)
			{
				cult.CalculateStats ();
				_lastTimeRecalculateStats = CGC.time;
			}
			if (CGC.time - _lastTimeIncomeCalculated > INCOME_CALCULATION_INTERVAL)
			{
				_lastTimeIncomeCalculated = CGC.time;
				CalculateFaithIncome();
				CalculateMoneyIncome();
			}

			// Runs every frame, unlike the timed steps above.
			cult.UpdateConvertedCitizens();
		}
	}

	private void CalculateFaithIncome()
	{
		// Called about once per second, so the sum is roughly one second of income. For example,
		// old 10 and sum 20 give (90 + 20) / 10 = 11.
		_faithIncomePerSecond = (INCOME_COMPENSATION_PARAMETER * _faithIncomePerSecond + _sumOfFaithIncome) / (INCOME_COMPENSATION_PARAMETER+1);
		_sumOfFaithIncome = 0;
	}
	
	private void CalculateMoneyIncome()
	{
		_moneyIncomePerSecond = (INCOME_COMPENSATION_PARAMETER * _moneyIncomePerSecond + _sumOfMoneyIncome) / (INCOME_COMPENSATION_PARAMETER+1);
		_sumOfMoneyIncome = 0;
	}

	public void MoneyChanged(int changeAmount)
	{
		// Only gains count toward income; spending leaves the average alone but still notifies
		// listeners.
		if (changeAmount > 0)
		{
			_sumOfMoneyIncome += changeAmount;
		}
		OnMoneyChanged();
	}

	internal void FaithChanged(int changeAmount)
	{
		if (changeAmount > 0)
		{
			_sumOfFaithIncome += changeAmount;
		}
		OnFaithChanged();
	}
	
	internal void PeopleChanged(int changeAmount)
	{
		// A population change raises the faith listeners, not the population listeners.
		OnFaithChanged();
	}

	#region Saving/Loading
	public string SavingID { get; set; }

	/// <summary>
	/// Each string is the name of a private field of this class, given to SaveGameManager along
	/// with this object; renaming a field means updating this list.
	/// </summary>
	public List<string> PrimitiveFields
	{
		get
		{
			return new List<string>
			{
				"_lastTimeRecalculateStats", 
				
				"_lastTimePassiveIncome", 
				"_lastTimeFaithRelease",

				"_sumOfFaithIncome",
				"_sumOfMoneyIncome",
				"_faithIncomePerSecond",
				"_moneyIncomePerSecond",
				"_lastTimeIncomeCalculated",
				"_lastTimeForceFaithRecalcuation"
			};
		}
	}
	
	public void Save(ES3File writer)
	{
		SaveGameManager.Instance.SavePrimitiveData(writer, this, PrimitiveFields);
		// The cult's ID is derived from this one, for example "abc" becomes "abccult", so SavingID
		// must be set before Save or Load.
		cult.SavingID = string.Format("{0}cult", SavingID);
		cult.Save(writer);
	}

	public void Load(ES3File reader)
	{	
		SaveGameManager.Instance.LoadPrimitiveData(reader, this, PrimitiveFields);
		cult.SavingID = string.Format("{0}cult", SavingID);
		cult.Load(reader);
		// Loaded values do not pass through MoneyChanged or FaithChanged, so listeners are
		// notified here.
		OnMoneyChanged ();
		OnFaithChanged ();
	}
	#endregion

	public void UnRegisterOnMoneyChanged(Action onMoneyChanged)
	{
		_onMoneyChanged -= onMoneyChanged;
	}
	
	public void UnRegisterOnFaithChanged(Action onFaithChanged)
	{
		_onFaithChanged -= onFaithChanged;
	}

	internal void RegisterOnPopulationChanged(Action<int, int> onPopulationChanged)
	{
		_onPopulationChanged += onPopulationChanged;
	}

	public void UnRegisterOnPopulationChanged(Action<int, int> onPopulationChanged)
	{
		_onPopulationChanged -= onPopulationChanged;
	}

	internal void OnPopulationChanged(int population, int limit)
	{
		if (_onPopulationChanged != null)
		{
			_onPopulationChanged(population, limit);
		}
	}
}

}
