/*
 * Base for the backend managers: isBlankExtension marks a backend as blank, which
 * ExtensionDependentHider checks, and Initialize is the startup call.
 */
using UnityEngine;

namespace RentaTro
{
	public class ExtensionManager : MonoBehaviour
	{
		[SerializeField]
		protected Cult.VersionSettings _versionSettings;
		public bool isBlankExtension;

		public virtual void Initialize()
		{
		}
	}
}
