/*
 * Tints a Button's child labels and listed graphics to match the pointer state. On Awake it can
 * overwrite the Button's ColorBlock with the menu colors from the color coding. Pointer enter,
 * exit and down then crossfade the labels to a font color and the _images list to the matching
 * ColorBlock color. LockState pins one state instantly and ignores pointer events until
 * UnlockState returns everything to the idle look.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
	[RequireComponent(typeof(Button))]
	public class ButtonColorChanger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
	{
		[SerializeField]
		private List<Graphic> _images;
		[SerializeField]
		private bool _overrideMainButtonColors = true;
		private ColorCoding _colorCoding;
		private Button _button;
		/// <summary>
		/// Collected once in Awake, so Text added under the button later is not tinted.
		/// </summary>
		private Text[] _labels;
		private bool _disableColorChanging;
		
		internal enum EHoverType
		{
			Enter, Exit, Click, Blocked
		}
		
		private void Awake()
		{
			_colorCoding = CGC.i.colorCoding;

			_button = GetComponent<Button>();
			_labels = GetComponentsInChildren<Text>();

			if (_overrideMainButtonColors)
			{
				this.SetProperColors();
			}
		}
		/// <summary>
		/// Resets to the idle look instantly on every enable, so a button disabled while hovered or
		/// pressed does not come back with that tint.
		/// </summary>
		private void OnEnable()
		{
			this.TweenGraphicsColor(EHoverType.Exit, instant: true);
		}
		private void SetProperColors()
		{
			ColorBlock colors                    = _button.colors;
			ColorCoding.UI.ButtonColors    buttonColors = _colorCoding.ui.buttonColors;

			colors.normalColor    = buttonColors.menuIdle;
			colors.highlightedColor = buttonColors.menuMouseOver;
			colors.pressedColor   = buttonColors.menuClicked;
			colors.disabledColor  = buttonColors.menuDisabled;

			_button.colors = colors;
		}
		/// <summary>
		/// Uses the Button's fade duration, or zero when instant. The two true arguments make the
		/// fade ignore time scale and include alpha.
		/// </summary>
		private void StartColorTween(Graphic graphicObject, Color targetColor, bool instant)
		{
			graphicObject.CrossFadeColor(targetColor, instant ? 0f : _button.colors.fadeDuration, true, true);
		}
		/// <summary>
		/// Blocked takes its font color from the button colors group, not from the font colors. An
		/// unknown value falls back to the Exit look.
		/// </summary>
		private void TweenGraphicsColor(EHoverType hoverType, bool instant = false)
		{
			Color fontColor;
			Color buttonColor;
			
			switch (hoverType)
			{
				case EHoverType.Enter:
					fontColor = _colorCoding.ui.fontColors.buttonBright;
					buttonColor = _button.colors.highlightedColor;
					break;

				case EHoverType.Exit:
					fontColor = _colorCoding.ui.fontColors.header;
					buttonColor = _button.colors.normalColor;
					break;

				case EHoverType.Click:
					fontColor = _colorCoding.ui.fontColors.buttonDark;
					buttonColor = _button.colors.pressedColor;
					break;

				case EHoverType.Blocked:
					fontColor = _colorCoding.ui.buttonColors.blockedDark;
					buttonColor = _button.colors.disabledColor;
					break;
				default:
					fontColor = _colorCoding.ui.fontColors.header;
					buttonColor = _button.colors.normalColor;
					break;
			}

			foreach (Text label in _labels)
			{
				StartColorTween(label, fontColor, instant);
			}
			foreach (Graphic graphic in _images)
			{
				StartColorTween(graphic, buttonColor, instant);
			}
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (!_disableColorChanging)
			{
				this.TweenGraphicsColor(EHoverType.Enter);		
			}
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			if (!_disableColorChanging)
			{
				this.TweenGraphicsColor(EHoverType.Exit);		
			}
		}		
		public void OnPointerDown(PointerEventData eventData)
		{
			if (!_disableColorChanging)
			{
				this.TweenGraphicsColor(EHoverType.Click);		
			}
		}

		/// <summary>
		/// Pointer events are ignored until UnlockState, which always ends on the Exit look even if
		/// the pointer is still over the button.
		/// </summary>
		internal void LockState(EHoverType state)
		{
			_disableColorChanging = true;
			this.TweenGraphicsColor(state, instant: true);
		}
		internal void UnlockState()
		{
			_disableColorChanging = false;
			this.TweenGraphicsColor(EHoverType.Exit, instant: true);
		}
	}
}
