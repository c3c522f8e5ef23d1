/*
 * Shows save-status messages in one panel and registers itself as CGC.i.savingStatusWindow in
 * Awake. Every message goes through Show, which stops any message still on screen and starts a
 * coroutine. The coroutine shows the text in a colour, waits in real time, then hides the panel.
 * The in-progress message lasts up to 300 s unless it is replaced. The success and failure
 * messages each last SHOW_PANEL_INTERVAL seconds, and failure uses the blocked colour.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class SavingStatusWindow : MonoBehaviour
    {
        /// <summary>
        /// Seconds that the success and failure messages stay visible.
        /// </summary>
        private const float SHOW_PANEL_INTERVAL = 3f;
        [SerializeField] private GameObject _panel;
        [SerializeField] private Text _infoText;
        [SerializeField] private Image _foreground;

        /// <summary>
        /// Holds the running display coroutine, or null when none is running. Without stopping it,
        /// an older timer would hide a newer message early.
        /// </summary>
        private Coroutine _statusShowingCoroutine;

        private void Awake()
        {
            CGC.i.savingStatusWindow = this;
        }

        internal void ShowSaveInProgress()
        {
            string saveInProgress = GameFlowController.i.translationTool.GetText("Label|SaveInProgress");
            Color infoColor = CGC.i.colorCoding.ui.buttonColors.cultButtons.availableMouseover;

            Show(saveInProgress, infoColor, 300f);
        }

        private void Show(string saveInProgress, Color infoColor, float time)
        {
            if (_statusShowingCoroutine != null)
            {
                // This also hides the panel, but ShowTextFor turns it back on at once.
                HideStatusWindows();
            }

            _statusShowingCoroutine = StartCoroutine(ShowTextFor(saveInProgress, infoColor, time));
        }

        private void HideStatusWindows()
        {
            if (_statusShowingCoroutine != null)
            {
                StopCoroutine(_statusShowingCoroutine);
                _statusShowingCoroutine = null;
            }

            DisablePanel();
        }

        private void DisablePanel()
        {
            _panel.SetActive(false);
        }

        private IEnumerator ShowTextFor(string message, Color color, float time)
        {
            _panel.SetActive(true);
            _infoText.text = message;
            // The foreground image and the text get the same colour.
            _foreground.color = _infoText.color = color;

            // Real time, so the wait still ends when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(time);

            DisablePanel();
            // Cleared on normal completion, so the next Show has nothing to stop.
            _statusShowingCoroutine = null;
        }

        public void ShowStatusSucceededWindow()
        {
            string saveInProgress = GameFlowController.i.translationTool.GetText("Label|GameSaved");
            Color infoColor = CGC.i.colorCoding.ui.buttonColors.cultButtons.availableMouseover;
            Show(saveInProgress, infoColor, SHOW_PANEL_INTERVAL);
        }

        public void ShowStatusFailedWindow()
        {
            string saveInProgress = GameFlowController.i.translationTool.GetText("Label|SaveCorrupted");
            Color infoColor = CGC.i.colorCoding.ui.buttonColors.blocked;
            Show(saveInProgress, infoColor, SHOW_PANEL_INTERVAL);
        }
    }
}
