/*
 * A UI button that switches between an available look and a blocked look, takes its colors from a
 * ColorCoding asset, and fades a few graphics in on hover or selection. Changing IsAvailable and
 * calling OnDeselect both re-run SetVisualState, which shows either the blocked children or the
 * available children and tints them. The button is selected by a left click while available, or by
 * SelectMe; OnSelect from navigation does nothing. Selecting shows buttonToToggle, and deselecting
 * hides it again once the left mouse button is up and nothing is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

namespace Cult
{
	public class ColorcodedButton : Button
	{
		public Text label;
		public Text blockedLabel;
		public Text missionNumber;
		public Image missionArt;
		public Image foreground;
		public Image blockedDummy;

		public ColorCoding colorCoding;

		internal Button buttonToToggle;

		internal bool IsAvailable
		{
			get { return _isAvailable; }

			set
			{
				// Visuals refresh only when the value really changes, so setting the same value
				// again does nothing. The refresh also fades out the hover graphics.
				bool old = _isAvailable;
				_isAvailable = value;
				if (old != value)
				{
					SetVisualState();
					ToggleSelectionGraphics(false);
				}
			}
		}

		private bool _isAvailable;
		Graphic[] _selectionGraphics;
		ColorCoding.UI.ButtonColors _buttonColors;

		bool _isSelected;

		#region Initialization
		void Awake()
		{
			// Awake runs before OnEnable, so the colors and the graphics array are ready when
			// OnEnable first uses them.
			_buttonColors = colorCoding.ui.buttonColors;

			// Only these three graphics fade. missionNumber is tinted but keeps its own alpha, and
			// missionArt is only shown or hidden.
			_selectionGraphics = new Graphic[]
				{
					label,
					blockedLabel,
					foreground
				};
		}

		protected void OnEnable()
		{
			base.OnEnable();
			SetVisualState();

			// With instant set to true, the graphics start hidden with no visible fade.
			ToggleSelectionGraphics(false, true);
		}
		#endregion

		#region Clicking Logic
		public override void OnSelect(BaseEventData eventData)
		{
			//Don't allow transition to this elements from anther radial buttons to prevent multiselection via pressure
		}

		void CustomOnSelect(BaseEventData eventData)
		{
			if (IsAvailable)
			{
				SetSelected(eventData);
			}
		}

		void SetSelected(BaseEventData eventData = null)
		{
			_isSelected = true;

			SetGraphicObjectsColors(_buttonColors.selected);
			ToggleSelectionGraphics(true);
			ToggleButton(true);

			// The base selection is applied here instead of in the overridden OnSelect, so it only
			// happens through a click or SelectMe.
			base.OnSelect(eventData);
		}

		internal void SelectMe()
		{
			// Select() goes through the empty OnSelect override, so SetSelected applies the
			// selected state. SetSelected does not check IsAvailable.
			Select();
			SetSelected();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			_isSelected = false;

			SetVisualState();
			ToggleSelectionGraphics(false);
			ToggleButton(false);

			base.OnDeselect(eventData);
		}

		/// <summary>
		/// Right clicks, middle clicks and clicks on an unavailable button are ignored completely,
		/// and the base click is not invoked.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData)
		{
			if (IsAvailable && eventData.button == PointerEventData.InputButton.Left)
			{
				CustomOnSelect(eventData);
				base.OnPointerClick(eventData);
			}
		}

		public override void OnPointerEnter(PointerEventData eventData)
		{
			ToggleSelectionGraphics(true);
			base.OnPointerEnter(eventData);
		}

		public override void OnPointerExit(PointerEventData eventData)
		{
			// A selected button keeps its highlight after the pointer leaves.
			if (!_isSelected)
			{
				ToggleSelectionGraphics(false);
			}
			base.OnPointerExit(eventData);
		}

		void ToggleButton(bool enable)
		{
			if (buttonToToggle != null)
			{
				if (enable)
				{
					buttonToToggle.gameObject.SetActive(true);
				}
				else
				{
					StartCoroutine(DisableButtonAfterMouseClick());
				}
			}
		}

		/// <summary>
		/// Waits while the left mouse button is held, so the companion button stays active until
		/// the click ends. It is then hidden only if nothing is selected; if the click selected any
		/// object, the button stays visible.
		/// </summary>
		IEnumerator DisableButtonAfterMouseClick()
		{
			while (Input.GetMouseButton(0))
			{
				yield return null;
			}

			GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
			if (selectedObject == null)
			{
				buttonToToggle.gameObject.SetActive(false);
			}
		}
		#endregion

		#region Visuals
		void ToggleSelectionGraphics(bool enable, bool instant = false)
		{
			for (int i = 0; i < _selectionGraphics.Length; i++)
			{
				ToggleGraphic(_selectionGraphics[i], enable, instant);
			}
		}

		void ToggleGraphic(Graphic graphic, bool enable, bool instant = false)
		{
			Color c = graphic.color;
			// The target keeps the graphic's current RGB and sets only its alpha, to 1 or 0.
			c.a = enable ? 1 : 0;
			ColorTween(graphic, c, instant);
		}

		void SetVisualState()
		{
			blockedDummy.gameObject.SetActive(!IsAvailable);
			blockedLabel.gameObject.SetActive(!IsAvailable);
			missionArt.gameObject.SetActive(IsAvailable);
			label.gameObject.SetActive(IsAvailable);

			Color c = IsAvailable ? _buttonColors.available : _buttonColors.blocked;
			SetGraphicObjectsColors(c);
		}

		void SetGraphicObjectsColors(Color newColor)
		{
			label.color = newColor;

			blockedLabel.color = newColor;

			missionNumber.color = new Color(newColor.r, newColor.g, newColor.b, missionNumber.color.a);
			foreground.color = newColor;
		}

		void ColorTween(Graphic graphicObject, Color targetColor, bool instant)
		{
			// The fade time comes from the Selectable's ColorBlock, and instant fades use 0
			// seconds.
			graphicObject.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
		#endregion
	}

}
