/*
 * Shows a key shortcut in brackets, such as "[Q]", tinted as blocked or available while keeping
 * the text's current alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class ShortcutView : DetailViewBase<string>
	{
		[SerializeField]
		private Text _shortcut = default;

		#region PROTECTED

		protected override void FillContent(string data)
		{
			_shortcut.text = string.Format("[{0}]", data);
		}

		internal void SetBlocked(bool isBlocked)
		{
			// Keeps the current alpha so only the hue changes.
			float originalAlpha = _shortcut.color.a;

			Color newColor = isBlocked ? Colors.blocked : Colors.cultButtons.availableIdle;
			newColor.a = originalAlpha;
	
			_shortcut.color = newColor;
		}
		
		#endregion
	}
}
