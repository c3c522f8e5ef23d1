/*
 * Drives a UI button bound to one action type of the local player's selected squad. It resolves
 * its ActionBase by asking the squad for the action of that type with the shortest cooldown. Each
 * frame it re-checks lock, cooldown and resource state to pick a ButtonState, a description state
 * and a locked-reason key, and the ButtonState selects a palette that DoStateTransition spreads
 * over the frame, hotkey and mouseover images. Subscriptions to the action's cooldown-finished and
 * executed events are swapped whenever the action is re-resolved, while the detail panel reads
 * Title, CostData and LabelData from the cached action. Pointer handlers add area previews,
 * tutorial highlight dismissal and a double click that moves to the caster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

namespace Cult
{
    /// <summary>
    /// Overrides the DetailTrigger description members so the detail panel can describe the bound
    /// action.
    /// </summary>
    public class CultButton : DetailTrigger
    {
        /// <summary>
        /// CanBeClicked accepts only Available and Selected; Unavailable and Blocked share the
        /// disabled palette in GetCurrentColors.
        /// </summary>
        public enum ButtonState
        {
            Unavailable, Available, Blocked, Selected
        }

        /// <summary>
        /// When false, Awake, OnEnable, Update, DoStateTransition, OnDisable and OnPointerUp skip
        /// their action handling, and DescriptionState always reports Available.
        /// </summary>
        public bool isAction = true;
        /// <summary>
        /// Reset to false at the start of each CheckIfShouldBeDisabled pass and set by SetDisabled,
        /// so the rest of that pass knows whether to fall through to SetEnabled.
        /// </summary>
        public bool shouldBeDisabled;

        public Image iconImage;
        public Image frameImage;
        public Image hotkeyBg;
        public Image mouseoverBg;

        public ActionBase.PossibleActions actionType;
        public ActionDescriptor actionDesc;
        public GameObject autoCastActive;
        public Text shortcutText;

        public KeyCode upgradeKeyCode;
        public ButtonShortcut buttonShortcut;
        public ButtonState buttonState;

        public GameObject tutorialHighlight;

        /// <summary>
        /// Refreshed each frame by SetAutoCastState from the acting person's action settings.
        /// </summary>
        private bool _isAutoCastOn = false;
        private Color _enabledColor;
        private Color _currentColorMultiplier;

        private bool _hasUpgraded = false;
        private ActionBase _myAction;

        /// <summary>
        /// CGC.time of the previous left-button release, used to detect a second release within 0.2
        /// seconds.
        /// </summary>
        private float _lastClick;

        private Squad _selectedSquad;
        private Player _localPlayer;
        /// <summary>
        /// Holds the delegate returned by RegisterOnSquadChanged in Awake; OnDestroy invokes it.
        /// </summary>
        private Action _onDeinitialize;

        private UpgradeTimer _timer;

        private ColorCoding.UI.ButtonColors.CultButtons _colorCoding;

        /// <summary>
        /// Last state computed by CheckIfShouldBeDisabled, read by DescriptionState, LabelData and
        /// the tutorial highlight check.
        /// </summary>
        private EDescriptionState _descriptionState;
        /// <summary>
        /// Translation key shown as the label whenever the button isn't Available, such as
        /// "Condition|Cooldown".
        /// </summary>
        private string _lockedReason;

        /// <summary>
        /// Set by StartTutorial and cleared by FinishTutorial, so OnEnable and OnDisable can block
        /// and release the detail panel again across enable cycles.
        /// </summary>
        private bool _skillTutorialInProgress;

        public event Action OnTutorialHighlightChanged;
        public event Action OnActionAssigned;

        internal event Action OnActionExecuted;

        /// <summary>
        /// Looked up on first use and then cached for the button's lifetime.
        /// </summary>
        private ColorCoding.UI.ButtonColors.CultButtons Colors
        {
            get
            {
                if (_colorCoding == null)
                {
                    _colorCoding = CGC.i.colorCoding.ui.buttonColors.cultButtons;
                }

                return _colorCoding;
            }
        }

        public bool IsVisible
        {
            get { return MyAction.IsVisible; }
        }

        /// <summary>
        /// Cached on first read, so it keeps returning that squad object even if the local player's
        /// SelectedSquad later refers to another one.
        /// </summary>
        private Squad SelectedSquad
        {
            get
            {
                if (_selectedSquad == null)
                {
                    _selectedSquad = CGC.i.PlayersControler.localPlayer.SelectedSquad;
                }

                return _selectedSquad;
            }
        }

        /// <summary>
        /// The getter lazily asks the squad for the actionType entry with the shortest cooldown and
        /// raises OnActionAssigned when it does. If the squad has none, the field stays null, so
        /// every later read queries again and raises the event again. The setter, used by
        /// UpdateMyAction, raises no event.
        /// </summary>
        public ActionBase MyAction
        {
            get
            {
                if (_myAction == null)
                {
                    _myAction = SelectedSquad.GetActionWithShortestCooldown(actionType);

                    OnActionAssigned?.Invoke();
                }

                return _myAction;
            }
            set
            {
                _myAction = value;
            }
        }

        private Player LocalPlayer
        {
            get
            {
                if (_localPlayer == null)
                {
                    _localPlayer = CGC.i.PlayersControler.localPlayer;
                }

                return _localPlayer;
            }
        }

        /// <summary>
        /// Found among the children on first read; while none exists, each read searches again.
        /// </summary>
        private UpgradeTimer Timer
        {
            get
            {
                if (_timer == null)
                {
                    _timer = GetComponentInChildren<UpgradeTimer>();
                }

                return _timer;
            }
        }

        /// <summary>
        /// False when no action is resolved.
        /// </summary>
        public bool IsOnCooldown
        {
            get { return MyAction != null && MyAction.IsOnCooldown; }
        }

        public override EDescriptionState DescriptionState
        {
            get
            {
                return isAction ? _descriptionState : EDescriptionState.Available;
            }
        }

        /// <summary>
        /// Returns the uppercased name taken from the person descriptor that TitlePersonType picks,
        /// or from the action's own descriptor when it picks None; returns null without a resolved
        /// action.
        /// </summary>
        public override string Title
        {
            get
            {
                if (MyAction != null)
                {
                    EPersonType personTypeFromDescriptor = TitlePersonType();

                    string abilityName = (personTypeFromDescriptor == EPersonType.None) ?
                        MyAction.descriptor.DisplayedName :
                        GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(personTypeFromDescriptor).DisplayedName;

                    return abilityName.ToUpper();
                }

                return null;
            }
        }

        /// <summary>
        /// Unlock entries use unlockingPersonType and Upgrade entries use promotingToUnitType; any
        /// other case returns EPersonType.None.
        /// </summary>
        private EPersonType TitlePersonType()
        {
            EPersonType personTypeFromDescriptor = EPersonType.None;
            ActionDescriptor descr = MyAction.descriptor;
            ECategoryEntry categoryEntry = CategoryEntry;

            if (categoryEntry == ECategoryEntry.Unlock && descr.unlockingPersonType != EPersonType.None)
            {
                personTypeFromDescriptor = descr.unlockingPersonType;
            }
            else if (categoryEntry == ECategoryEntry.Upgrade && descr.promotingToUnitType != EPersonType.None)
            {
                personTypeFromDescriptor = descr.promotingToUnitType;
            }

            return personTypeFromDescriptor;
        }

        public override string Description
        {
            get
            {
                if (MyAction != null)
                {
                    return MyAction.descriptor.GetMechanicDescription;
                }

                return null;
            }
        }

        public override MainStatisticsData MainStatisticsData
        {
            get
            {
                return MyAction != null ? MyAction.MainStatisticsData : null;
            }
        }

        public override StatisticsData StatisticsData
        {
            get { return MyAction != null ? MyAction.StatisticsData : null; }
        }

        /// <summary>
        /// Money and flat faith costs are multiplied by CastersCount when the action is cast by the
        /// group, so a 50 money cost with 3 capable actors gives 150. A faith percentage threshold
        /// above zero replaces the flat faith cost and is never multiplied. Returns null when
        /// neither cost is positive.
        /// </summary>
        public override CostData CostData
        {
            get
            {
                if (MyAction != null)
                {
                    int? moneyCost = null;
                    int? faithCost = null;
                    bool hasPercentageFaith;

                    int cost = MyAction.moneyCost;
                    if (cost > 0)
                    {
                        moneyCost = (MyAction.shouldBeCastByGroup) ? cost * CastersCount : cost;
                    }

                    // The percentage flag is passed to CostData as read, even when the threshold
                    // is zero and the flat faith cost was used.
                    hasPercentageFaith = MyAction.UsesFaithPercentage;
                    int faithPercentageThreshold = MyAction.FaithPercentageThreshold;
                    if (hasPercentageFaith && faithPercentageThreshold > 0)
                    {
                        faithCost = faithPercentageThreshold;
                    }
                    else
                    {
                        int faithFlatCost = MyAction.faithCost;
                        if (faithFlatCost > 0)
                        {
                            faithCost = faithFlatCost * (MyAction.shouldBeCastByGroup ? CastersCount : 1);
                        }
                    }

                    if (moneyCost != null || faithCost != null)
                    {
                        return new CostData(moneyCost, faithCost, hasPercentageFaith);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Counts actors in the local player's current selection, read fresh rather than through
        /// the cached SelectedSquad.
        /// </summary>
        private int CastersCount
        {
            get
            {
                return LocalPlayer.SelectedSquad.CountActorsForAction(actionType);
            }
        }

        /// <summary>
        /// Available buttons get a duration label from AvailableLabelData. Other states show
        /// _lockedReason, plus the remaining cooldown only when the state is OnCooldown. Returns
        /// null without a resolved action.
        /// </summary>
        public override LabelData LabelData
        {
            get
            {
                LabelData labelData = null;

                if (MyAction != null)
                {
                    if (_descriptionState == EDescriptionState.Available)
                    {
                        labelData = AvailableLabelData();
                    }
                    else
                    {
                        float? cooldown = null;
                        if (_descriptionState == EDescriptionState.OnCooldown)
                        {
                            cooldown = MyAction.MyCooldown.TimeToAvailable;
                        }

                        labelData = new LabelData(_lockedReason, cooldown);
                    }
                }

                return labelData;
            }
        }

        /// <summary>
        /// Comparing against Single.Epsilon treats any non-zero time as set. Skills show their
        /// cooldown length only while not cooling down. Upgrades get a key only when the descriptor
        /// is a Promotion, so other upgrades return null even though they have a duration.
        /// </summary>
        private LabelData AvailableLabelData()
        {
            string translationKey = null;
            float? duration = null;

            switch (CategoryEntry)
            {
                case ECategoryEntry.Skill:
                    if (Math.Abs(MyAction.cooldownTime) > Single.Epsilon && !IsOnCooldown)
                    {
                        translationKey = "Condition|CooldownDuration";
                        duration = MyAction.cooldownTime;
                    }
                    break;
                case ECategoryEntry.Upgrade:
                    if (Math.Abs(MyAction.durationTime) > Single.Epsilon)
                    {
                        if (actionDesc.typeForTranslations == BaseDescriptor.DescriptorTypeForTranslations.Promotion)
                        {
                            translationKey = "Condition|AnointmentTime";
                        }
                        duration = MyAction.durationTime;
                    }
                    break;
                default:
                    break;
            }

            return (translationKey == null) ? null : new LabelData(translationKey, duration);
        }

        public override string Shortcut
        {
            get
            {
                return (shortcutText != null) ? shortcutText.text : null;
            }
        }

        /// <summary>
        /// Comes from the serialized actionDesc, not from the resolved action's descriptor.
        /// </summary>
        protected override ECategoryEntry CategoryEntry
        {
            get { return actionDesc.categoryEntry; }
        }

        /// <summary>
        /// The three action types whose tutorial highlight, while the skills tutorial flag is on,
        /// is dismissed by a click in ButtonDown instead of by hovering.
        /// </summary>
        private bool IsTutorialSkill
        {
            get
            {
                return (actionType == ActionBase.PossibleActions.AreaConvertAction ||
                        actionType == ActionBase.PossibleActions.PromoteToFighterAction ||
                        actionType == ActionBase.PossibleActions.PlaceTurretAction);
            }
        }
        #region Life cycle

        /// <summary>
        /// For action buttons, the icon becomes the Selectable target graphic, and the
        /// squad-changed callback is registered only in play mode. upgradeKeyCode is overwritten
        /// with Alpha1 regardless of the inspector value.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (isAction)
            {
                targetGraphic = iconImage;
            }

            if (Application.isPlaying && isAction)
            {
                _onDeinitialize += SelectedSquad.RegisterOnSquadChanged(UpdateMyAction);
            }

            upgradeKeyCode = KeyCode.Alpha1;
        }

        /// <summary>
        /// Set binds the timer and refreshes the state, then UpdateMyAction re-resolves the action
        /// and re-subscribes to the events that OnDisable dropped. If a tutorial was running when
        /// the button was disabled, the detail panel is blocked again.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (Application.isPlaying && isAction)
            {
                Set();
                UpdateMyAction();

                if (_skillTutorialInProgress)
                {
                    BlockDetailPanel();
                }
            }
        }

        /// <summary>
        /// Hands the child UpgradeTimer to the action, clears it when the action is ready, then
        /// runs one state check.
        /// </summary>
        void Set()
        {
            if (MyAction != null)
            {
                if (Timer != null)
                {
                    MyAction.Timer = Timer;
                    if (!MyAction.IsOnCooldown)
                    {
                        Timer.SetTime(0f);
                    }
                }
                CheckIfShouldBeDisabled();
            }
        }

        /// <summary>
        /// Listens for cooldown end on the acting map object and for execution on the action; both
        /// re-resolve the action. Each call must be matched by UnRegisterFromEvents on the same
        /// action.
        /// </summary>
        private void RegisterOnEvents()
        {
            if (MyAction != null)
            {
                MyAction.ActingOnMapObject.RegisterOnCooldownFinished(UpdateMyAction);
                MyAction.RegisterOnActionExecuted(ActionExecuted);
            }
        }

        private void ActionExecuted()
        {
            UpdateMyAction();
            OnActionExecuted?.Invoke();
        }

        /// <summary>
        /// Unsubscribes from the old action before replacing it, so handlers never stay attached to
        /// an action the button no longer shows. Re-querying picks whichever squad member's action
        /// now has the shortest cooldown, for example after one caster's cooldown ends.
        /// </summary>
        private void UpdateMyAction()
        {
            UnRegisterFromEvents();

            MyAction = SelectedSquad.GetActionWithShortestCooldown(actionType);

            if (MyAction != null && !MyAction.IsOnCooldown)
            {
                Timer.SetTime(0f);
            }

            SetProperColors();
            RegisterOnEvents();
        }
        #endregion

        #region Colors
        /// <summary>
        /// ColorBlock is a struct, so the modified copy only takes effect once it is assigned back
        /// to colors.
        /// </summary>
        private void SetProperColors(bool disabledByCooldown = false)
        {
            ColorBlock colors = GetCurrentColors(disabledByCooldown);
            this.colors = colors;
        }

        /// <summary>
        /// Starts from the current block so disabledColor, fadeDuration and the multiplier are
        /// kept, then swaps normal, highlighted and pressed for the palette of buttonState. When
        /// disabledByCooldown is set, the disabled palette uses the cooldown color as its idle
        /// color.
        /// </summary>
        private ColorBlock GetCurrentColors(bool disabledByCooldown = false)
        {
            ColorBlock colors = this.colors;
            Color normal = colors.normalColor;
            Color highlighted = colors.highlightedColor;
            Color pressed = colors.pressedColor;

            switch (buttonState)
            {
                case ButtonState.Available:
                    normal = Colors.availableIdle;
                    highlighted = Colors.availableMouseover;
                    pressed = Colors.availablePressed;
                    break;
                case ButtonState.Selected:
                    normal = Colors.selectedIdle;
                    highlighted = Colors.selectedMouseover;
                    pressed = Colors.selectedPressed;
                    break;
                case ButtonState.Unavailable:
                case ButtonState.Blocked:
                    normal = disabledByCooldown ? Colors.cooldown : Colors.disabledIdle;
                    highlighted = Colors.disabledMouseover;
                    pressed = Colors.disabledPressed;
                    break;
            }

            ColorBlock newColors = this.colors;
            newColors.normalColor = normal;
            newColors.highlightedColor = highlighted;
            newColors.pressedColor = pressed;
            return newColors;
        }

        /// <summary>
        /// After the base tints the icon, the same state color is cross-faded onto the frame,
        /// hotkey and mouseover images, with no fade when instant is true. States not listed use
        /// white.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            if (isAction)
            {
                Color color = Color.white;
                switch (state)
                {
                    case Selectable.SelectionState.Normal:
                        color = colors.normalColor;
                        break;
                    case Selectable.SelectionState.Highlighted:
                        color = colors.highlightedColor;
                        break;
                    case Selectable.SelectionState.Pressed:
                        color = colors.pressedColor;
                        break;
                    case Selectable.SelectionState.Disabled:
                        color = colors.disabledColor;
                        break;
                }

                float duration = instant ? 0f : colors.fadeDuration;
                frameImage.CrossFadeColor(color, duration, true, true);
                hotkeyBg.CrossFadeColor(color, duration, true, true);
                mouseoverBg.CrossFadeColor(color, duration, true, true);

                // The mouseover background is shown only while Highlighted, and its color is set
                // directly so it appears in the right tint at once.
                bool shouldBeEnable = (state == Selectable.SelectionState.Highlighted);
                if (shouldBeEnable)
                {
                    mouseoverBg.color = color;
                }
                mouseoverBg.gameObject.SetActive(shouldBeEnable);
            }
        }

        #endregion

        private void UnRegisterFromEvents()
        {
            if (MyAction != null)
            {
                MyAction.ActingOnMapObject.UnRegisterOnCooldownFinished(UpdateMyAction);
                MyAction.UnRegisterOnActionExecuted(ActionExecuted);
            }
        }

        /// <summary>
        /// Polls every frame, so lock, resource and cooldown changes appear without any event from
        /// the action.
        /// </summary>
        private void Update()
        {
            if (isAction)
            {
                SetAutoCastState();

                if (MyAction != null)
                {
                    CheckIfShouldBeDisabled();

                    if (MyAction.ActingOnMapObject != null)
                    {
                        UpdateCooldown();
                    }
                }
            }
        }

        private void SetAutoCastState()
        {
            if (MyAction != null && MyAction.ActingOnMapObject is PersonObject)
            {
                PersonObject person = (PersonObject)MyAction.ActingOnMapObject;
                _isAutoCastOn = person.actionSettings.CheckIfAutoCastOn(this);
            }
        }

        /// <summary>
        /// Checks in order: the global unlock-all flag, then lock, then cooldown, then missing
        /// resources; SetEnabled runs only when none of these applies. A locked action takes its
        /// ButtonState and description state from LockedReason, while cooldown and resource
        /// shortages keep the local Unavailable.
        /// </summary>
        private void CheckIfShouldBeDisabled()
        {
            EDescriptionState previousDescriptionState = _descriptionState;

            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.playerHasUnlockedAllSkillsAndRemoveCooldowns)
            {
                SetEnabled();
            }
            else
            {
                shouldBeDisabled = false;
                ButtonState buttonState = ButtonState.Unavailable;
                EDescriptionState descState;

                if (MyAction.IsLocked)
                {
                    _lockedReason = MyAction.LockedReason(out buttonState, out descState);
                    SetDisabled(false);
                    this.buttonState = buttonState;
                    SetDescriptorState(descState);
                }
                else
                {
                    if (MyAction.IsOnCooldown)
                    {
                        _lockedReason = "Condition|Cooldown";
                        SetDisabled(true);
                        this.buttonState = buttonState;
                        SetDescriptorState(EDescriptionState.OnCooldown);
                    }
                    else if (!MyAction.HasSufficientResourcesToExecute())
                    {
                        // Faith-threshold blocking gets its own key and any other shortage is
                        // reported as insufficient funds; the description state comes from
                        // InsufficiencyResourcesCheck in both cases.
                        if (MyAction.IsBlockedByFaithThreshold)
                        {
                            _lockedReason = "Condition|FaithThreshold";
                        }
                        else
                        {
                            _lockedReason = "Condition|InsufficientFunds";
                        }

                        SetDisabled(false);
                        this.buttonState = buttonState;
                        descState = MyAction.InsufficiencyResourcesCheck();
                        SetDescriptorState(descState);
                    }

                    if (!shouldBeDisabled)
                    {
                        SetEnabled();
                    }
                }
            }

            // The highlight is re-evaluated only when the state enters or leaves Available, since
            // ShouldHighlightBeActive depends only on Available; a change from OnCooldown to
            // Blocked triggers nothing.
            if (_descriptionState != previousDescriptionState)
            {
                if (_descriptionState == EDescriptionState.Available || previousDescriptionState == EDescriptionState.Available)
                {
                    UpdateTutorialHighlight();
                }
            }
        }

        /// <summary>
        /// Feeds the timer the fraction of cooldown left: 3 seconds left of a 12-second cooldown
        /// gives 0.25. Nothing is written once the cooldown ends; UpdateMyAction and Set reset the
        /// timer to 0.
        /// </summary>
        public void UpdateCooldown()
        {
            if (MyAction.IsOnCooldown)
            {
                Cooldown cooldown = MyAction.MyCooldown;
                Timer.SetTime(cooldown.timeLeft / cooldown.forAction.cooldownTime);
            }
        }

        /// <summary>
        /// Plays the press feedback, adds a UI profiler marker and raises onClick, just as a click
        /// would.
        /// </summary>
        public void Press()
        {
            if (!this.IsActive() || !IsInteractable())
                return;

            StartCoroutine(ButtonClicked());
            UISystemProfilerApi.AddMarker("Button.onClick", this);
            onClick.Invoke();
        }

        /// <summary>
        /// Always true, so Press is never stopped by it and Selectable never enters its Disabled
        /// state; unavailability shows only through the palette.
        /// </summary>
        public override bool IsInteractable()
        {
            return true;
        }

        public bool CanBeClicked()
        {
            bool minimumRequirements = (buttonState == ButtonState.Available || buttonState == ButtonState.Selected);
            return minimumRequirements;
        }

        /// <summary>
        /// Caches the ButtonShortcut that SetShortcut relies on, and leaves the description state
        /// at Blocked until the next state check.
        /// </summary>
        public void SetInfo(Sprite icon, ActionBase.PossibleActions type)
        {
            buttonShortcut = GetComponent<ButtonShortcut>();
            iconImage.sprite = icon;
            actionType = type;
            UpdateTutorialHighlight();
            _descriptionState = EDescriptionState.Blocked;
        }

        /// <summary>
        /// OpenAdvancedUpgradesAction never gets a highlight, and listeners are notified only for
        /// tech promotions.
        /// </summary>
        internal void UpdateTutorialHighlight()
        {
            if (tutorialHighlight != null && actionType != ActionBase.PossibleActions.OpenAdvancedUpgradesAction)
            {
                bool highlightActive = ShouldHighlightBeActive();
                tutorialHighlight.SetActive(highlightActive);

                if (actionDesc.isTechPromotion)
                {
                    OnTutorialHighlightChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Reads _myAction directly so the check never triggers the lazy lookup. The highlight
        /// requires a Skill, Unlock or Upgrade entry in the Available state, a visible action, and
        /// user progress that still wants the highlight for this action type.
        /// </summary>
        internal bool ShouldHighlightBeActive()
        {
            if (_myAction != null)
            {
                var categoryEntry = CategoryEntry;
                bool correctCategory = (categoryEntry == ECategoryEntry.Skill ) || (categoryEntry == ECategoryEntry.Unlock) || (categoryEntry == ECategoryEntry.Upgrade);
                bool isAvailable = _descriptionState == EDescriptionState.Available && IsVisible;
                bool result = (correctCategory && isAvailable && CGC.i.userProgress.ShouldShowTutorialHighlight(actionType));

                return result;
            }

            return false;
        }

        /// <summary>
        /// Needs buttonShortcut from SetInfo. The label shows the enum name, for example Alpha1
        /// rather than 1.
        /// </summary>
        public void SetShortcut(KeyCode shortcut)
        {
            buttonShortcut.OnWhatKeycodeToReact = shortcut;
            shortcutText.text = shortcut.ToString();
        }

        public void SetIcon(Sprite icon)
        {
            iconImage.sprite = icon;
        }


        private void SetEnabled()
        {
            // Selected takes precedence when the action is currently selected.
            buttonState = MyAction.IsSelected ? ButtonState.Selected : ButtonState.Available;
            SetDescriptorState(EDescriptionState.Available);
            SetProperColors();
        }

        private void SetDisabled(bool disabledByCooldown = false)
        {
            shouldBeDisabled = true;
            SetProperColors(disabledByCooldown);
        }

        private void SetDescriptorState(EDescriptionState overridedState)
        {
            _descriptionState = overridedState;
        }

        #region Pointing methods

        /// <summary>
        /// Previews the action's area only for an unlocked action and only when no action is
        /// already activated. Without an action, the detail panel shows the squad's Dominant
        /// instead. Hovering dismisses the highlight except for tutorial skills while the tutorial
        /// flag is on, which wait for a click in ButtonDown.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (_myAction != null && !_myAction.IsLocked)
            {
                if (LocalPlayer.ActivatedAction == null)
                {
                    ToggleAreaOfAction(true);
                }
            }

            if (MyAction == null)
            {
                CGC.i.uiController.detailPanel.Show(LocalPlayer.SelectedSquad.Dominant);
            }
            if (!CGC.i.PersonPanelControl.hackCheckIfTutorialOnSkillsIsOn || !IsTutorialSkill)
            {
                TryDisableTutorialHighlight();
            }
        }

        /// <summary>
        /// Records the highlight as shown in user progress, then lets UpdateTutorialHighlight
        /// re-evaluate it.
        /// </summary>
        private void TryDisableTutorialHighlight()
        {
            bool tutorialHighActive = tutorialHighlight != null && tutorialHighlight.activeSelf;
            if (tutorialHighActive)
            {
                CGC.i.userProgress.TutorialHighlightShown(actionType);
                UpdateTutorialHighlight();
            }
        }

        private void ToggleAreaOfAction(bool shouldShow)
        {
            if (MyAction != null)
            {
                MyAction.OnButtonHoverActionArea(shouldShow);
            }
        }

        /// <summary>
        /// Leaves the preview alone while an action is activated, matching the condition in
        /// OnPointerEnter.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (LocalPlayer.ActivatedAction == null)
            {
                ToggleAreaOfAction(false);
            }
        }

        /// <summary>
        /// Selection happens on release of the left button. A second release within 0.2 seconds on
        /// a non-instant action moves to the caster without choosing it: releases at 10.00 and
        /// 10.15 trigger it, releases at 10.00 and 10.30 don't.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                base.OnPointerDown(eventData);

                if (isAction)
                {
                    ToggleAreaOfAction(false);
                    LocalPlayer.SelectAction(actionType);

                    // Unity refuses to start coroutines on inactive objects, hence the check.
                    if (gameObject.activeInHierarchy)
                    {
                        StartCoroutine(ButtonClicked());
                    }
                    if (MyAction != null && !MyAction.isInstantAction && CGC.time - _lastClick < 0.2f)
                    {
                        CGC.i.PersonManager.GotoPersonPositionButDontChoose(MyAction.ActingOnMapObject.gameObject);
                    }

                    // Updated on every left release, so three quick releases count as two double
                    // clicks.
                    _lastClick = CGC.time;
                }
            }
        }
        #endregion

        /// <summary>
        /// ButtonDown runs at once and ButtonUp runs 0.1 seconds later in scaled time.
        /// </summary>
        private System.Collections.IEnumerator ButtonClicked()
        {
            ButtonDown();
            yield return new WaitForSeconds(0.1f);
            ButtonUp();
        }

        private void ButtonUp()
        {
        }

        /// <summary>
        /// Locked actions play the error click. Otherwise, a tutorial skill under the tutorial flag
        /// has its highlight dismissed here. The detail panel is told about the interaction in both
        /// cases.
        /// </summary>
        private void ButtonDown()
        {
            if (MyAction != null && MyAction.IsLocked)
            {
                AudioControllerUI.AudioUIErrorClick();
            }
            else
            {
                if (CGC.i.PersonPanelControl.hackCheckIfTutorialOnSkillsIsOn && IsTutorialSkill)
                {
                    TryDisableTutorialHighlight();

                }
            }
            CGC.i.uiController.detailPanel.PlayerInteract(this);
        }

        /// <summary>
        /// The timer is reset only when the button is active and enabled.
        /// </summary>
        public void ResetCooldown()
        {
            interactable = true;

            if (isActiveAndEnabled)
            {
                Timer.SetTime(0f);
            }
        }

        #region Clean up
        /// <summary>
        /// Drops the action subscriptions and releases a blocked detail panel; OnEnable restores
        /// both.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if (isAction)
            {
                UnRegisterFromEvents();

                if (_skillTutorialInProgress)
                {
                    ReleaseDetailPanel();
                }
            }
        }

        /// <summary>
        /// Runs the delegate gathered in Awake, which stays null for non-action buttons and outside
        /// play mode.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (isAction && _onDeinitialize != null)
            {
                _onDeinitialize();
            }
        }
        #endregion

        /// <summary>
        /// Refreshes only after an action has been resolved, avoiding the lazy lookup.
        /// </summary>
        public void ForceUpdateState()
        {
            if (_myAction != null)
            {
                CheckIfShouldBeDisabled();
            }
        }

        /// <summary>
        /// Removes every subscriber at once.
        /// </summary>
        public void ClearOnActionExecuted()
        {
            OnActionExecuted = null;
        }

        /// <summary>
        /// The flag keeps the panel blocked across disable and enable cycles until FinishTutorial.
        /// </summary>
        public void StartTutorial()
        {
            _skillTutorialInProgress = true;
            BlockDetailPanel();
        }

        private void BlockDetailPanel()
        {
            CGC.i.uiController.detailPanel.SkillTutorialStarted();
        }

        public void FinishTutorial()
        {
            _skillTutorialInProgress = false;
            ReleaseDetailPanel();
        }

        private void ReleaseDetailPanel()
        {
            CGC.i.uiController.detailPanel.SkillTutorialEnd();
        }
    }
}
