/*
 * A single detail panel that shows the title, category, description, stats, cost, label and
 * shortcut of whatever IViewableData the pointer is over. Start registers it on the UI controller
 * and hides it; DetailTrigger calls Show on enter and Hide on exit. While active, Update re-reads
 * the data every 0.1 s of CGC.time and refreshes every subview, restyling only when the
 * description state changes. It hides the panel once the data stops being valid. Each subview
 * hides itself when its data is missing.
 */
using UnityEngine;
using UnityEngine.UI;




namespace Cult
{
	public class DetailPanel : MonoBehaviour
	{
		/// <summary>
		/// Seconds of CGC.time between content refreshes, so live values update about ten times per
		/// second.
		/// </summary>
		private const float CONTENT_UPDATE_INTERVAL = 0.1f;

		private bool _isEnabled = true;

		[SerializeField]
		private Image _background;

		[SerializeField]
		private Image _foreground;

		[SerializeField]
		private FactionSymbolView _factionSymbolView;

		[SerializeField]
		private Text _title;

		[SerializeField]
		private CategoryView _categoryView;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private MainStatisticsView _mainStatisticsView;

		[SerializeField]
		private StatisticsView _statisticsView;

		[SerializeField]
		private CostView _costView;

		[SerializeField]
		private LabelView _labelView;

		[SerializeField]
		private ShortcutView _shortcutView;

		private ColorCoding.UI _uiColors;

		private ColorCoding.UI.ButtonColors.CultButtons _cultButtonColors;

		private bool _skillTutorialInProgress;

		private IViewableData _currentData;

		private float _lastUpdateTimeStamp;

		private EDescriptionState _lastDescriptionState;

		private ColorCoding.UI UiColors
		{
			get
			{
				if (_uiColors == null)
				{
					_uiColors = CGC.i.colorCoding.ui;
				}
				return _uiColors;
			}
		}

		private ColorCoding.UI.ButtonColors.CultButtons CultButtonColors
		{
			get
			{
				if (_cultButtonColors == null)
				{
					_cultButtonColors = UiColors.buttonColors.cultButtons;
				}
				return _cultButtonColors;
			}
		}

		private bool IsCurrentDataValid => IsDataValid(_currentData);

		private void Start()
		{
			CGC.i.uiController.detailPanel = this;
			Hide();
		}

		internal void Show(IViewableData viewableData)
		{
			// Nothing is shown while SwapMode has switched the panel off, during a skill tutorial,
			// or for invalid data.
			if (_isEnabled && !_skillTutorialInProgress && IsDataValid(viewableData))
			{
				base.gameObject.SetActive(true);
				_currentData = viewableData;
				SetVisibilityAndContents();
				EDescriptionState descriptionState = _currentData.DescriptionState;
				SetStates(descriptionState);
			}
		}

		private bool IsDataValid(IViewableData viewableData)
		{
			// Equals(null) also catches a Unity object that has been destroyed while the C#
			// reference is still held.
			return viewableData != null && !viewableData.Equals(null) && viewableData.IsValid;
		}

		private void SetVisibilityAndContents()
		{
			_title.text = _currentData.Title;
			_factionSymbolView.SetVisibilityAndFillContent(_currentData.FactionSymbol);
			_categoryView.SetVisibilityAndFillContent(_currentData.Category);
			_description.text = _currentData.Description;
			_mainStatisticsView.SetVisibilityAndFillContent(_currentData.MainStatisticsData);
			_statisticsView.SetVisibilityAndFillContent(_currentData.StatisticsData);
			_costView.SetVisibilityAndFillContent(_currentData.CostData);
			_labelView.SetVisibilityAndFillContent(_currentData.LabelData);
			_shortcutView.SetVisibilityAndFillContent(_currentData.Shortcut);
		}

		private void SetStates(EDescriptionState state)
		{
			// Remembered so Update can restyle only when the state actually changes.
			_lastDescriptionState = state;
			_costView.SetState(state);
			// Any state other than Available counts as blocked, including each
			// insufficient-resource state.
			bool isBlocked = state != EDescriptionState.Available;
			_background.color = (isBlocked ? UiColors.detailPanelBgDisabled : UiColors.detailPanelBgDefault);
			_foreground.color = (isBlocked ? CultButtonColors.disabledMouseover : CultButtonColors.availableIdle);
			_labelView.SetBlocked(isBlocked);
			_factionSymbolView.SetBlocked(isBlocked);
			_shortcutView.SetBlocked(isBlocked);
		}

		private void Update()
		{
			if (CGC.time - _lastUpdateTimeStamp > CONTENT_UPDATE_INTERVAL)
			{
				// Update only runs while the panel's GameObject is active, so a hidden panel stops
				// polling.
				_lastUpdateTimeStamp = CGC.time;
				if (IsCurrentDataValid)
				{
					SetVisibilityAndContents();
					EDescriptionState descriptionState = _currentData.DescriptionState;
					if (descriptionState != _lastDescriptionState)
					{
						SetStates(descriptionState);
					}
				}
				else
				{
					Hide();
				}
			}
		}

		internal void Hide()
		{
			base.gameObject.SetActive(false);
		}

		internal void SwapMode()
		{
			_isEnabled = !_isEnabled;
			if (!_isEnabled)
			{
				Hide();
			}
		}

		public void PlayerInteract(IViewableData viewableData)
		{
			// Reacts only when the interacted data is the one on display. The label blinks for any
			// state other than the enum's zero value, and the cost view blinks for each missing
			// resource.
			if (_currentData == viewableData)
			{
				EDescriptionState descriptionState = viewableData.DescriptionState;
				if (descriptionState != 0)
				{
					_labelView.BlinkBackgroundColor();
				}
				_costView.BlinkColors(descriptionState);
			}
		}

		public void SkillTutorialStarted()
		{
			_skillTutorialInProgress = true;
			Hide();
		}

		public void SkillTutorialEnd()
		{
			_skillTutorialInProgress = false;
		}
	}
}
