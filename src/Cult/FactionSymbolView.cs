/*
 * Shows the faction symbol sprite and tints it with the blocked or available colour.
 */
using UnityEngine;
using UnityEngine.UI;




namespace Cult
{
	internal class FactionSymbolView : DetailViewBase<Sprite>
	{
		[SerializeField]
		private Image _factionSymbol;

		protected override void FillContent(Sprite data)
		{
			_factionSymbol.sprite = data;
		}

		internal void SetBlocked(bool isBlocked)
		{
			// The current alpha is kept, so only the tint changes and the transparency stays the
			// same.
			float a = _factionSymbol.color.a;
			Color color = isBlocked ? Colors.blocked : Colors.cultButtons.availableIdle;
			color.a = a;
			_factionSymbol.color = color;
		}
	}
}
