/*
 * Shows one mission in level selection with its number, translated name and art. Its availability
 * depends on whether the mission is unlocked or has a save from its beginning, and every click
 * passes the item to LevelSelectionController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult {
	[RequireComponent(typeof(ColorcodedButton))]
	public class LevelItem : MonoBehaviour {
		[SerializeField] private Text _label;
		[SerializeField] private Text _accessDeniedLabel;
		[SerializeField] private Text _missionNumber;
		[SerializeField] private Image _image;
		[SerializeField] private ColorcodedButton _button;
		
		LevelSelectionController LevelSelectionController => CGC.i.levelSelectionController;
		internal MapSettings MissionObject { get; private set; }
		
		/// <summary>
		/// False while no mission is assigned. Otherwise true if the mission is flagged unlocked or
		/// a save from the mission's beginning exists.
		/// </summary>
		internal bool IsUnlocked => (MissionObject != null) && (MissionObject.isUnlocked || SaveGameManager.Instance.LastBeginningSaveOfMission(MissionObject.sceneName) != null);

		/// <summary>
		/// The debug override from Initialize is not applied here, so re-enabling the item falls
		/// back to IsUnlocked alone.
		/// </summary>
		private void OnEnable()
		{
			_button.IsAvailable = IsUnlocked;
		}

		/// <summary>
		/// This replaces any serialized button with the ColorcodedButton on this object.
		/// </summary>
		void Awake()
		{
			_button = GetComponent<ColorcodedButton>();
		}

		internal void Initialize(MapSettings newMissionObject, bool isDebug)
		{
			MissionObject = newMissionObject;
			_button.buttonToToggle = LevelSelectionController.startMissionButton;
			_button.IsAvailable = IsUnlocked || isDebug;

			AssignMissionNumber();
			AssignMissionName();
			SetMissionArt();
		}

		internal void Select()
		{
			_button.SelectMe();
			DoubleClick();
		}

		private void AssignMissionNumber()
		{
			_missionNumber.text = MissionObject.missionNumber.ToString();
		}

		private void AssignMissionName()
		{
			string missionName = string.Empty;
			// An empty fluff name falls back to the raw scene name. Either way the label is
			// upper-cased.
			if (MissionObject.misionFluffName != string.Empty)
			{
				missionName = GameFlowController.i.translationTool.GetText(MissionObject.misionFluffName);
			}
			else
			{
				missionName = MissionObject.sceneName;
			}
            _label.text = missionName.ToUpper();
        }

        private void SetMissionArt()
        {
	        if(MissionObject.levelSelectionArt != null)
	        {
		        _image.sprite = MissionObject.levelSelectionArt;
	        }
        }

		public void DoubleClick()
		{
			// A detected double click is only logged. Every click, single or double, makes this
			// the current mission.
			if ( LevelSelectionController.CheckIfDoubleClick(this) )
			{
				Debug.Log("double click");
			}

			LevelSelectionController.ChangeCurrentMission(this);
		}
	}
}
