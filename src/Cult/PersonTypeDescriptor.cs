/*
 * Holds the configuration for one person type and builds cached statistics objects from
 * personsStatistics. MainStatisticsData and StatisticsData are each built on first access and then
 * reused. StatisticsData also clears range, strength or converting resistance depending on the
 * type and its abilities. GetNonStoryType maps two story variants onto Prophet.
 */
using System;
using System.Collections.Generic;

namespace Cult
{
	[Serializable]
	public class PersonTypeDescriptor : OnMapObjectDescriptor
	{
		public float							damageDealingAttackTimePercentage = 50.0f;
		public UnityEngine.Sprite				miniatureIcon;

		public EPersonType						type;
		[UnityEngine.Serialization.FormerlySerializedAs("counteractUnits")]
		public List<EPersonType>				counteractsUnits		= new List<EPersonType>();
		[UnityEngine.Serialization.FormerlySerializedAs("isSpecial")]
		public bool								shouldBeDisplayedOnStoryUnitsPanel;
		public bool								shouldCountInPopulation	= true;
		public Statistics						personsStatistics;
		public PersonObject.HeroRebirthPriority	canProphetReborn;
		
		public bool								isRobotic;
		public bool								isFlying;
		public bool								isCombatUnit;

		public List<global::Cult.AI.ESquadSpecialization>	fitForSpecializations = new List<global::Cult.AI.ESquadSpecialization>();
		public int								sortPriority;
		private MainStatisticsData				_mainStatisticsData;
		private StatisticsData					_statisticsData;
		public int 								faithOnDeathBonusLow;
		public int 								faithOnDeathBonusHigh;
		public int 								faithOnDeathAdditionalBonus;
		public int 								moneyOnDeathAdditionalBonus;
		
		public bool								isHero;

		#region Properties
		public MainStatisticsData	MainStatisticsData
		{
			get
			{
				// Built once from MaxHP and MaxFaith; personsStatistics must be set before the
				// first read, and later edits to it are not reflected.
				return
					_mainStatisticsData	!= null ?	_mainStatisticsData :
					(_mainStatisticsData	= new MainStatisticsData(personsStatistics.MaxHP, personsStatistics.MaxFaith));
			}
		}
		public StatisticsData		StatisticsData
		{
			get
			{
				if(_statisticsData != null)
					return _statisticsData;

				// The object is stored in the cache before the type-specific changes below, which
				// then modify that same cached instance.
				var returnValue					= _statisticsData = new StatisticsData(personsStatistics);
				var model						= type == EPersonType.ModelCitizen;

				if(model || !WhatCanIDo.Contains(Interaction.Interactions.Shoot))
					returnValue.Range			= StatData.EMPTY_DATA;

				var preacher					= type == EPersonType.Preacher;

				// This runs after the Shoot check, so a preacher gets the convert distance as its
				// range even when that check cleared the range.
				if(preacher)
				{
					GameMechanicsParameters.Distances	d	= GameFlowController.i.GameMechanicsParameters.distances;
					returnValue.Range			= new StatData(d.convertDistance, StatData.EModifier.None);
				}

				// ModelCitizen is cleared by all three checks: no range, no strength and no
				// converting resistance.
				if(model || preacher || type == EPersonType.ScanningDrone)
					returnValue.Strength		= StatData.EMPTY_DATA;

				if(model || !isConvertable)
					returnValue.ConvertingResistance = StatData.EMPTY_DATA;

				return returnValue;
			}
		}
		#endregion

		public static EPersonType	GetNonStoryType(EPersonType type)
		{
			// For example, Eljon or ElionAtStart gives Prophet, while Preacher is returned
			// unchanged.
			return	type == EPersonType.Eljon ||  type == EPersonType.ElionAtStart ?
					EPersonType.Prophet :
					type;
		}
	}
}
