/*
 * Handles number-key squad hotkeys for the local player. Each frame, Update looks for a digit
 * pressed down. If the create-squad shortcut is held, the current selection is copied into that
 * slot. Otherwise any activated action is cancelled and the slot's squad is selected, or the
 * camera centres on it when the same digit is pressed again within the double-click interval. The
 * player, shortcut manager and time settings are fetched lazily from global controllers, and
 * Initialize has to supply the OrderGiver before a slot can be selected.
 */
using UnityEngine;

namespace Cult
{
    public class SquadManager : MonoBehaviour
    {
        /// <summary>
        /// The array index is the squad slot: keys 1–9 map to slots 0–8, and key 0 maps to slot 9,
        /// following the keyboard's left-to-right order.
        /// </summary>
        KeyCode[] keyCodes = {
         KeyCode.Alpha1,
         KeyCode.Alpha2,
         KeyCode.Alpha3,
         KeyCode.Alpha4,
         KeyCode.Alpha5,
         KeyCode.Alpha6,
         KeyCode.Alpha7,
         KeyCode.Alpha8,
         KeyCode.Alpha9,
         KeyCode.Alpha0
     };
        /// <summary>
        /// The slot of the digit pressed this frame, or -1. The remember, choose and centre helpers
        /// read it as their slot index.
        /// </summary>
        int _pressedNumber = -1;

        Player _localPlayer;

        private Player LocalPlayer
        {
            get
            {
                // The lookup is cached on first access; a null result is looked up again on the
                // next access.
                if (_localPlayer == null)
                {
                    _localPlayer = CGC.i.PlayersControler.localPlayer;
                }
                return _localPlayer;
            }
        }

        KeyShortcutsManager _shortcutsManager;

        private KeyShortcutsManager ShortcutsManager
        {
            get
            {
                if (_shortcutsManager == null)
                {
                    _shortcutsManager = CGC.i.KeyShortcutsManager;
                }
                return _shortcutsManager;
            }
        }

        OrderGiver _orderGiver;
        /// <summary>
        /// The time of the last digit press without the create modifier, compared with the current
        /// time to detect a double press.
        /// </summary>
        private float _lastClickTime = 0;

        GameMechanicsParameters.TimePeriods _timePeriods;
        private GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }
                return _timePeriods;
            }
        }

        /// <summary>
        /// The slot of the last press that selected a squad. Centring presses do not update it, so
        /// a third quick press of the same key centres again.
        /// </summary>
        private int _previousPressedNumber;

        void Awake()
        {
            CGC.i.SquadManager = this;
        }

        public void Initialize(OrderGiver orderGiver)
        {
            _orderGiver = orderGiver;
        }

        void Update()
        {
            if (ShortcutsManager != null)
            {
                // GetKey checks whether the key is held, not whether it went down this frame, so
                // the modifier can be held while tapping digits.
                bool createSquad = ShortcutsManager.shortcuts.createSquad.GetKey();

                if (CheckIfAnyAlphasPressed()) // Keydown all numbers
                {
                    if (createSquad)
                    {
                        TryToRememberThisSquad();
                    }
                    else
                    {
                        if (LocalPlayer.ActivatedAction != null)
                        {
                            LocalPlayer.ActivatedAction.UnActivateAction(true);
                        }
                        // With maxDoubleClickInterval 0.3, pressing 2 at 10.0 selects slot 1, and
                        // pressing it again at 10.2 centres on it; a second press at 10.5 would
                        // reselect instead.
                        if (CGC.time - _lastClickTime <= TimePeriods.maxDoubleClickInterval && _pressedNumber == _previousPressedNumber)
                        {
                            CenterOnRememberedSquad();
                        }
                        else
                        {
                            ChooseRememberedSquad();
                            _previousPressedNumber = _pressedNumber;
                        }

                        _lastClickTime = CGC.time;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if one key was pressed
        /// </summary>
        private bool CheckIfAnyAlphasPressed()
        {
            _pressedNumber = -1;
            // The loop stops at the first digit that went down, so if several are pressed in one
            // frame, the lowest array index wins.
            for (int i = 0; _pressedNumber == -1 && i < keyCodes.Length; i++)
            {
                if (Input.GetKeyDown(keyCodes[i]))
                {
                    _pressedNumber = i;
                }
            }
            return !(_pressedNumber == -1);
        }

        void TryToRememberThisSquad()
        {
            Squad activeSquad = LocalPlayer.SelectedSquad;
            // A squad is stored only when the selection is non-empty and its first member belongs
            // to the local faction. The slot's existing Squad object is filled with CopyFrom
            // instead of being replaced.
            if (activeSquad.IsAnySelected && activeSquad.First.IsLocalPlayerFaction)
            {
                Squad squadForRemember = LocalPlayer.Squads[_pressedNumber];
                squadForRemember.CopyFrom(activeSquad);
            }
        }

        public void ChooseRememberedSquad(bool shouldCenter = false)
        {
            Squad squad = LocalPlayer.Squads[_pressedNumber];
            // An empty slot is ignored and leaves the current selection unchanged.
            if (squad.IsAnySelected)
            {
                ChooseSpecificSquad(squad);
            }
        }

        void CenterOnRememberedSquad()
        {
            Squad squad = LocalPlayer.Squads[_pressedNumber];

            if (squad.IsAnySelected)
            {
                // Moves the view to the first member without changing which units are selected.
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(squad.First.gameObject);
            }
        }

        public void ChooseSpecificSquad(Squad squad)
        {
            // Relies on the OrderGiver passed to Initialize.
            _orderGiver.SelectSquad(squad);
        }

    }
}
