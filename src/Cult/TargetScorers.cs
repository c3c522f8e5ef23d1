using UnityEngine;

namespace Cult
{
	/// <summary>
	/// Start and Update are empty, so this component does nothing at runtime.
	/// </summary>
	public class TargetScorers : MonoBehaviour
	{
		public TargetScorers()
		{
		}

		// Use this for initialization
		private void Start()
		{
		}

		// Update is called once per frame
		private void Update()
		{
		}
	}
}
