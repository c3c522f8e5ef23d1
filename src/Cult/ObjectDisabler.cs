/*
 * At Start, destroys or deactivates its GameObject when the current build type is among the flags
 * chosen in _disableOn.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Cult {
	public class ObjectDisabler : MonoBehaviour {
		[SerializeField , EnumFlag]
		EBuildType _disableOn;
		[SerializeField]
		bool _destroyInsted;

		private VersionSettings _versionSettings;
		private VersionSettings VersionSettings {
			get{
				if(_versionSettings == null) {
					_versionSettings = GameFlowController.i.versionSettings;
				}
				return _versionSettings;
			}
		}
		private void Start() {
			List<int> selectedIndexes = VersionSettings.ReturnSelectedElements(_disableOn);
			// The build type is compared as an int against the indexes that ReturnSelectedElements
			// returns for the chosen flags.
			if (selectedIndexes.Contains((int)VersionSettings.BuildType)) {
				if (_destroyInsted) {
					Destroy(gameObject);
				}
				else {
					gameObject.SetActive(false);
				}
			}
		}


	}
}
