using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	/// <summary>
	/// Fires the button when either key is pressed. If the primary key is set, its name is shown on
	/// the CultButton label.
	/// </summary>
	public class ButtonShortcut : MonoBehaviour
	{
		Text keyText;
		public KeyCode OnWhatKeycodeToReact;
		public KeyCode OnWhatKeycodeToReactAlternative;

		Button button;
		CultButton cultButton;
		private Player _localPlayer;

		private Player LocalPlayer
		{
			get
			{
				if (_localPlayer == null)	_localPlayer = CGC.i.PlayersControler.localPlayer;
				
				return _localPlayer;
			}
		}

		void OnEnable()
		{
			button = GetComponent<Button>();
			cultButton = GetComponent<CultButton>();

			if (cultButton != null && cultButton.shortcutText != null)
			{
				keyText = cultButton.shortcutText;

				if (OnWhatKeycodeToReact != KeyCode.None)
				{
					keyText.text = OnWhatKeycodeToReact.ToString();
				}
			}
		}

		void Update()
		{
			if (Input.GetKeyDown(OnWhatKeycodeToReact) || Input.GetKeyDown(OnWhatKeycodeToReactAlternative))
			{
				// The CultButton is pressed only when it has an action, the game is not paused,
				// the upgrade key is not held, and the player accepts the action type.
				if (cultButton != null && //mamy na myśli cultButton
					cultButton.MyAction != null && //który ma ustawioną akcje
					!CGC.i.StoryControler.timePaused && //gra nie jest zapauzowana
					!Input.GetKey(cultButton.upgradeKeyCode) && //nie wciskamy klawisza do upgradu
					LocalPlayer.SelectAction(cultButton.actionType)) //player kontrolkujący nasz stan action selectora selectuje dany action type
				{
					cultButton.Press();
				}

				// The Button's onClick runs on the key press even when the CultButton checks fail.
				if (button != null)
				{
					button.onClick.Invoke();
				}
			}
		}
	}
}
