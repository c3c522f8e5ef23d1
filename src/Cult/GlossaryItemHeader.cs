/*
 * Collapsible category heading in the glossary that owns the list of its entries. Entries add
 * themselves through AddGlossaryItem. Open and Close swap the open and close buttons and show or
 * hide every entry. Sort orders the entries by name and places them directly after the header
 * among its siblings. The new-entry marker is on when any entry still needs notifying, and the
 * label follows language changes.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class GlossaryItemHeader : MonoBehaviour
	{
		/// <summary>
		/// Set by Initialize and stays None until then.
		/// </summary>
		internal Category category = Category.None;

		[SerializeField]
		private Button _openButton = default;
		[SerializeField]
		private Button _closeButton = default;
		[SerializeField]
		private Text _label = default;
		[SerializeField]
		private Image _newEntryNotifier = default;

		private string _headerName;

		private readonly List<GlossaryItem> _glossaryItems = new List<GlossaryItem>();

		internal bool ShouldBeNotified()
		{
			// Also switches the marker, so the caller gets the result and the visual update in one
			// call.
			bool shouldBeNotified = _glossaryItems.Any(item => item.ShouldNotify);

			_newEntryNotifier.gameObject.SetActive(shouldBeNotified);

			return shouldBeNotified;
		}

		internal void Initialize(Category newCategory, string name)
		{
			category = newCategory;
			_headerName = name;

			UpdateText();
		}

		private void UpdateText()
		{
			_label.text = GameFlowController.i.translationTool.GetText(_headerName);
		}

		private void Awake()
		{
			UpdateText();

			GameFlowController.i.userSettings.OnSettingsChanged += UpdateTranslations;
		}

		private void OnDestroy()
		{
			GameFlowController.i.userSettings.OnSettingsChanged -= UpdateTranslations;
		}

		private void UpdateTranslations(ESetting changedSetting)
		{
			if (changedSetting == ESetting.Any || changedSetting == ESetting.Language)
			{
				_label.text = GameFlowController.i.translationTool.GetText(_headerName);
			}
		}

		public void Open()
		{
			ToggleButton(true);

			foreach (GlossaryItem item in _glossaryItems)
			{
				item.gameObject.SetActive(true);
			}
		}

		internal void SelectFirstItem()
		{
			GlossaryItem firstItem = _glossaryItems[0];
			if (firstItem != null)
				firstItem.Click();
		}

		public void Close()
		{
			ToggleButton(false);

			foreach (GlossaryItem item in _glossaryItems)
			{
				item.gameObject.SetActive(false);
			}
		}

		internal void AddGlossaryItem(GlossaryItem item)
		{
			_glossaryItems.Add(item);
		}

		private void ToggleButton(bool open)
		{
			_closeButton.gameObject.SetActive(open);
			_openButton.gameObject.SetActive(!open);
		}

		internal void Sort()
		{
			// Orders entries by Name using culture-sensitive string comparison.
			_glossaryItems.Sort((x, y) => string.Compare(x.Name, y.Name));

			// Entries are placed right below the header: with the header at sibling index 3, the
			// entries go to 4, 5, 6 and so on.
			int columnIndex = transform.GetSiblingIndex();

			for (int i = 0; i < _glossaryItems.Count; i++)
			{
				GlossaryItem item = _glossaryItems[i];
				item.transform.SetSiblingIndex(columnIndex + i + 1);
			}
		}

		internal bool HasAnyItems()
		{
			return _glossaryItems.Count > 0;
		}

		internal bool HasAnyUnlockedItems()
		{
			return _glossaryItems.Any(item => item.IsUnlocked);
		}

		internal void ShowNotification()
		{
			_newEntryNotifier.gameObject.SetActive(true);
		}

		internal void HideNotification()
		{
			_newEntryNotifier.gameObject.SetActive(false);
		}

		public void SelectFirstUnlockedItem()
		{
			// Locked entries are skipped because Click does nothing for them.
			GlossaryItem firstUnlockedItem = _glossaryItems.FirstOrDefault(item => item.IsUnlocked);
			if (firstUnlockedItem != null)
			{
				firstUnlockedItem.Click();
			}
		}

		public enum Category
		{
			None,
			Creeds,
			Dogma,
			Characters,
			Factions,
			Skills,
			Structures,
			Units
		}
	}
}
