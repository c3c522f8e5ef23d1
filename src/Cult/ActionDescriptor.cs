/*
 * Holds the data for one action: costs, cooldown, timing, area, visuals and the action, unit or
 * promotion it unlocks. For unlock entries, the displayed name, mechanic description and
 * statistics come from the descriptor of the unlocked action, looked up through the global prefab
 * manager. Statistics are built on first read from the nonzero duration, scale, power and distance
 * fields and then cached. The two unlock flags are also cached after their first read.
 * LoadDataFromSheet overwrites the numeric fields from one spreadsheet row and passes the
 * remaining columns to upgradeStatistics.
 */
using MyBox.Utility;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    [System.Serializable]
    public class ActionDescriptor:BaseDescriptor
    {
        [Header("Action Data")]
        public bool shouldBeTurnedOff;
        public ActionBase.PossibleActions actionType;
        public ActionBase.Type type;

        public ECategoryEntry categoryEntry;
        public ActionButtonPosition actionButtonSlot;
        public EAiActionCategory aiActionCategory;
        public int faithPercentThresholdToUse;

        [Header("Action Stats")]
        public bool useGroundPosition;

        public bool instantAction = true;
        public float powerOfAction;
        public bool shouldBeCastByGroup = true;
        [Header("Action Costs")]
        public int moneyCost = 666;
        public int faithCost = 786;
        public ActionBase.EDoesDamageTo doesDamageTo = ActionBase.EDoesDamageTo.AllUnits;
        public float cooldown = 5f;
        /// <summary>
        /// Values stored under the serialized name isInfinitive load into this field.
        /// </summary>
        [FormerlySerializedAs("isInfinitive")]
        [Space(10)]
        public bool activateCooldownManually;
        [Space(10)]
        public bool isEndingAfterTime = true;
        [ConditionalField("isEndingAfterTime", true)]
        public float durationTime = 6;
        [FormerlySerializedAs("ScaleOfAction")]
        public float scaleOfAction = 15;
        [Space(10)]
        public float activationDistance;
        [Space(4)]
        [Tooltip("Target can have max this Hp for action to be used on him")]
        public float maxTargetHpPercent;

        [Header("UnlockTechnology")]
        public ActionBase.PossibleActions unlockingActionType;

        public bool isStrategy;
        public bool isTechPromotion;

        public Statistics upgradeStatistics;

        [Header("UnlockUnit")]
        public EPersonType unlockingPersonType = EPersonType.None;

        [Header("PromoteToUnit")]
        public EPersonType promotingToUnitType = EPersonType.None;

        [Header("Action VisualStuff")]
        public SkillIndicatorsManager.EIndicatorType indicatorType = SkillIndicatorsManager.EIndicatorType.None;
        public SkillIndicatorsManager.EIndicatorType indicatorHoverState = SkillIndicatorsManager.EIndicatorType.None;
        public GameObject objectToInstantiate;

        public GameObject onDestroyParticle;
        public GameObject partikleOnCaster;
        public GameObject particleOnTarget;

        private StatisticsData _statisticsData;
        private bool? _isUnlockedFromBuilding;
        private bool? _isUnlockedByBuyingTechnology;
        /// <summary>
        /// CounteractsUnits returns this same list instance, so callers that change it change the
        /// descriptor.
        /// </summary>
        [SerializeField] private List<EPersonType> _counteractsUnits = new List<EPersonType>();

        public override string DisplayedName
        {
            get
            {
                // For unlock entries the name is the translated "Label|Unlock" text, a space, then
                // the unlocked action's own DisplayedName.
                if (typeForTranslations == DescriptorTypeForTranslations.Unlock)
                {
                    string actionName = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(unlockingActionType).DisplayedName;
                    return string.Format("{0} {1}", GameFlowController.i.translationTool.GetText("Label|Unlock"), actionName);
                }

                return base.DisplayedName;
            }
        }

        public override string GetMechanicDescription
        {
            get
            {
                if (typeForTranslations == DescriptorTypeForTranslations.Unlock)
                {
                    // The unlocked action's description is used, so an unlock entry needs no
                    // description of its own.
                    return GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(unlockingActionType).GetMechanicDescription;
                }

                return base.GetMechanicDescription;
            }
        }

        internal virtual StatisticsData StatisticsData
        {
            get
            {
                // Built once and cached; later field changes, including LoadDataFromSheet, do not
                // rebuild it.
                if (_statisticsData == null)
                {
                    // This branch is chosen by categoryEntry, while the name and description
                    // getters test typeForTranslations.
                    if (categoryEntry == ECategoryEntry.Unlock)
                    {
                        var unlockDescriptor = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(unlockingActionType);
                        _statisticsData = new StatisticsData(unlockDescriptor.StatisticsData);

                        if (actionType == ActionBase.PossibleActions.UnlockSniperShotAction ||
                            actionType == ActionBase.PossibleActions.UnlockAreaSmashHitAction)
                        {
                            // For these two unlock actions the copy keeps no duration or area
                            // statistics.
                            _statisticsData.ActionStatistics = null;
                        }
                    }
                    else
                    {
                        // Strength and Range are filled only here, from this descriptor's own
                        // power and distance.
                        _statisticsData = new StatisticsData(ActionStatistics)
                        {
                            Strength = StrengthData,
                            Range = RangeData
                        };
                    }
                }

                return _statisticsData;
            }
        }

        internal ActionStatistics ActionStatistics
        {
            // A new object on every read. It is null when both duration and scale are zero or
            // negative; otherwise the missing one is passed as null.
            get
            {
                var durationData = DurationData;
                var aoeData = AoeData;
                ActionStatistics actionStatistics = null;
                if (durationData != null || aoeData != null)
                {
                    actionStatistics = new ActionStatistics(durationData, aoeData);
                }

                return actionStatistics;
            }
        }

        private StatData DurationData => CreateStatDataIfNotZero(durationTime);

        private StatData CreateStatDataIfNotZero(float value)
        {
            // Values at or below float.Epsilon, including 0 and negatives, give null; durationTime
            // 6 gives a StatData of 6 with no modifier.
            return value > float.Epsilon
                ? new StatData(value, StatData.EModifier.None)
                : null;
        }

        private StatData AoeData => CreateStatDataIfNotZero(scaleOfAction);

        internal StatData StrengthData => CreateStatDataIfNotZero(powerOfAction);

        internal virtual StatData RangeData => CreateStatDataIfNotZero(activationDistance);

        internal List<EPersonType> CounteractsUnits => _counteractsUnits;

        public bool IsUnlockedFromBuilding
        {
            get
            {
                // Evaluated on the first read only and then reused, so later changes to building
                // data are not seen.
                if (_isUnlockedFromBuilding.HasValue == false)
                {
                    var buildings = GameFlowController.i.PrefabsManager.onMapObjectDescriptors;
                    _isUnlockedFromBuilding = buildings.IsTechnologyLocked(actionType);
                }

                return _isUnlockedFromBuilding.Value;
            }
        }

        public bool IsUnlockedByBuyingTechnology
        {
            get
            {
                if (_isUnlockedByBuyingTechnology.HasValue == false)
                {
                    var actions = GameFlowController.i.PrefabsManager.actionDescriptors;
                    // The && short-circuits: IsLockedByAction is queried only when
                    // IsUnlockedFromBuilding is true.
                    _isUnlockedByBuyingTechnology = IsUnlockedFromBuilding && actions.IsLockedByAction(actionType);
                }

                return _isUnlockedByBuyingTechnology.Value;
            }
        }

        /// <summary>
        /// Expected columns: 1 duration, 2 activation distance, 3 power, 4 cooldown, 5 scale, 6
        /// money cost, 7 faith cost, 8 faith threshold. Columns 0, 9 and 10 are not read here.
        /// Floats use the invariant culture, so "1.5" parses on any system locale, while the ints
        /// use the current culture. Unparseable text throws.
        /// </summary>
        public void LoadDataFromSheet(List<string> data)
        {
            durationTime = float.Parse(data[1], CultureInfo.InvariantCulture);
            activationDistance = float.Parse(data[2], CultureInfo.InvariantCulture);
            powerOfAction = float.Parse(data[3], CultureInfo.InvariantCulture);
            cooldown = float.Parse(data[4], CultureInfo.InvariantCulture);
            scaleOfAction = float.Parse(data[5], CultureInfo.InvariantCulture);
            moneyCost = int.Parse(data[6]);
            faithCost = int.Parse(data[7]);
            faithPercentThresholdToUse = int.Parse(data[8]);
            // The row is copied so the caller's list is left intact. RemoveRange throws when the
            // row has fewer than 11 entries.
            var statsData = new List<string>(data);
            statsData.RemoveRange(0, 11);
            upgradeStatistics.LoadStatisticsFromSheet(statsData);
        }

        /// <summary>
        /// Any is 0, then the nine slots A1 to C3 are numbered 1 to 9.
        /// </summary>
        public enum ActionButtonPosition
        {
            Any = 0,
            A1 = 1,
            A2 = 2,
            A3 = 3,
            B1 = 4,
            B2 = 5,
            B3 = 6,
            C1 = 7,
            C2 = 8,
            C3 = 9
        }

        public enum EAiActionCategory
        {
            EconomyUnit,
            FightingUint,
            Skill,
            Unlock,
            EconomyUpgrade,
            Strategy
        }
    }
}
