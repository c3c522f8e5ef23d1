/*
 * Faith bar in the fixed conquer color that sets its slider value right after initialization,
 * without waiting for a faith change.
 */
using System;
using UnityEngine;

namespace Cult
{
	public class ConquerBar : FaithBar
	{
		internal override Action Initialize(OnMapObject owner)
		{
			Action baseDeinitialization = base.Initialize(owner);

			InternalSetSliderValue();

			return baseDeinitialization;
		}

		protected override void SetColor(Cult cult)
		{
			FillColor = ColorCoding.ui.barsColors.conquer;
		}
	}
}
