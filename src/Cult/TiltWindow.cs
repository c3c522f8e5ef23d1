/*
 * Tilts this object slightly toward the mouse pointer, around its starting rotation. Each frame,
 * the pointer's offset from screen centre is scaled to −1..1 on both axes, eased toward with Lerp,
 * and turned into a yaw of up to range.x degrees and a pitch of up to range.y degrees.
 */
using UnityEngine;

namespace Cult
{
	public class TiltWindow : MonoBehaviour
	{
		private Transform mTrans;
		private Quaternion mStart;
		private Vector2 mRot = Vector2.zero;
		
		public Vector2 range = new Vector2(5f, 3f);
		
		void Start ()
		{
			mTrans = transform;
			mStart = mTrans.localRotation;
		}

		void Update ()
		{
			Vector3 mousePos = Input.mousePosition;

			float halfWidth = Screen.width * 0.5f;
			float halfHeight = Screen.height * 0.5f;
			// Example: the pointer at three quarters of the screen width gives (0.75w − 0.5w) /
			// 0.5w = 0.5, which once eased in is half of range.x, or 2.5 degrees by default.
			float x = Mathf.Clamp((mousePos.x - halfWidth) / halfWidth, -1f, 1f);
			float y = Mathf.Clamp((mousePos.y - halfHeight) / halfHeight, -1f, 1f);
			mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);
			
			mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
		}
	}
}
