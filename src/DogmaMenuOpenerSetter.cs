/*
 * Detail trigger for the dogma menu button. It supplies a translated title and description, the
 * Action category, and a label with how many dogmas can still be bought. When enabled during play,
 * it hides itself if the local player's cult has the blank creed; otherwise it shows the cult's
 * small and large symbols.
 */
using UnityEngine.UI;
using Cult;
using UnityEngine;

public class DogmaMenuOpenerSetter : DetailTrigger
{
	public Image DogmaMenuButtonImage;
	public Image DogmaMenuButtonImageBackground;

	public override string Title
	{
		get {
			return GameFlowController.i.translationTool.GetText("Menu|Dogma");
		}
	}

	protected override ECategoryEntry CategoryEntry
	{
		get {
			return ECategoryEntry.Action;
		}
	}

	public override string Description
	{
		get
		{
			return GameFlowController.i.translationTool.GetText("TutorialSplash|DogmaScreen|Desc1");
		}
	}

	public override LabelData LabelData
	{
		get {
			// Map limit minus dogmas bought; for example, a limit of 5 with 3 bought gives 2.
			int dogmasAvailableCount = CGC.i.mapSettings.boughtDogmaLimit - CGC.i.userProgress.boughtDogmasCount;
			return new LabelData("Condition|DogmasAvailable",dogmasAvailableCount);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Skipped outside play mode, where CGC and the local player are not read.
		if (Application.isPlaying)
		{
			var localPlayersCult = CGC.i.PlayersControler.localPlayer.Cult;
			if (localPlayersCult.creed ==
			    Dogma.PossibleDogmas.BlankCreed)
			{
				gameObject.SetActive(false);
				return;
			}

			DogmaMenuButtonImage.sprite = localPlayersCult.symbolSmall;
			DogmaMenuButtonImageBackground.sprite = localPlayersCult.symbolBig;
		}
	}
}
