/*
 * Fills the load window with one item per user save slot and shows details of the selected one. On
 * enable, the items are rebuilt only when the list is empty or the slot count has changed, and
 * then the first item is selected. Selecting an item shows its name, date and screenshot. A
 * screenshot that is not ready is shown as the blank texture until the item raises
 * OnScreenFetched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult {
	/// <summary>
	/// controls content of load window
	/// uses LoadItem
	/// </summary>
	public class LoadGameWindowController : MonoBehaviour {

		[SerializeField] Transform		_content;
		[SerializeField] Text			_descriptionName;
		[SerializeField] Text			_descriptionDate;
		[SerializeField] Button			_loadGameButton;
		[SerializeField] RawImage	_screenShotImage;

		SaveGameManager _saveGameManager;
		List<LoadItem> _loadItemsList = new List<LoadItem>();
		LoadItem _loadingScreenItem;

		/// <summary>
		/// Setting deselects the previous item and then selects and describes the new one; the load
		/// button is interactable only while an item is selected.
		/// </summary>
		internal LoadItem SelectedLoadItem {
			get {
				return _selectedLoadItem;
			}
			set {
				if (_selectedLoadItem != null) {
					_selectedLoadItem.Deselect();
				}
				_selectedLoadItem = value;
				bool isSelected = _selectedLoadItem != null;
				if (isSelected) {
					_selectedLoadItem.Select();
					ShowDefaultDescription();
				}
				_loadGameButton.interactable =isSelected ;
			}
		}
		LoadItem _selectedLoadItem;
		Texture _blankTexture;
		bool _listCreated;

		void Awake() {
			CGC.i.loadWindowController = this;
			_saveGameManager = SaveGameManager.Instance;
			// Whatever texture the RawImage holds at Awake becomes the placeholder for missing
			// screenshots.
			_blankTexture = _screenShotImage.texture;
		}

		void OnEnable() {
			var saveSlotsCount = _saveGameManager.UserSaveSlots.Count;
			if(_loadItemsList.IsNullOrEmpty() || _loadItemsList.Count != saveSlotsCount) {
				DestroyOldLoadItems();
				if (saveSlotsCount > 0) {
					CreateLoadItems();
				}
			}
			SelectedLoadItem = _loadItemsList.Count > 0 ? _loadItemsList[0] : null;
		}

		void DestroyOldLoadItems() {
			foreach (var loadItem in _loadItemsList) {
				Destroy(loadItem.gameObject);
			}
			_loadItemsList.Clear();
		}

		void CreateLoadItems() {
			// On rebuilds after the first, the save manager reloads its slot list before the items
			// are read.
			if (_listCreated) {
				_saveGameManager.ReloadSlotsList();
			}
			var savesList = _saveGameManager.UserSaveSlots;
			var savesListCount = savesList.Count;
			// Iterates backwards, so the last slot becomes item 0, the one selected on enable.
			for (int i = savesListCount -1; i >= 0; i--) {
				var slot = savesList[i];
				var loadItem = Instantiate(GameFlowController.i.PrefabsManager.UI.loadItem, _content);
				loadItem.Initialize(slot);
				_loadItemsList.Add(loadItem);
			}
			_listCreated = true;
		}

		internal void ShowDefaultDescription() {
			ShowDescription(SelectedLoadItem);
		}

		internal void ShowDescription(LoadItem loadItem) {
			_descriptionName.text = loadItem.saveName;
			_descriptionDate.text = loadItem.saveDate;
			LoadImage(loadItem);
		}

		/// <summary>
		/// Only one item is watched at a time, so any earlier subscription is removed before a new
		/// one is added.
		/// </summary>
		void LoadImage(LoadItem loadItem) {
			if (_loadingScreenItem != null) {
				UnregisterLoadingScreenItem();
			}

			var texture = loadItem.Screenshot;
			if (texture == null) {
				texture = _blankTexture;
				_loadingScreenItem = loadItem;
				loadItem.OnScreenFetched += OnScreenFetched;
			}
			SetScreenshot(texture);
		}
		void SetScreenshot(Texture screenshotTexture) {
			_screenShotImage.texture = screenshotTexture;
		}
		void UnregisterLoadingScreenItem() {
			_loadingScreenItem.OnScreenFetched -= OnScreenFetched;
			_loadingScreenItem = null;
		}
		/// <summary>
		/// Handles one notification and then unsubscribes; if the texture is still null, the blank
		/// image stays.
		/// </summary>
		void OnScreenFetched() {
			var texture =_loadingScreenItem.Screenshot;
			if (texture != null) {
				SetScreenshot(texture);
			}
			UnregisterLoadingScreenItem();
		}
		public void LoadGame() {
			_saveGameManager.SetChosenSaveSlot(_selectedLoadItem.saveGameSlot);
			_saveGameManager.Load();
		}
	}
}
