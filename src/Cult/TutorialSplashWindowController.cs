/*
 * Drives a tutorial splash window whose closing resumes the game. Awake publishes this controller
 * to the UI controller, and each enable registers OnEscapeWindow with the escape-menu stack.
 * Closing hides the window and marks the attached job closed.
 */
namespace Cult
{
	using UnityEngine;
	using UnityEngine.UI;

	public class TutorialSplashWindowController : MonoBehaviour
	{
		public Button confirmButton;
		public Button controllsButton;
		public Text messageText;

		private ShowTutorialSplashWindowJob _myJob;

		void Awake()
		{
			CGC.i.uiController.tutorialSplashWindowController = this;
		}

		void OnEnable()
		{
			CGC.i.escapeMenuStack.RegisterEscapeWindow(OnEscapeWindow);
		}

		/// <summary>
		/// Unregisters first so the escape stack no longer holds this handler, then runs the same
		/// close path that Escape uses.
		/// </summary>
		private void CloseWindow ()
		{
			CGC.i.escapeMenuStack.UnRegisterEscapeWindow(OnEscapeWindow);
			OnEscapeWindow();
		}

		public void OnEscapeWindow()
		{
			CGC.i.uiController.Resume();
			gameObject.SetActive(false);
			if (_myJob != null) {
				_myJob.closed = true;
			}
		}

		public void SetInfo(string message, ShowTutorialSplashWindowJob job)
		{			
			_myJob = job;
			messageText.text = GameFlowController.i.translationTool.GetText(message);
			confirmButton.onClick.AddListener(CloseWindow);
			// The controls button appears only when a job is given and that job asks for the
			// button.
			controllsButton.gameObject.SetActive(_myJob != null && _myJob.showControllsButton);
		}
	}
}
