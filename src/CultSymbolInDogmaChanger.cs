/*
 * Sets this object's Image to the logo matching the local player's cult creed each time it is
 * enabled; creeds other than the three listed leave the sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Cult;

public class CultSymbolInDogmaChanger : MonoBehaviour {
	public Sprite lightBringersLogo;
	public Sprite handsLogo;
	public Sprite serpentsLogo;

	Image symbolImage;
	void Awake () {
		symbolImage = GetComponent<Image>();
	}
	
	void Update () {
	}

	void OnEnable(){
		switch(CGC.i.PlayersControler.localPlayer.Cult.creed){
			case(Dogma.PossibleDogmas.lightBringers):
				symbolImage.sprite = lightBringersLogo;
				break;
			case(Dogma.PossibleDogmas.hands):
				symbolImage.sprite = handsLogo;
				break;
			case(Dogma.PossibleDogmas.serpents):
				symbolImage.sprite = serpentsLogo;
				break;
		}
	}
}
