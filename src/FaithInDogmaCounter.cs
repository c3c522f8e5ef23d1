/*
 * Every frame, rewrites the attached Text with the local cult's current and maximum faith, for
 * example "12 / 30"; the cult object is looked up once in Awake.
 */
using Cult;
using UnityEngine;
using UnityEngine.UI;

public class FaithInDogmaCounter : MonoBehaviour
{
	CultObject _cultObject;

	private int maxFaith;
	private Text faithText;

	void Start()
	{
	}

	private void Awake()
	{
		_cultObject = CGC.i.PlayersControler.localPlayer.Cult.cultObject;
		faithText = GetComponent<Text>();
	}

	void Update()
	{
		maxFaith = _cultObject.MaxFaith;
		faithText.text = string.Empty + CGC.i.PlayersControler.localPlayer.Cult.cultObject.Faith + " / " + CGC.i.PlayersControler.localPlayer.Cult.cultObject.MaxFaith;
	}
}
