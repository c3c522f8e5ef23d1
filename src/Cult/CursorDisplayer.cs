/*
 * Draws a software cursor with IMGUI: each OnGUI hides the system cursor and draws the cursor
 * manager's current texture at the mouse position, tinted with the current color. The texture is
 * 32 by 32 pixels, scaled to 90% while pressed. ToggleVisualState sets the scale, the rotate flag
 * and a white tint, and Update reads the current texture every frame.
 */
using UnityEngine;

namespace Cult
{
    public class CursorDisplayer : MonoBehaviour
    {
        [SerializeField] private float _speed;

        private Texture2D _currentCursor;

        private Color _currentCursorColor;
        private float _currentAngle;
        private float _currentCursorScale;

        private bool _isCursorVisible = true;
        private bool _shouldRotate;

        private readonly Vector2 _cursorSize = new Vector2(32, 32);

        private const float CURSOR_DEFAULT_SCALE = 1f;
        private const float CURSOR_PRESSED_SCALE = 0.9f;

        internal bool IsCursorVisible
        {
            get
            {
                return _isCursorVisible;
            }
            set
            {
                _isCursorVisible = value;
            }
        }

        private void Update()
        {
            SetCurrentCursor();
        }

        internal void ToggleVisualState(CursorManager.CursorType cursorType, bool isPressed)
        {
            _currentCursorScale = isPressed ? CURSOR_PRESSED_SCALE : CURSOR_DEFAULT_SCALE;

            _shouldRotate = !CGC.i.cursorManager.IsDefaultCursor() && !isPressed;

            Color cursorColor = Color.white;
            SetCurrentCursorColor(cursorColor);
        }

        internal void SetCurrentCursorColor(Color color)
        {
            _currentCursorColor = color;
        }

        private void OnGUI()
        {
            // When hidden, nothing is drawn and Cursor.visible is left as it was.
            if (_isCursorVisible)
            {
                Vector2 cursorPosition = GetCursorPosition();

                Cursor.visible = false;
                GUI.color = _currentCursorColor;

                GUI.DrawTexture(new Rect(cursorPosition.x,
                                         cursorPosition.y,
                                         _cursorSize.x * _currentCursorScale,
                                         _cursorSize.y * _currentCursorScale),
                                         CGC.i.cursorManager.CurrentCursor);
                // Restored to white so later IMGUI drawing isn't tinted.
                GUI.color = Color.white;
            }
        }

        private void SetCurrentCursor()
        {
            _currentCursor = CGC.i.cursorManager.CurrentCursor;   
        }

        /// <summary>
        /// Advances the angle by _speed degrees per second, wrapped below 360: at a speed of 90 a
        /// 0.5-second frame adds 45. Without rotation the angle snaps to 0.
        /// </summary>
        private void RotateCursor()
        {
            if (_shouldRotate)
            {
                _currentAngle += Time.deltaTime * _speed;
                _currentAngle = _currentAngle % 360;
            }
            else
            {
                _currentAngle = 0;
            }
        }

        /// <summary>
        /// Event.current.mousePosition is already in GUI space with the origin at top-left,
        /// matching the Rect used by GUI.DrawTexture, so it is returned unchanged and the texture's
        /// top-left sits at the pointer.
        /// </summary>
        private Vector2 GetCursorPosition()
        {
            Vector2 globalMousePosition = Event.current.mousePosition;
            Vector2 flippedGlobalMousePosition = new Vector2(globalMousePosition.x, globalMousePosition.y);

            return flippedGlobalMousePosition;
        }
    }
}
