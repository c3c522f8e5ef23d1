/*
 * While the pointer is over this UI element, each frame asks the docker to move its item list
 * toward the configured side at speed. When the pointer leaves, the movement stops.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cult
{
	public class BorderMouseMovement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		internal enum Side
		{
			Left,
			Right,
			Up,
			Down
		}

		[SerializeField]
		private Side _side;
		[SerializeField]
		private ScrollViewDocker _docker;
		internal float speed;

		private bool _move;

		public void OnPointerEnter(PointerEventData eventData)
		{
			_move = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			_move = false;
		}

		private void Update()
		{
			if (_move)
			{
				_docker.MoveItemListToSide(_side, speed);
			}
		}
	}
}
