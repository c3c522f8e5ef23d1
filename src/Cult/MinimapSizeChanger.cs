/*
 * Switches the minimap between two sizes through the animator's "100%" bool, triggered by clicking
 * this object's Button or by the minimap shortcut key, and swaps the button icon to match. Awake
 * fetches the Image and Button from the same GameObject. Start, in play mode, applies the cult
 * button colours, subscribes the click handler and loads the expand and collapse sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class MinimapSizeChanger : MonoBehaviour
    {
        private Button _toggleMinimapSize;
        [SerializeField] private Animator animator;
        private Image _buttonIcon;
        private Sprite _expand, _collapse;

        private bool _biggerSize = true;

        protected void Awake()
        {
            _buttonIcon = GetComponent<Image>();
            _toggleMinimapSize = GetComponent<Button>();
        }

        void Update()
        {
            if (CGC.i.KeyShortcutsManager.shortcuts.minimapControl.GetKeyDown())
                SizingMinimap();
        }

        protected void Start()
        {
            if (Application.isPlaying)
            {
                ColorCoding.UI.ButtonColors.CultButtons c = CGC.i.colorCoding.ui.buttonColors.cultButtons;
                ColorBlock cb = _toggleMinimapSize.colors;
                cb.normalColor = c.availableIdle;
                cb.pressedColor = c.availablePressed;
                cb.disabledColor = c.disabledIdle;
                cb.highlightedColor = c.availableMouseover;
                _toggleMinimapSize.colors = cb;
                _toggleMinimapSize.onClick.AddListener(SizingMinimap);
                
                SpritesClass spritesClass = GameFlowController.i.PrefabsManager.Sprites;
                _expand = spritesClass.expandButton;
                _collapse = spritesClass.collapseButton;
            }
        }

        void SizingMinimap()
        {
            // _biggerSize starts true, so the first toggle sets "100%" to true and shows the
            // collapse icon; the next toggle reverses both.
            if (_biggerSize == true)
            {
                animator.SetBool("100%", true);
                _buttonIcon.sprite = _collapse;
                _biggerSize = false;
            }
            else
            {
                animator.SetBool("100%", false);
                _buttonIcon.sprite = _expand;
                _biggerSize = true;
            }
        }
    }
}
