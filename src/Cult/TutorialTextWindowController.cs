/*
 * Shows a tutorial hint, optionally paired with an animated key or mouse-button gizmo. Initialize
 * configures the window once: it picks the with-button or without-button text, maps the Type to an
 * animator bool name and writes the message. Later calls only restart the gizmo timer.
 * StartKeyGizmoShowing, called from Initialize and on each enable, restarts a coroutine that hides
 * the gizmo, waits _keyGizmoShowDelay scaled seconds, then shows the gizmo with its bool set.
 */
namespace Cult
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialTextWindowController : MonoBehaviour
    {
		private const string LEFT_MOUSE_BUTTON = "LMB";
		private const string RIGHT_MOUSE_BUTTON = "RMB";
		private const string F1_BUTTON = "F1";
		private const string DOUBLE_LEFT_MOUSE_BUTTON = "2LMB";

		public enum Type
		{
			NONE, LMB, MMB, RMB, F1, DOUBLELMB
		}

		[SerializeField] private Text			_textWithoutButton;
		[SerializeField] private Text			_textWithButton;
		[SerializeField] private Animator		_keysAnimator;
		[SerializeField] private float			_keyGizmoShowDelay;

		private Text			_messageText;
		private Coroutine		_showKeyGizmoAfterTimeCoroutine;
		private Type			_myButtonType;
		private string			_animatorParameterName;
		private bool			_ready;

		private void OnEnable()
		{
			StartKeyGizmoShowing();
		}

		internal void Initialize(string msg, Type type)
        {
			// The _ready guard keeps the first type and message; any later message is ignored.
			if(!_ready)
			{
				_myButtonType = type;

				//disable end enable gameobject
				_textWithButton.gameObject.SetActive(true);
				_keysAnimator.gameObject.SetActive(false);
				_textWithoutButton.gameObject.SetActive(false);

				_messageText = _textWithButton;

				_ready = true;

				switch(type)
				{
					case Type.LMB:
						_animatorParameterName = LEFT_MOUSE_BUTTON;
						break;

					case Type.RMB:
						_animatorParameterName = RIGHT_MOUSE_BUTTON;
						break;

					case Type.F1:
						_animatorParameterName = F1_BUTTON;
						break;

					case Type.DOUBLELMB:
						_animatorParameterName = DOUBLE_LEFT_MOUSE_BUTTON;
						break;

					// NONE switches to the text without a button, and StartKeyGizmoShowing then
					// never starts the gizmo for this window.
					case Type.NONE:
						_textWithButton.gameObject.SetActive(false);
						_textWithoutButton.gameObject.SetActive(true);
						_messageText = _textWithoutButton;
						break;
				}

				_messageText.text = msg;
			}			

			StartKeyGizmoShowing();
		}		

		private void StartKeyGizmoShowing()
		{
			// Inactive objects cannot run coroutines, so OnEnable calls this again when the window
			// becomes active.
			if(_ready && gameObject.activeInHierarchy && _myButtonType != Type.NONE)
			{
				// Stopping the earlier coroutine restarts the delay instead of running two timers
				// at once.
				if(_showKeyGizmoAfterTimeCoroutine != null)
				{
					StopCoroutine(_showKeyGizmoAfterTimeCoroutine);
				}

				_showKeyGizmoAfterTimeCoroutine = StartCoroutine(ShowKeyGizmoAfterTime());
			}
		}

		private IEnumerator ShowKeyGizmoAfterTime()
		{
			_keysAnimator.gameObject.SetActive(false);
			yield return new WaitForSeconds(_keyGizmoShowDelay);
			_keysAnimator.gameObject.SetActive(true);
			_keysAnimator.SetBool(_animatorParameterName, true);
		}

		internal void SetPosition(Vector3 position)
		{
			transform.position = position;
		}
	}
}
