/*
 * Reads the keyboard layout of the thread that owns the foreground window through three user32
 * calls. It reports whether the layout's low 16-bit language identifier equals one fixed value,
 * and returns false on any failure.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Cult
{
    public class AzertyKeyboardLayoutDetector : MonoBehaviour
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, IntPtr proccess);

        [DllImport("user32.dll")]
        private static extern IntPtr GetKeyboardLayout(uint thread);

        public static bool IsFrenchKeyboard()
        {
            try
            {
                var foregroundApplicationHandle = GetForegroundWindow();
                var foregroundApplicationThreadId = GetWindowThreadProcessId(foregroundApplicationHandle, IntPtr.Zero);
                // Masking with 0xFFFF keeps only the language identifier part of the layout
                // handle.
                var keyboardLayout = (GetKeyboardLayout(foregroundApplicationThreadId).ToInt32() & 0xFFFF);

                return keyboardLayout == 0x040C;
            }
            catch(Exception)
            { }

            // Any exception also ends here with false, such as the library being absent off
            // Windows.
            return false;
        }
    }
}
