/*
 * Draws a wire sphere gizmo at the object's position. Its radius is localScale.x when
 * _inheritRangeFromScale is set, otherwise _range. The two callbacks test opposite values of
 * _drawOnlyWhenSelected, so only one of them draws: either only while selected, or all the time.
 */
using UnityEngine;

namespace Cult
{
	public class DrawSingleGizmo : MonoBehaviour {

		[SerializeField] private float _range;
		[SerializeField] private bool _inheritRangeFromScale;
		[SerializeField] private Color _color = Color.green;
		[SerializeField] private bool _drawOnlyWhenSelected = true;
		
		private void OnDrawGizmosSelected()
		{
			if (_drawOnlyWhenSelected)
			{
				Gizmos.color = _color;
				Gizmos.DrawWireSphere(transform.position, _inheritRangeFromScale ? transform.localScale.x : _range);
			}
		}


		private void OnDrawGizmos()
		{
			if (!_drawOnlyWhenSelected)
			{
				Gizmos.color = _color;
				Gizmos.DrawWireSphere(transform.position, _inheritRangeFromScale ? transform.localScale.x : _range);
			}
		}
	}
}
