/*
 * Logs an error message each time this object is disabled.
 */
using UnityEngine;

namespace Cult
{
	public class DestroyNotificator : MonoBehaviour
	{ 
		private void OnDisable()
		{
			Debug.LogError("destroying!!!");
		}
	}
}
