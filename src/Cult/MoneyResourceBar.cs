/*
 * Resource bar drawn in the fixed money resource color.
 */
using UnityEngine;

namespace Cult
{
	public class MoneyResourceBar : ResourceBar
	{
		protected override void SetColor(Cult cult)
		{
			FillColor = ColorCoding.ui.barsColors.moneyResource;
		}
	}
}
