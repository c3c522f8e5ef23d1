/*
 * A single glossary entry that tracks its locked, unlocked and notified state and reports hover
 * and click to the glossary window controller. Initialize registers the entry under the header for
 * its Category and fills its name and descriptions, and language changes refill them through the
 * settings event. Unlock switches the label from the locked text to the name. Clicking an unlocked
 * entry makes it the controller's selection, marks it notified and has the controller recheck that
 * category's header notification.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
	public class GlossaryItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private string _lockedStateKey = default;

		[SerializeField]
		private Text _labelText = default;

		[SerializeField]
		private Image _newEntryNotifier = default;

		[SerializeField]
		private ColorCoding _colorCoding = default;

		/// <summary>
		/// Must be set before Initialize, which looks up the header by this value.
		/// </summary>
		internal GlossaryItemHeader.Category Category { get; set; }
		[CanBeNull]
		public BaseDescriptor glossaryDescriptor = default;

		internal string Name { get; private set; }
		internal string FirstDescription { get; private set; }
		internal string SecondDescription { get; private set; }
		internal Sprite Image => glossaryDescriptor.icon;


		private bool _notified;

		private GlossaryWindowController _glossaryWindowController = default;
		private TranslationTool _translationTool = default;
		private TranslationTool TranslationTool
		{
			get
			{
				if (_translationTool == null)
				{
					_translationTool = GameFlowController.i.translationTool;
				}
				return _translationTool;
			}
		}

		/// <summary>
		/// True for an unlocked entry the player has not opened yet; it drives the new-entry marker
		/// here and on the header.
		/// </summary>
		public bool ShouldNotify => IsUnlocked && !_notified;

		public bool IsUnlocked { get; private set; }

		private void Awake()
		{
			// Fills the texts at once and then follows language changes; OnDestroy removes the
			// subscription.
			UpdateTranslations(ESetting.Language);

			GameFlowController.i.userSettings.OnSettingsChanged += UpdateTranslations;
		}

		private void UpdateTranslations(ESetting changedSetting)
		{
			if (changedSetting == ESetting.Any || changedSetting == ESetting.Language)
			{
				// When the controller asks for a swap, only the mechanic description is stored, as
				// the first description, and SecondDescription keeps whatever value it had before.
				bool shouldSwapDescriptions = GlossaryWindowController.CheckIfShouldSwapDescriptions(glossaryDescriptor);

				if (shouldSwapDescriptions)
				{
					FillDescription(
						glossaryDescriptor.DisplayedName,
						glossaryDescriptor.GetMechanicDescription
					);
				}
				else
				{
					FillDescriptions(
						glossaryDescriptor.DisplayedName,
						glossaryDescriptor.GetDescription,
						glossaryDescriptor.GetMechanicDescription
					);
				}



				string lockedText = TranslationTool.GetText(_lockedStateKey);
				// A locked entry shows the locked text instead of its name, which is why Unlock
				// reruns this method.
				_labelText.text = IsUnlocked ? Name : lockedText;
			}
		}

		internal void Initialize(string lockedStateText)
		{
			// The pointer handlers and Click use this controller, so Initialize must run before
			// they fire.
			_glossaryWindowController = CGC.i.glossaryWindowController;
			_lockedStateKey = lockedStateText;

			GlossaryItemHeader glossaryHeader = _glossaryWindowController.GetGlossaryHeaderOfType(Category);
			glossaryHeader.AddGlossaryItem(this);

			UpdateTranslations(ESetting.Language);
		}

		internal void FillDescriptions(string name, string firstDescription, string secondDescription)
		{
			FillDescription(name, firstDescription);

			SecondDescription = secondDescription;
		}

		internal void FillDescription(string name, string firstDescription)
		{
			Name = name;
			FirstDescription = firstDescription;
		}

		private void OnEnable()
		{
			Deselect();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Select();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Leaving keeps the highlight on the clicked entry, but the description always goes
			// back to the default.
			if (_glossaryWindowController.currentlySelectedItem != this)
			{
				Deselect();
			}

			_glossaryWindowController.ShowDefaultDescription();
		}

		public void Click()
		{
			if (IsUnlocked)
			{
				// Only one entry stays selected, so the previous one is un-highlighted first.
				if (_glossaryWindowController.currentlySelectedItem != null)
				{
					_glossaryWindowController.currentlySelectedItem.Deselect();
				}

				_glossaryWindowController.currentlySelectedItem = this;
				Notified();
				_glossaryWindowController.CheckHeadersNotification(Category);
				Select();
			}
		}

		private void Select()
		{
			ColorCoding.UI.ButtonColors.CultButtons buttonTextColors = _colorCoding.ui.buttonColors.cultButtons;

			if (IsUnlocked)
			{
				ChangeLabelColor(buttonTextColors.availableMouseover);
				_glossaryWindowController.ShowDescription(this);
			}
			else
			{
				ChangeLabelColor(buttonTextColors.disabledMouseover);
			}
		}

		internal void Notified()
		{
			if (IsUnlocked)
			{
				_notified = true;
				_newEntryNotifier.gameObject.SetActive(false);

				// Also marks the saved progress entry, if one was linked through
				// InitializeGlossaryEntry.
				if (_glossaryEntry != null)
				{
					_glossaryEntry.Notified();
				}
			}
		}

		private void Deselect()
		{
			ColorCoding.UI.ButtonColors.CultButtons buttonTextColors = _colorCoding.ui.buttonColors.cultButtons;

			ChangeLabelColor(IsUnlocked ? buttonTextColors.availableIdle : buttonTextColors.disabledIdle);
		}

		private void ChangeLabelColor(Color color)
		{
			_labelText.color = color;
		}

		private void OnDestroy()
		{
			GameFlowController.i.userSettings.OnSettingsChanged -= UpdateTranslations;
		}

		public void Unlock()
		{
			if (!IsUnlocked)
			{
				IsUnlocked = true;

				UpdateTranslations(ESetting.Language);

				Deselect();
			}
		}

		public bool TryToShowNotification()
		{
			// Also hides a marker that is still showing once the entry no longer needs notifying;
			// the return value tells the caller whether the marker is on.
			if (ShouldNotify)
			{
				_newEntryNotifier.gameObject.SetActive(true);
			}
			else if (_newEntryNotifier.isActiveAndEnabled)
			{
				_newEntryNotifier.gameObject.SetActive(false);
			}

			return ShouldNotify;
		}

		[CanBeNull]
		private UserProgress.GlossaryEntry _glossaryEntry;

		internal void InitializeGlossaryEntry(UserProgress.GlossaryEntry GlossaryEntry)
		{
			_glossaryEntry = GlossaryEntry;
		}
	}
}
