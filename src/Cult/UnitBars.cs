/*
 * Unit bars: a health bar from the base plus a faith bar, widened once the unit's descriptor is
 * known.
 */
using UnityEngine;

namespace Cult
{
	public class UnitBars : DestructibleBars
	{
		[SerializeField]
		private FaithBar _faithBar;
		
		internal override void Initialize(OnMapObject owner)
		{
			base.Initialize(owner);

			_bars.Add(_faithBar);
			_owner.OnDescriptorInitialized += AdjustWidthToUnit;
			OnDestroyEvent += _faithBar.Initialize(_owner);
		}

		/// <summary>
		/// Only the x scale changes. Characters get characterBarsWidth and every other descriptor
		/// type gets normalBarsWidth, while y and z stay as they are.
		/// </summary>
		private void AdjustWidthToUnit()
		{
			Vector3 currentScale = FollowTransform.localScale;
			
			if (_owner.DescriptorOfThisObject.typeForTranslations == BaseDescriptor.DescriptorTypeForTranslations.Character)		currentScale.x = BarsSettings.characterBarsWidth;
			else																												currentScale.x = BarsSettings.normalBarsWidth;

			FollowTransform.localScale = currentScale;
		}
	}
}
