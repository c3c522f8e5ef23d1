/*
 * Keeps an ordered list of close callbacks for open escape-closable windows, newest last, and
 * registers itself on CGC.i in Awake. When the pause shortcut is pressed, it removes and invokes
 * the top callback, or calls uiController.Pause(true) if the list is empty. After every register,
 * unregister or close, the pause state is re-evaluated: Pause(false) while any callback remains
 * and Resume otherwise, unless forceBlockUnpausing is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class EscapeMenuStack : MonoBehaviour
    {
        public bool EscapeIsEnabled { get; set; } = true;
        public bool forceBlockUnpausing;
        List<Action> escapeWindowStack = new List<Action>();

        private void Awake()
        {
            CGC.i.escapeMenuStack = this;
        }

        public void RegisterEscapeWindow(Action windowEscape)
        {
            // Removing first keeps each callback in the list at most once, so registering an open
            // window again moves it to the top and it is closed first.
            if (escapeWindowStack.Contains(windowEscape))
                escapeWindowStack.Remove(windowEscape);

            escapeWindowStack.Add(windowEscape);
            CheckIfPauseStatusShouldBeChanged();
        }

        public void UnRegisterEscapeWindow(Action windowEscape)
        {
            escapeWindowStack.Remove(windowEscape);
            CheckIfPauseStatusShouldBeChanged();
        }

        public void CloseTopEscapeWindow()
        {
            if (escapeWindowStack.Any())
            {
                Action topWindow = escapeWindowStack[escapeWindowStack.Count - 1];
                // The entry is removed before its callback runs, so a callback that unregisters
                // itself finds nothing left to remove.
                escapeWindowStack.RemoveAt(escapeWindowStack.Count - 1);
                topWindow();
            }

            CheckIfPauseStatusShouldBeChanged();
        }

        void CheckIfPauseStatusShouldBeChanged()
        {
            // When forceBlockUnpausing is true, nothing here runs: neither Pause nor Resume, nor
            // the audio call.
            if (CGC.i.uiController != null&&!forceBlockUnpausing)
            {
                if (escapeWindowStack.Any())
                    CGC.i.uiController.Pause(false);
                else
                    CGC.i.uiController.Resume();

                AudioController.AudioVOUnPauseStoryVO();
            }
        }

        private void Update()
        {
            if (GameFlowController.i.userSettings.shortcuts.pauseIngame.GetKeyDown() && EscapeIsEnabled)
            {
                if (escapeWindowStack.Any())
                    CloseTopEscapeWindow();
                else if (CGC.i.uiController != null)
                    CGC.i.uiController.Pause(true);
            }
        }

        public bool HasAny => escapeWindowStack.Any();
    }
}
