/*
 * Holds references to a spine bone transform and a right-hand bone transform.
 */
using UnityEngine;

namespace Cult
{
	public class ConvertingFields : MonoBehaviour
	{
		public Transform spineBone;
		public Transform rightHandBone;
	}
}
