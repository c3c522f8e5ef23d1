/*
 * Component exposing a ClickedButton handler with an empty body.
 */
using DG.Tweening;
using UnityEngine;

namespace Cult
{
	public class ButtonClicked : MonoBehaviour {
		
		public void ClickedButton()
		{
		}
	}
}
