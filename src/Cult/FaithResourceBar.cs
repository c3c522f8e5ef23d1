/*
 * Resource bar drawn in the fixed faith resource color.
 */
using UnityEngine;

namespace Cult
{
	public class FaithResourceBar : ResourceBar
	{
		protected override void SetColor(Cult cult)
		{
			FillColor = ColorCoding.ui.barsColors.faithResource;
		}
	}
}
