/*
 * Turns game events into AI rule notifications that advance a scenario progression.
 * InitializeEvents subscribes handlers to person deaths and promotions from the global person
 * manager, to the computer player's dogma unlocks, and to technology and building events on its
 * cult. Each handler picks an EAIRule and passes it through InvokeRule to the rules translator,
 * which updates the shared ScenarioProgression. No rule fires until InitializeEvents has run.
 */
namespace Cult.AI
{
    public class EventRules
    {
        private readonly ScenarioProgression _scenarioProgression;
        private readonly ComputerPlayer _computerPlayer;
        private RulesTranslator _rulesTranslator;

        public EventRules(ScenarioProgression scenarioProgression, ComputerPlayer computerPlayer)
        {
            _scenarioProgression = scenarioProgression;
            _computerPlayer = computerPlayer;
        }

        /// <summary>
        /// Read from the game parameters on first use rather than in the constructor, then cached
        /// for every later rule.
        /// </summary>
        private RulesTranslator AiParametersRulesTranslator
        {
            get
            {
                if (_rulesTranslator == null)
                {
                    _rulesTranslator = GameFlowController.i.GameMechanicsParameters.aiParameters.rulesTranslator;
                }

                return _rulesTranslator;
            }
        }


        /// <summary>
        /// Each call adds the handlers again; the four cult events use +=, so a second call would
        /// make those rules fire twice per event.
        /// </summary>
        public void InitializeEvents()
        {
            CGC.i.PersonManager.RegisterOnPersonDeath(PersonDeathRules);
            CGC.i.PersonManager.RegisterOnPersonPromote(PersonPromotedRules);
            _computerPlayer.DogmaManager.RegisterOnComputerDogmaUnlock(DogmaUnlockedRules);
            _computerPlayer.Cult.OnTechnologyUnlocked += TechnologyUnlockedRules;
            _computerPlayer.Cult.OnBuildingUpgraded += BuildingUpgradedRules;
            _computerPlayer.Cult.OnBuildingLost += BuildingLostRules;
            _computerPlayer.Cult.OnBuildingCaptured += BuildingCapturedRules;
        }

        private void BuildingCapturedRules(OnMapObject building)
        {
            InvokeRule(EAIRule.AiCapturedBuilding);
        }

        private void BuildingLostRules(OnMapObject building)
        {
            InvokeRule(EAIRule.AiLostBuilding);
        }

        private void BuildingUpgradedRules(OnMapObject building)
        {
            InvokeRule(EAIRule.AiUpgradedBuilding);
        }

        private void TechnologyUnlockedRules(ActionBase.PossibleActions action)
        {
            InvokeRule(EAIRule.AiUnlockedSkill);
        }

        private void DogmaUnlockedRules(Dogma.PossibleDogmas dogma)
        {
            InvokeRule(EAIRule.AiUnlockedDogma);
        }


        /// <summary>
        /// Promotions are reported for every cult, so only this AI's own combat units count.
        /// </summary>
        private void PersonPromotedRules(PersonObject promotedUnit)
        {
            if (promotedUnit.Cult == _computerPlayer.Cult && promotedUnit.IsCombatUnit)
            {
                InvokeRule(EAIRule.AiPromotedFightingUnit);
            }
        }


        /// <summary>
        /// A prophet death reports only a prophet rule, the AI or player variant chosen by cult. A
        /// non-prophet AI unit reports the unit rule, plus the resourcer rule if it was on a
        /// resource order. Any other unit counts as a player unit.
        /// </summary>
        private void PersonDeathRules(PersonObject deadUnit)
        {
            if (deadUnit.IsProphet)
            {
                if (deadUnit.Cult == _computerPlayer.Cult)
                {
                    InvokeRule(EAIRule.AiProphetHasBeenKilled);
                }
                else
                {
                    InvokeRule(EAIRule.PlayerProphetHasBeenKilled);
                }
            }
            else if (deadUnit.Cult == _computerPlayer.Cult)
            {
                InvokeRule(EAIRule.AiUnitHasBeenKilled);

                if (IsResourcer(deadUnit))
                {
                    InvokeRule(EAIRule.AiResourcerHasBeenKilled);
                }
            }
            else
            {
                InvokeRule(EAIRule.PlayerUnitHasBeenKilled);
            }
        }

        /// <summary>
        /// True for Conquer, Earn, Pray and Convert; any other order returns false.
        /// </summary>
        private static bool IsResourcer(PersonObject unit)
        {
            switch (unit.AIOrder)
            {
                case OrderType.Conquer:
                case OrderType.Earn:
                case OrderType.Pray:
                case OrderType.Convert:
                    return true;
                default:
                    return false;
            }
        }

        private void InvokeRule(EAIRule rule)
        {
            AiParametersRulesTranslator.UpdateScenarioProgression(_scenarioProgression, rule);
        }
    }
}
