/*
 * Shows a window made of header tabs and their panels. On enable it links every HeaderButton back
 * to this controller, enlarges the first header, downscales the rest, activates them, and
 * registers CloseWindow with the escape stack. Closing unregisters it, hides every panel and
 * header, and deactivates the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class HeaderWindowControler : MonoBehaviour
    {
        [SerializeField] private List<GameObject> _panels;
        [SerializeField] private List<GameObject> _headers;
        [SerializeField] private Button _backButton;
        
        internal void ShowWindow()
        {
            gameObject.SetActive(true);
        }

        internal void ChangeBackButtonMethod(UnityEngine.Events.UnityAction method)
        {
            // Replaces the runtime listeners, so only the latest handler runs on the back button.
            _backButton.onClick.RemoveAllListeners();
            _backButton.onClick.AddListener(method);
        }

        /// <summary>
        /// With no argument every panel is deactivated.
        /// </summary>
        internal void DeactivateAllPanels(GameObject panelToSpare = null)
        {
            foreach (GameObject panel in _panels)
            {
                if (panel != panelToSpare)
                {
                    panel.SetActive(false);
                }
            }
        }

        /// <summary>
        /// _headers[0] is always the tab that gets enlarged, so the list must not be empty. The
        /// state is set before the header is activated, so the header's own OnEnable re-applies
        /// that same default.
        /// </summary>
        void ToggleAllHeaders(bool enable)
        {
            GameObject headerToUpscale = _headers[0];
            foreach (GameObject header in _headers)
            {
                HeaderButton headerButton = header.GetComponent<HeaderButton>();
                if (enable && headerButton != null)
                {
                    headerButton.headerWindowControler = this;
                    if (headerToUpscale == header)
                    {
                        headerButton.ChangeState(HeaderButton.EState.Enlarged);
                    }
                    else
                    {
                        headerButton.ChangeState(HeaderButton.EState.Downscaled);
                    }
                }
                header.SetActive(enable);
            }
        }

        void HideEverything()
        {
            DeactivateAllPanels();
            ToggleAllHeaders(false);
        }

        void OnEnable()
        {
            ToggleAllHeaders(true);
            CGC.i.escapeMenuStack.RegisterEscapeWindow(CloseWindow);
        }
        
        /// <summary>
        /// Registered as the escape handler on enable, and it unregisters itself before hiding
        /// everything.
        /// </summary>
        public void CloseWindow()
        {
            CGC.i.escapeMenuStack.UnRegisterEscapeWindow(CloseWindow);
            HideEverything();
            gameObject.SetActive(false);
        }

        public void DeactivateHeader(HeaderButton headerToDeactivate)
        {
            headerToDeactivate.gameObject.SetActive(false);
            // If the main tab is removed, the first other active header that has a HeaderButton is
            // promoted.
            if (headerToDeactivate.IsMain())
            {
                foreach (GameObject header in _headers)
                {
                    HeaderButton headerButton = header.GetComponent<HeaderButton>();
                    if (headerButton != null && headerToDeactivate.gameObject != header && header.activeSelf)
                    {
                        headerButton.ChangeState(HeaderButton.EState.Enlarged);
                        break;
                    }
                }
            }
        }
    }
}
