/*
 * On Awake, fills the Text on this object with the translated version label, a space, and the
 * version string from the mechanics parameters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class BuildVersionDisplay : MonoBehaviour
	{
		private Text _displayText;

		private void Awake()
		{
			_displayText = GetComponent<Text>();

			string versionString = GameFlowController.i.GameMechanicsParameters.versionSettings.Version;
			
			_displayText.text = string.Format("{0} {1}", GameFlowController.i.translationTool.GetText("UI|Version"), versionString);
		}
	}
}
