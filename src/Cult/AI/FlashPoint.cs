/*
 * Scene marker storing a radius, threat and timestamp, drawn in the editor as a blue wire sphere.
 */
using UnityEngine;

namespace Cult.AI
{
	public class FlashPoint : MonoBehaviour
	{
		public float Radius;
		public float Threat;
		public float TimeStamp;
		public float DebugAlphaColor = 0.5f;
		private void OnDrawGizmos()
		{
			Color c = Color.blue;
			// The alpha comes from DebugAlphaColor, so the sphere can be faded.
			c.a = DebugAlphaColor;
			Gizmos.color = c;
			Gizmos.DrawWireSphere(transform.position, Radius);
		}
	}

}
