/*
 * UI tile for one squad. It shows the face of the squad's Dominant and a shortcut number, selects
 * the squad on a single click and calls PersonManager on a double click. While dragged, it
 * registers itself as the UI controller's held squad.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
	public class SquadInfo : MonoBehaviour
	{
		#region Variables
		public Image squadPhoto;

		public Text personsCounter;

		public Text shortcutText;

		public Squad squad;

		public Image image;

		public Text shortDescription;

		public Transform attachedPeopleParent;

		public Transform peopleFacesParent;
		
		public bool shouldHighlight;
		
		private Vector3 startingPosition;
		
		private float _lastClick;
		#endregion

		private void Awake()
		{
			image = GetComponent<Image>();
		}

		/// <summary>
		/// Links the tile and the squad both ways. The label is the zero-based index plus one, so
		/// index 0 shows 1. Without a Dominant, the previous sprite stays.
		/// </summary>
		public void SetSquadInfo(Squad squad)
		{
			if (squad.Dominant != null)
			{
				this.squadPhoto.sprite = squad.Dominant.face;
			}
			this.squad = squad;
			squad.squadInfo = this;
			this.shortcutText.text = string.Empty + (squad.index + 1);
		}

		public void Clicked()
		{
			// _lastClick is updated after either branch, so a third quick click counts as another
			// double click. It starts at 0, so a first click within the interval of time 0 also
			// counts as a double.
			if (CGC.time - this._lastClick < GameFlowController.i.GameMechanicsParameters.timePeriods.maxDoubleClickInterval)
			{
				this.DoubleClick();
			}
			else
			{
				this.SingleClick();
			}
			this._lastClick = CGC.time;
		}

		private void DoubleClick()
		{
			// Acts only when some member of the squad is selected, and passes the squad's First
			// member.
			if (this.squad.IsAnySelected)
			{
				CGC.i.PersonManager.GotoPersonPositionButDontChoose(this.squad.First.gameObject);
			}
		}

		private void SingleClick()
		{
			CGC.i.SquadManager.ChooseSpecificSquad(this.squad);
		}

		public void Highlight()
		{
			this.image.color = GameFlowController.i.GameMechanicsParameters.colors.selectCol;
		}

		/// <summary>
		/// The start position is remembered so OnEndDrag can snap the tile back, and squadHeld
		/// tells the UI controller which squad is being dragged.
		/// </summary>
		public void OnBeginDrag(BaseEventData bed)
		{
			this.startingPosition = base.transform.position;
			CGC.i.uiController.squadHeld = this;
		}

		public void OnDrag(BaseEventData bed)
		{
			base.transform.position = Input.mousePosition;
		}

		public void OnEndDrag(BaseEventData bed)
		{
			base.transform.position = this.startingPosition;
			CGC.i.uiController.squadHeld = null;
		}
	}
}
