/*
 * Popup for a received dogma. Set fills in the translated title, the icon, the upper-cased name
 * and the description; the buttons either close it, or close it and open the dogma window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
public class DogmaReceivedWindow : MonoBehaviour {
	public Image img;
	public Text nameText;
	public Text descriptionText;
	public Text title;

	public void Set(string name, string description, Sprite icon)
	{
		title.text = GameFlowController.i.translationTool.GetText("UIDogmarecieved");
		img.sprite = icon;
		nameText.text = name.ToUpper();
		descriptionText.text = description;
	}

	public void CloseWindow()
	{
		gameObject.SetActive(false);
	}

	public void ShowDogmasTree()
	{
		CloseWindow();
		CGC.i.uiController.ShowDogmasWindow();
	}

}
}
