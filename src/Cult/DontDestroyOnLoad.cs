/*
 * On start, passes its own object to CGC's DontDestroyOnLoadRecorded method.
 */
using UnityEngine;

namespace Cult
{
	public class DontDestroyOnLoad : MonoBehaviour
	{
		void Start()
		{
			CGC.DontDestroyOnLoadRecorded(this.gameObject);
		}
	}
}
