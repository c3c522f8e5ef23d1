/*
 * The base for detail-panel subviews. SetVisibilityAndFillContent shows the view and calls
 * FillContent only when DoesDataHaveValue accepts the data; otherwise it deactivates the view. It
 * also caches the button colours and time periods on first use.
 */
using UnityEngine;




namespace Cult
{
	public abstract class DetailViewBase<TData> : MonoBehaviour
	{
		private ColorCoding.UI.ButtonColors _buttonsColors;

		private GameMechanicsParameters.TimePeriods _timePeriods;

		protected ColorCoding.UI.ButtonColors Colors
		{
			get
			{
				if (_buttonsColors == null)
				{
					_buttonsColors = CGC.i.colorCoding.ui.buttonColors;
				}
				return _buttonsColors;
			}
		}

		protected GameMechanicsParameters.TimePeriods TimePeriods
		{
			get
			{
				if (_timePeriods == null)
				{
					_timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
				}
				return _timePeriods;
			}
		}

		internal void SetVisibilityAndFillContent(TData data)
		{
			bool hasValue = DoesDataHaveValue(data);
			base.gameObject.SetActive(hasValue);
			if (hasValue)
			{
				FillContent(data);
			}
		}

		protected virtual bool DoesDataHaveValue(TData data)
		{
			// The object cast allows a null check on an unconstrained TData; non-nullable value
			// types always pass.
			return (object)data != null;
		}

		protected abstract void FillContent(TData data);
	}
}
