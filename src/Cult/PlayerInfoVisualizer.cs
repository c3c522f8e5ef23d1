/*
 * Debug panel for one computer player. Once Initialize has been called, every frame it shows the
 * player's money, faith, population, current AI scenario and each scenario and economy score.
 * ShowNext and ShowPrevious move the camera through a collection, one item per call: units of the
 * type picked in the person-type dropdown, the AI squads, or the map's defence points. The
 * increment and decrement buttons change a score by the integer typed into _scoreChangeValueText.
 * The refresh methods rebuild label lists of unlocked technologies and dogmas from a prototype
 * object. OnEnable caches the map properties and person manager that the camera methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult.AI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class PlayerInfoVisualizer : MonoBehaviour
    {
        [SerializeField] private Text _moneyText;
        [SerializeField] private Text _faithText;
        [SerializeField] private Text _populationText;
        [SerializeField] private Text _aiScenarioText;
        [SerializeField] private Dropdown _showNextDropdown;
        [SerializeField] private Dropdown _personTypeDropdown;

        [SerializeField] private Text _conquerText;
        [SerializeField] private Text _defensiveText;
        [SerializeField] private Text _harassText;
        [SerializeField] private Text _aggressiveText;

        [SerializeField] private Text _unitsText;
        [SerializeField] private Text _unitSkillsText;
        [SerializeField] private Text _resourcesText;
        [SerializeField] private Text _dogmasText;

        [SerializeField] private GameObject _labelPrototype;
        [SerializeField] private Text _scoreChangeValueText;

        private ComputerPlayer _computerPlayer;
        private Cult _cult;

        /// <summary>
        /// Chooses which collection ShowNext and ShowPrevious step through. It is set from the
        /// show-next dropdown.
        /// </summary>
        private EShowNext _showNextState;
        /// <summary>
        /// Stays false until Initialize runs, so Update does not read _computerPlayer before it is
        /// assigned.
        /// </summary>
        private bool _initialized;

        private EPersonType _currentPersonType;

        private PersonManager _personManager;
        private MapProperties _mapProperties;

        /// <summary>
        /// There is one cursor per collection, so each mode keeps its own position. All three are
        /// reset to 0 whenever the mode changes.
        /// </summary>
        private int _actualPersonIndex;
        private int _actualSquadIndex;
        private int _actualDefensePointIndex;

        /// <summary>
        /// Must run before the dropdowns work or any other public method is used. Every one of them
        /// reads _computerPlayer or _cult, which are only set here.
        /// </summary>
        public void Initialize(ComputerPlayer computerPlayer)
        {
            _computerPlayer = computerPlayer;
            _cult = _computerPlayer.Cult;

            InitializeShowNextDropdown();
            InitializePersonTypeDropdown();

            _initialized = true;
        }

        private void InitializeShowNextDropdown()
        {
            Type enumType = typeof(EShowNext);
            // Enum.GetNames and Enum.GetValues both list members in the order of their underlying
            // values. So option i in the dropdown matches element i of enumValues.
            string[] enumNames = Enum.GetNames(enumType);
            Array enumValues = Enum.GetValues(enumType);

            _showNextDropdown.AddOptions(enumNames.ToList());
            _showNextState = EShowNext.PersonType;
            // The value is assigned before the listener is attached, so this first selection does
            // not run OnShowNextChanged.
            _showNextDropdown.value = Array.IndexOf(enumValues, _showNextState);
            _showNextDropdown.onValueChanged.AddListener(this.OnShowNextChanged);
        }

        private void OnShowNextChanged(int value)
        {
            // Index 0 is EShowNext.PersonType, the first member. The person-type dropdown is only
            // visible in that mode.
            _personTypeDropdown.gameObject.SetActive(value == 0);

            // Turns the dropdown index back into an enum member by position. This only works while
            // the options stay in the GetValues order set at initialization.
            _showNextState = (EShowNext) Enum.GetValues(typeof(EShowNext)).GetValue(value);
            // Each cursor restarts at 0. Because ShowNext increments before it reads, the first
            // ShowNext shows item 1: with 3 squads it shows index 1, and with 1 squad it wraps
            // back to 0.
            _actualPersonIndex = 0;
            _actualSquadIndex = 0;
            _actualDefensePointIndex = 0;
        }

        private void InitializePersonTypeDropdown()
        {
            Type enumType = typeof(EPersonType);
            string[] enumNames = Enum.GetNames(enumType);
            Array enumValues = Enum.GetValues(enumType);

            _personTypeDropdown.AddOptions(enumNames.ToList());
            _currentPersonType = EPersonType.Preacher;
            _personTypeDropdown.value = Array.IndexOf(enumValues, _currentPersonType);
            _personTypeDropdown.onValueChanged.AddListener(this.OnPersonTypeChanged);
        }

        private void OnPersonTypeChanged(int value)
        {
            // Only the type changes, not _actualPersonIndex. The range checks in ShowNext and
            // ShowPrevious handle a cursor that is past the new type's list.
            _currentPersonType = (EPersonType) Enum.GetValues(typeof(EPersonType)).GetValue(value);
        }

        private void OnEnable()
        {
            // Read from the CGC.i singleton each time the component is enabled, independent of
            // Initialize.
            _mapProperties = CGC.i.mapProperties;
            _personManager = CGC.i.PersonManager;
        }

        private void Update()
        {
            if (_initialized)
            {
                // All labels are rebuilt from the live values on every frame, so the panel needs
                // no change notifications.
                _aiScenarioText.text = string.Format("Ai Scenario: {0}", _computerPlayer.AiScenario);
                _moneyText.text = string.Format("Crypto: {0}", _computerPlayer.Cult.cultObject.Money);
                _faithText.text = string.Format("Faith: {0}", _computerPlayer.Cult.cultObject.Faith);
                _populationText.text = string.Format("Population: {0}", _computerPlayer.Cult.Population);

                _conquerText.text = DrawScenarioScore(EComputerScenario.Conquer);
                _defensiveText.text = DrawScenarioScore(EComputerScenario.Defensive);
                _harassText.text = DrawScenarioScore(EComputerScenario.Harass);
                _aggressiveText.text = DrawScenarioScore(EComputerScenario.Aggressive);

                _unitsText.text = DrawEconomyScore(EEconomySpending.Units);
                _unitSkillsText.text = DrawEconomyScore(EEconomySpending.UnitSkills);
                _resourcesText.text = DrawEconomyScore(EEconomySpending.Resources);
                _dogmasText.text = DrawEconomyScore(EEconomySpending.Dogmas);
            }
        }

        /// <summary>
        /// Looks up the scenario's score and formats it with "F": fixed-point with the culture's
        /// default decimal count, for example "Conquer (12.50)".
        /// </summary>
        private string DrawScenarioScore(EComputerScenario scenario)
        {
            var progress = _computerPlayer.ScenarioScores[scenario];
            return string.Format("{0} ({1:F})", scenario.ToString(), progress);
        }

        /// <summary>
        /// Same format as DrawScenarioScore, but for the economy spending scores.
        /// </summary>
        private string DrawEconomyScore(EEconomySpending economy)
        {
            var progress = _computerPlayer.EconomyScores[economy];
            return string.Format("{0} ({1:F})", economy.ToString(), progress);
        }

        /// <summary>
        /// Advances the cursor of the current mode, wraps it to 0 past the end, and moves the
        /// camera to the selected item. The person and squad modes do nothing when their collection
        /// is empty.
        /// </summary>
        public void ShowNext()
        {
            switch (_showNextState)
            {
                case EShowNext.PersonType:
                {
                    // The count is checked before the list is fetched and indexed, so a type with
                    // no units leaves the camera where it is.
                    if (_cult.GetCountOfUnitsOfType(_currentPersonType) > 0)
                    {
                        List<PersonObject> unitsOfType = _cult.GetListOfUnitsOfType(_currentPersonType);
                        _actualPersonIndex++;
                        // This also catches a cursor that is out of range because the list shrank,
                        // or the type changed, since the last call.
                        if (_actualPersonIndex >= unitsOfType.Count)
                        {
                            _actualPersonIndex = 0;
                        }

                        _personManager.MoveCameraToPosition(unitsOfType[_actualPersonIndex].Position);
                    }

                    break;
                }

                case EShowNext.Squad:
                {
                    if (_computerPlayer.aiSquads.Count == 0)
                    {
                        break;
                    }

                    _actualSquadIndex++;
                    if (_actualSquadIndex >= _computerPlayer.aiSquads.Count)
                    {
                        _actualSquadIndex = 0;
                    }

                    // The camera is sent to the squad's mass center rather than to any single
                    // member.
                    _personManager.MoveCameraToPosition(_computerPlayer.aiSquads.GetSquadAt(_actualSquadIndex).Squad
                        .MassCenter);
                    break;
                }

                case EShowNext.DefensePoint:
                {
                    _actualDefensePointIndex++;
                    // Wraps the cursor back to 0: with 4 defence points the indices go 1, 2, 3, 0,
                    // 1.
                    if (_actualDefensePointIndex >= _mapProperties.defencePoints.Length)
                    {
                        _actualDefensePointIndex = 0;
                    }

                    _personManager.MoveCameraToPosition(_mapProperties.defencePoints[_actualDefensePointIndex]
                        .transform.position);
                    break;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Mirrors ShowNext backwards. The cursor decreases and wraps to the last index, so from 0
        /// with 3 units the camera goes to index 2.
        /// </summary>
        public void ShowPrevious()
        {
            switch (_showNextState)
            {
                case EShowNext.PersonType:
                {
                    if (_cult.GetCountOfUnitsOfType(_currentPersonType) > 0)
                    {
                        List<PersonObject> unitsOfType = _cult.GetListOfUnitsOfType(_currentPersonType);
                        _actualPersonIndex--;
                        // The upper-bound check also covers a list that shrank since the last
                        // call. Example: cursor 5 with 3 units gives 4, which is reset to 2.
                        if (_actualPersonIndex < 0 || _actualPersonIndex >= unitsOfType.Count)
                        {
                            _actualPersonIndex = unitsOfType.Count - 1;
                        }

                        _personManager.MoveCameraToPosition(unitsOfType[_actualPersonIndex].Position);
                    }

                    break;
                }

                case EShowNext.Squad:
                {
                    if (_computerPlayer.aiSquads.Count == 0)
                    {
                        break;
                    }

                    _actualSquadIndex--;
                    // Same wrap rule as the person branch, applied to the squad count.
                    if (_actualSquadIndex < 0 || _actualSquadIndex >= _computerPlayer.aiSquads.Count)
                    {
                        _actualSquadIndex = _computerPlayer.aiSquads.Count - 1;
                    }

                    _personManager.MoveCameraToPosition(
                        _computerPlayer.aiSquads.GetSquadAt(_actualSquadIndex).Squad.MassCenter);
                    break;
                }

                case EShowNext.DefensePoint:
                {
                    _actualDefensePointIndex--;
                    // Below zero, the cursor jumps to the last defence point in the array.
                    if (_actualDefensePointIndex < 0)
                    {
                        _actualDefensePointIndex = _mapProperties.defencePoints.Length - 1;
                    }

                    _personManager.MoveCameraToPosition(
                        _mapProperties.defencePoints[_actualDefensePointIndex].transform.position);
                    break;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Destroys every existing child of parent, then adds one label per unlocked technology,
        /// using the technology's ToString as its text.
        /// </summary>
        public void RefreshUnlockedTechnologies(Transform parent)
        {
            DTMonoHelper.DestroyAllChildren(parent);
            var allc = _computerPlayer.Cult.UnlockedTechnologies;
            foreach (var action in allc)
            {
                var label = Instantiate(_labelPrototype, parent);
                // Instantiate copies the prototype's active state, so each clone is activated
                // explicitly.
                label.SetActive(true);
                var labelText = label.GetComponentInChildren<Text>();
                labelText.text = action.ToString();
            }
        }

        /// <summary>
        /// Same rebuild as RefreshUnlockedTechnologies, but labels each unlocked dogma by its
        /// dogmaType.
        /// </summary>
        public void RefreshUnlockedDogmas(Transform parent)
        {
            DTMonoHelper.DestroyAllChildren(parent);
            var allc = _computerPlayer.DogmaManager.UnlockedDogmas;
            foreach (var action in allc)
            {
                var label = Instantiate(_labelPrototype, parent);
                label.SetActive(true);
                var labelText = label.GetComponentInChildren<Text>();
                labelText.text = action.dogmaType.ToString();
            }
        }

        /// <summary>
        /// Detaches the two listeners that the dropdown initializers added.
        /// </summary>
        private void OnDestroy()
        {
            _showNextDropdown.onValueChanged.RemoveListener(this.OnShowNextChanged);
            _personTypeDropdown.onValueChanged.RemoveListener(this.OnPersonTypeChanged);
        }

        /// <summary>
        /// The int argument is cast straight to EComputerScenario, so it must be one of that enum's
        /// values. int.Parse throws on empty or non-numeric text.
        /// </summary>
        public void IncrementScenarioScore(int scenario)
        {
            _computerPlayer.AddProgressScoreToScenario((EComputerScenario) scenario,
                System.Int32.Parse(_scoreChangeValueText.text));
        }

        public void DecrementScenarioScore(int scenario)
        {
            // Adds the parsed value with its sign flipped: with "5" in the text field, the
            // scenario loses 5.
            _computerPlayer.AddProgressScoreToScenario((EComputerScenario) scenario,
                -System.Int32.Parse(_scoreChangeValueText.text));
        }

        /// <summary>
        /// Like IncrementScenarioScore, but the argument is cast to EEconomySpending and added to
        /// economy scores.
        /// </summary>
        public void IncrementEconomyScore(int economy)
        {
            _computerPlayer.AddEconomyScore((EEconomySpending) economy, System.Int32.Parse(_scoreChangeValueText.text));
        }

        /// <summary>
        /// Subtracts the typed value from the chosen economy score by adding its negation.
        /// </summary>
        public void DecrementEconomyScore(int economy)
        {
            _computerPlayer.AddEconomyScore((EEconomySpending) economy,
                -System.Int32.Parse(_scoreChangeValueText.text));
        }

        /// <summary>
        /// Member order matters: the dropdown indices map to these members by position, and
        /// OnShowNextChanged treats index 0 as PersonType.
        /// </summary>
        private enum EShowNext
        {
            PersonType,
            Squad,
            DefensePoint
        }
    }
}
