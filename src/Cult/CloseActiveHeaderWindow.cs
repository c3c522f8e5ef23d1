/*
 * Closes every header window under the chosen parent that is currently active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class CloseActiveHeaderWindow : MonoBehaviour {

		[SerializeField] private Transform parent;

		private HeaderWindowControler[] _headerWindows;
		

		void Awake () {
			// Passing true includes windows that are inactive during Awake, so they can still be
			// closed later.
			_headerWindows = parent.GetComponentsInChildren<HeaderWindowControler>(true);	
		}

		public void CloseActiveWindow()
		{
			foreach (var t in _headerWindows)
			{
				if (t.gameObject.activeInHierarchy)
				{
					t.CloseWindow();
				}
			}
		}
	}
}
