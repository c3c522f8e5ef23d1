/*
 * Shows the local player's current selection: portrait, type label, two value bars, action buttons
 * placed in fixed slots, and live buff icons. Squad-change and dominant-selected events only set a
 * dirty flag, and Update turns that flag into a single RefreshUnitPanel call, which clears the
 * panel, fills bars, portrait and label, and rebuilds the buttons through UpdateActionsPanel.
 * Buttons come from a shared pool, are parented into slots and given shortcut keys, and promote
 * buttons hook their execution so the panel refreshes when a promotion starts and again when it
 * finishes or is cancelled. Unsubscribe actions for the current dominant collect in
 * CurrentSquadsDominantEventPool and run on each squad change, while long-lived subscriptions
 * collect in _onDeinitialize and run on destroy.
 */
using Cult;
using Cult.StateMachine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class PersonPanelControl : MonoBehaviour
    {
        /// <summary>
        /// Parents for placed buttons; a slot counts as free when it has no children, and its index
        /// also selects the shortcut binding through SkillButtonBySlotId.
        /// </summary>
        public Transform[] buttonSlots;
        public Image portraitEffect;
        public Image portraitImage;
        public Text typeText;
        public Text hpText;
        public Text faithText;
        public GameObject winPanel;
        public GameObject losePanel;
        public GameObject endPanel;

        public GameObject hpPanel;
        public GameObject faithPanel;

        public Image hpSlider;
        public Image hpSliderBg;
        public Image faithSlider;
        public Image faithSliderBg;

        /// <summary>
        /// Pool of every button the panel can show, filled through AddToButtons; hidden buttons are
        /// parked under abilities.
        /// </summary>
        public List<CultButton> buttons;

        public GameObject abilities;
        /// <summary>
        /// Chooses which descriptors pass the filter in UpdateActionsPanel: tech-promotion ones
        /// when true, all others when false; every ClearControlPanel resets it to false.
        /// </summary>
        public bool showSecondarySkillSet;

        /// <summary>
        /// Seconds the portrait glitch overlay stays visible after the last MakeGlitch call.
        /// </summary>
        public float glitchDelay = 1f;

        /// <summary>
        /// Tech-promotion buttons other than the exit button; their highlight state is rolled up
        /// onto _advancedUpgradeButton.
        /// </summary>
        private readonly List<CultButton> _advancedPromotesButtons = new List<CultButton>();
        private CultButton _advancedUpgradeButton;

        private GridLayoutGroup _abilitiesGlg;
        private Coroutine _delayedGlitchCor;
        private int actionIndex;
        private int strategyIndex;
        private int basicPromotionActionIndex;
        private int techPromotionActionIndex;
        /// <summary>
        /// Time of the previous CenterOnPicked call, used to detect a second click within 0.1
        /// seconds.
        /// </summary>
        private float lastClick;
        private ImageSliderLerper _firstBarLerper;
        private ImageSliderLerper _secondBarLerper;
        public GameObject buffInfoPanel;
        /// <summary>
        /// Buttons placed by the current build, kept so their OnActionExecuted handlers can be
        /// cleared before the next build.
        /// </summary>
        public List<CultButton> activeButtons;

        /// <summary>
        /// Buff icon instances, reused by position on each tick of VisualizeBuffs.
        /// </summary>
        public List<BuffInfo> buffInfoList;
        private Coroutine visualizeBuffsCoroutine;

        private Player _localPlayer;
        /// <summary>
        /// Cached on first access; Awake already reads it, so the players controller must exist
        /// before this component wakes.
        /// </summary>
        public Player LocalPlayer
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
        /// Unsubscribe actions for the current dominant's events; each squad change runs every
        /// action added so far.
        /// </summary>
        private event Action CurrentSquadsDominantEventPool;
        /// <summary>
        /// Teardown actions accumulated during Awake and run once from OnDestroy through
        /// Deinitialize.
        /// </summary>
        private Action _onDeinitialize;

        public Animator controlPanelAnimator;

        public bool hackCheckIfTutorialOnSkillsIsOn = false;

        private UserSettings.Shortcuts _userSettingsShortcuts;
        /// <summary>
        /// Cached on first access and read when buttons are assigned to slots.
        /// </summary>
        private UserSettings.Shortcuts UserSettingsShortcuts
        {
            get
            {
                if (_userSettingsShortcuts == null) _userSettingsShortcuts = GameFlowController.i.userSettings.shortcuts;
                return _userSettingsShortcuts;
            }
        }

        private ColorCoding.UI.BarsColors _barsColors;

        /// <summary>
        /// Cached on first access; only the grayed background color is used, when the panel is
        /// blanked.
        /// </summary>
        private ColorCoding.UI.BarsColors BarsColors
        {
            get
            {
                if (_barsColors == null) _barsColors = CGC.i.colorCoding.ui.barsColors;
                return _barsColors;
            }
        }

        /// <summary>
        /// Dominant type recorded at the last rebuild; TryToQueuePanelRefresh compares against it
        /// to skip rebuilds for a same-type selection.
        /// </summary>
        private EPersonType? _lastDominantType;
        /// <summary>
        /// Set by QueuePanelRefresh and consumed in Update, so several events within one frame lead
        /// to one rebuild.
        /// </summary>
        private bool _panelDirty;

        /// <summary>
        /// RegisterOnSquadChanged returns an unregister delegate that is stored in _onDeinitialize
        /// next to the settings unsubscribe, and the panel ends empty and blank until the first
        /// refresh.
        /// </summary>
        private void Awake()
        {
            _abilitiesGlg = abilities.GetComponent<GridLayoutGroup>();
            _firstBarLerper = new ImageSliderLerper(hpSlider);
            _secondBarLerper = new ImageSliderLerper(faithSlider);
            _onDeinitialize += LocalPlayer.SelectedSquad.RegisterOnSquadChanged(OnSquadChanged);
            GameFlowController.i.userSettings.OnSettingsChanged += OnKeyShortcutsChanged;
            _onDeinitialize += () =>
            {
                GameFlowController.i.userSettings.OnSettingsChanged -= OnKeyShortcutsChanged;
            };
            ClearControlPanel();
            SetPortraitPanelBlank();
        }

        /// <summary>
        /// Selecting a dominant only marks the panel dirty; the OnMapObject overload discards its
        /// argument.
        /// </summary>
        void Start()
        {
            CGC.i.PlayersControler.localPlayer.RegisterOnDominantSelected(QueuePanelRefresh);
        }

        private void QueuePanelRefresh(OnMapObject _)
        {
            QueuePanelRefresh();
        }

        internal void QueuePanelRefresh()
        {
            _panelDirty = true;
        }

        /// <summary>
        /// Only Controls or Editor changes rebuild the buttons, which reassigns each slot's
        /// shortcut from the current settings.
        /// </summary>
        private void OnKeyShortcutsChanged(ESetting setting)
        {
            if (setting == ESetting.Controls || setting == ESetting.Editor) UpdateActionsPanel();
        }

        /// <summary>
        /// Both bar lerpers advance every frame whether or not anything else changes.
        /// </summary>
        void Update()
        {
            _firstBarLerper.CustomUpdate();
            _secondBarLerper.CustomUpdate();

            if (_panelDirty)
            {
                // Cleared before the rebuild, so a refresh queued during RefreshUnitPanel takes
                // effect on the next frame.
                _panelDirty = false;
                RefreshUnitPanel();
            }
        }

        /// <summary>
        /// Records the dominant type before clearing, then fills the panel from the dominant; for a
        /// multi-member squad the label set from the dominant's name is overwritten with the squad
        /// label afterwards.
        /// </summary>
        private void RefreshUnitPanel()
        {
            var squad = LocalPlayer.SelectedSquad;
            _lastDominantType = squad.DominantType;
            ClearControlPanel();
            if (squad.IsAnySelected)
            {
                SetControlPanelFor(squad.Dominant);
                if (squad.IsMultiple)
                {
                    typeText.text = GameFlowController.i.translationTool.GetText(@"Unit|Squad|Name");
                }
                SetPortraitEffects();
            }
            else
            {
                SetPortraitPanelBlank();
            }
        }

        /// <summary>
        /// Unhooks the previous dominant's events before deciding whether a rebuild is needed.
        /// </summary>
        private void OnSquadChanged()
        {
            if (CurrentSquadsDominantEventPool != null) CurrentSquadsDominantEventPool();
            TryToQueuePanelRefresh();
        }

        /// <summary>
        /// Hides the portrait's grandparent container when portraits are deactivated in the
        /// mechanics settings.
        /// </summary>
        private void OnEnable()
        {
            CGC.i.PersonPanelControl = this;
            portraitImage.transform.parent.parent.gameObject.SetActive(!GameFlowController.i.GameMechanicsParameters.gameMechanics.deactivateUIPortraits);
        }

        private void OnDisable()
        {
            if (visualizeBuffsCoroutine != null)
            {
                StopCoroutine(visualizeBuffsCoroutine);
            }
        }

        /// <summary>
        /// Runs the teardown actions, then drops the delegate so a second OnDestroy invokes
        /// nothing.
        /// </summary>
        private void OnDestroy()
        {
            Deinitialize();
            _onDeinitialize = null;
        }

        /// <summary>
        /// Nothing happens while inactive. A rebuild is queued only if the dominant type changed, a
        /// building is selected, or the squad reports a state change; switching between two units
        /// of the same type with no state change keeps the current panel.
        /// </summary>
        private void TryToQueuePanelRefresh()
        {
            if (gameObject.activeInHierarchy)
            {
                var squad = LocalPlayer.SelectedSquad;
                if (squad.DominantType != _lastDominantType ||
                   squad.IsBuildingSelected ||
                   squad.IsStateChanged)
                {
                    QueuePanelRefresh();
                }
            }
        }

        /// <summary>
        /// Previous buttons are hidden and unhooked before activeButtons is emptied, since the list
        /// is the only record of what to unhook; the panel then returns to the primary set and
        /// UpdateActionsPanel refills activeButtons.
        /// </summary>
        private void ClearControlPanel()
        {
            DisableAllButtons();
            UnregisterButtonsFromEvents();
            activeButtons.Clear();
            showSecondarySkillSet = false;
            UpdateActionsPanel();
        }

        private void UnregisterButtonsFromEvents()
        {
            foreach (var button in activeButtons)
            {
                button.ClearOnActionExecuted();
            }
        }

        /// <summary>
        /// Reparenting under abilities empties every slot, which AssingActionButtonSlot relies on
        /// to find free slots.
        /// </summary>
        private void DisableAllButtons()
        {
            foreach (var button in this.buttons)
            {
                if (button != null)
                {
                    button.gameObject.SetActive(false);
                    button.transform.SetParent(abilities.transform);
                }
            }
        }

        /// <summary>
        /// The regex replaces each capital with itself, so the label is simply the uppercased name,
        /// for example "Guard" becomes "GUARD"; HacksForPersonObject runs last and may replace it.
        /// </summary>
        private void SetControlPanelFor(OnMapObject onMapObject)
        {
            SetBars(onMapObject);
            ResourceBuildingsHack(onMapObject);

            if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.deactivateUIPortraits)
            {
                portraitImage.color = Color.white;
                portraitImage.sprite = onMapObject.Face;
            }

            string name = onMapObject.DisplayedName;
            typeText.text = Regex.Replace(name, "[A-Z]", "$0").ToUpper();

            HacksForPersonObject(onMapObject);
        }

        /// <summary>
        /// Colors foreground and background alike and snaps both bars with no lerp; SetBarsValues
        /// is the animated counterpart for live updates.
        /// </summary>
        private void SetBars(OnMapObject onMapObject)
        {
            hpSlider.color = hpSliderBg.color = onMapObject.FirstBarColor;
            faithSliderBg.color = faithSlider.color = onMapObject.SecondBarColor;
            hpText.text = onMapObject.FirstBarText;
            faithText.text = onMapObject.SecondBarText;
            _firstBarLerper.InstantSetValue(onMapObject.FirstBarValue);
            _secondBarLerper.InstantSetValue(onMapObject.SecondBarValue);
        }

        /// <summary>
        /// Sets only texts and lerp targets, leaving colors unchanged, so an existing bar animates
        /// toward the new value.
        /// </summary>
        public void SetBarsValues(OnMapObject onMapObject)
        {
            hpText.text = onMapObject.FirstBarText;
            faithText.text = onMapObject.SecondBarText;
            _firstBarLerper.ValueToLerp = onMapObject.FirstBarValue;
            _secondBarLerper.ValueToLerp = onMapObject.SecondBarValue;
        }

        /// <summary>
        /// A resource building dominant pushes bar updates on resource changes; the matching
        /// unsubscribe waits in the pool until the next squad change.
        /// </summary>
        private void ResourceBuildingsHack(OnMapObject onMapObject)
        {
            if (onMapObject is ResourceBuilding building)
            {
                building.OnResourceChanged += UpdateResourceBar;
                CurrentSquadsDominantEventPool += () => { building.OnResourceChanged -= UpdateResourceBar; };
            }
        }

        /// <summary>
        /// The passed value is ignored; bar values are reread from the current dominant, and only
        /// while it is a ResourceBuilding.
        /// </summary>
        private void UpdateResourceBar(int value)
        {
            var squad = LocalPlayer.SelectedSquad;
            if (squad.IsAnySelected)
            {
                if (squad.Dominant is ResourceBuilding building)
                {
                    SetBarsValues(building);
                }
            }
        }

        /// <summary>
        /// Restarts the timer on each call, so rapid selections keep the overlay on for a full
        /// delay after the last one.
        /// </summary>
        public void MakeGlitch()
        {
            if (_delayedGlitchCor != null)
            {
                StopCoroutine(_delayedGlitchCor);
            }

            _delayedGlitchCor = StartCoroutine(DelayedGlitch(glitchDelay));
        }

        IEnumerator DelayedGlitch(float delay)
        {
            portraitEffect.gameObject.SetActive(true);
            yield return new WaitForSeconds(delay);
            portraitEffect.gameObject.SetActive(false);
            _delayedGlitchCor = null;
        }

        /// <summary>
        /// A ModelCitizen that belongs to a non-neutral cult is labelled as an Adept, and status
        /// icons run only when status visualization is enabled.
        /// </summary>
        private void HacksForPersonObject(OnMapObject onMapObject)
        {
            if (onMapObject is PersonObject po)
            {
                if (po.PersonType == EPersonType.ModelCitizen && !po.Cult.IsNeutral)
                {
                    typeText.text = GameFlowController.i.translationTool.GetText(@"Unit|Adept|Name");
                }

                if(GameFlowController.i.GameMechanicsParameters.gameMechanics.enableStatusVisualization)
                {
                    VisualizePortraitStatus(po);
                }
            }
        }

        /// <summary>
        /// The previous coroutine runs on CGC, so it is stopped there and its icons destroyed,
        /// giving the new person an empty icon list.
        /// </summary>
        private void VisualizePortraitStatus(PersonObject personObject)
        {
            if (visualizeBuffsCoroutine != null)
            {
                CGC.i.StopCoroutine(visualizeBuffsCoroutine);
                for (int i = buffInfoList.Count - 1; i >= 0; i--)
                {
                    Destroy(buffInfoList[i].gameObject);
                }
                buffInfoList.Clear();
            }

            visualizeBuffsCoroutine = CGC.i.StartCoroutine(VisualizeBuffs(personObject));
        }

        /// <summary>
        /// Rebuilds buttons for the dominant, only when it belongs to the local player's faction.
        /// Each of its action types is skipped if blocked by the map or a heresy, unless everything
        /// is unlocked; every visible pool button with that type is then placed if it matches the
        /// current set and the upgrade state, or regardless while on cooldown.
        /// </summary>
        public void UpdateActionsPanel()
        {
            ClearIndexes();
            DisableAllButtons();
            var gm = GameFlowController.i.GameMechanicsParameters.gameMechanics;
            Player player = CGC.i.PlayersControler.localPlayer;
            Squad squad = player.SelectedSquad;
            var mapSettings = CGC.i.mapSettings;
            OnMapObject dominantOne = squad.Dominant;
            // Counts as upgrading only while the upgrade state is active, not cancelled and not
            // finalizing.
            var isUpgrading = false;
            if (dominantOne is PersonObject personObject)
            {
                if (personObject.StateMachine.CurrentState is BeingUpgradedStateActive beingUpgradedStateActive
                    && !beingUpgradedStateActive.WasCancelled
                    && !beingUpgradedStateActive.duringFinalization)
                {
                    isUpgrading = true;
                }
            }

            if (dominantOne != null)
            {
                List<ActionBase.PossibleActions> possibleActions =
                    new List<ActionBase.PossibleActions>(dominantOne.MyActions.Select(action => action.actionType));

                if (dominantOne.Cult.IsLocalPlayerFaction)
                {

                    foreach (var action in possibleActions)
                    {
                        if (!gm.playerHasUnlockedAllSkillsAndRemoveCooldowns)
                        {
                            if (mapSettings.IsActionBlocked(action)) continue;
                            if (CGC.i.PlayersControler.localPlayer.Cult.IsHeresy(action)) continue;
                        }

                        foreach (var button in buttons)
                        {
                            var ad = button.actionDesc;
                            var sameActionType = action == button.actionType && button.IsVisible;
                            var sameType = showSecondarySkillSet == ad.isTechPromotion;
                            // While upgrading only CancelUpgradeAction buttons match, otherwise
                            // every button except that one; for example a unit mid-upgrade shows
                            // just the cancel button plus any buttons still cooling down.
                            var sameIsUpgradingState = isUpgrading == (ad.actionType == ActionBase.PossibleActions.CancelUpgradeAction);

                            if (sameActionType && ((sameType && sameIsUpgradingState) || button.IsOnCooldown))
                            {
                                // Configured only after a slot was actually claimed, so a rejected
                                // button stays hidden.
                                if (AssingActionButtonSlot(button, ad.actionButtonSlot)) ConfigureButton(button);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Any takes the first empty slot in array order, while an explicit position takes exactly
        /// its slot or fails; for example position 3 claims buttonSlots[2]. On success the shortcut
        /// becomes the first key bound to that slot index.
        /// </summary>
        private bool AssingActionButtonSlot(CultButton cultButton, ActionDescriptor.ActionButtonPosition actionDescActionButtonSlot)
        {
            int indexSlot = -1;
            if (actionDescActionButtonSlot == ActionDescriptor.ActionButtonPosition.Any)
            {
                for (var i = 0; i < buttonSlots.Length; i++)
                {
                    if (buttonSlots[i].childCount == 0)
                    {
                        indexSlot = i;
                        break;
                    }
                }
            }
            else
            {
                // Explicit slot values are 1-based: value 1 maps to buttonSlots[0], so
                // Any must not be passed down here.
                if (buttonSlots[(int)actionDescActionButtonSlot - 1].childCount != 0)
                {
                    // ResurrectInPeopleAction may lose a collision without an error log, but still
                    // returns false.
                    if (cultButton.actionDesc.actionType != ActionBase.PossibleActions.ResurrectInPeopleAction)
                        Debug.LogError(string.Format("More than one action try to acquire slot {0}", actionDescActionButtonSlot));
                    return false;
                }
                indexSlot = (int)actionDescActionButtonSlot - 1;
            }
            // Reached only for Any when every slot already holds a button.
            if (indexSlot == -1)
            {
                Debug.LogError("There is no slot available for action");
                return false;
            }
            cultButton.transform.SetParent(buttonSlots[indexSlot]);
            cultButton.SetShortcut(UserSettingsShortcuts.SkillButtonBySlotId(indexSlot).GetKeyCodeAtIndex(0));
            return true;
        }

        /// <summary>
        /// Zeroing the offsets stretches the button to fill its slot, and it is recorded so the
        /// next clear can unhook it.
        /// </summary>
        private void ConfigureButton(CultButton cultButton)
        {
            cultButton.gameObject.SetActive(true);
            var rt = cultButton.GetComponent<RectTransform>();
            rt.position = Vector3.zero;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            activeButtons.Add(cultButton);
            RegisterButtonOnEvents(cultButton);
        }
        
        /// <summary>
        /// Only Promote buttons get the handler, and it is cleared first so repeated builds do not
        /// stack it.
        /// </summary>
        private void RegisterButtonOnEvents(CultButton cultButton)
        {
            if (cultButton.MyAction.purposeType == ActionBase.Type.Promote)
            {
                cultButton.ClearOnActionExecuted();
                cultButton.OnActionExecuted += OnPromotionStarted;
            }
        }

        /// <summary>
        /// Unhooks all active buttons, then listens on the member being promoted; finishing and
        /// cancelling both route to OnPromotionFinished, which removes both subscriptions.
        /// </summary>
        private void OnPromotionStarted()
        {
            QueuePanelRefresh();
            UnregisterButtonsFromEvents();
            var squad = LocalPlayer.SelectedSquad;
            var person = squad.CurrentlyPromotedMember;
            if (person != null)
            {
                person.RegisterOnPromoted(OnPromotionFinished);
                person.onPromotionCancelled += OnPromotionFinished;
            }
        }

        private void OnPromotionFinished(OnMapObject promotedObject)
        {
            QueuePanelRefresh();
            promotedObject.UnregisterOnPromoted(OnPromotionFinished);
            promotedObject.onPromotionCancelled -= OnPromotionFinished;
        }

        /// <summary>
        /// Copies the portrait sprite into the overlay and starts the glitch; skipped when there is
        /// no overlay image.
        /// </summary>
        private void SetPortraitEffects()
        {
            var gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
            if (!gameMechanics.deactivateUIPortraits && portraitEffect != null)
            {
                portraitEffect.sprite = portraitImage.sprite;
                MakeGlitch();
            }
        }

        /// <summary>
        /// Portrait goes black, texts empty, backgrounds gray and both bars snap to zero;
        /// foreground colors are left as they were.
        /// </summary>
        private void SetPortraitPanelBlank()
        {
            portraitImage.sprite = null;
            portraitImage.color = Color.black;
            typeText.text = string.Empty;
            faithText.text = hpText.text = string.Empty;

            faithSliderBg.color = hpSliderBg.color = BarsColors.grayed;
            _firstBarLerper.InstantSetValue(0f);
            _secondBarLerper.InstantSetValue(0f);
        }

        /// <summary>
        /// Returns to the primary set through a queued refresh.
        /// </summary>
        public void ExitTechUpgradesPanel()
        {
            showSecondarySkillSet = false;
            QueuePanelRefresh();
        }

        private void ClearIndexes()
        {
            actionIndex = strategyIndex = basicPromotionActionIndex = techPromotionActionIndex = 0;
        }

        /// <summary>
        /// Moves to the dominant unless this is a second click within 0.1 seconds and the first
        /// member is a person; for example clicks at 5.00 and 5.05 on a person skip the second
        /// move. The click time updates whenever something is selected.
        /// </summary>
        public void CenterOnPicked()
        {
            Player player = CGC.i.PlayersControler.localPlayer;
            Squad squad = player.SelectedSquad;
            if (squad.IsAnySelected)
            {
                PersonObject personObject = squad.First as PersonObject;
                if ((CGC.time - lastClick > 0.1f) || personObject == null)
                {
                    CGC.i.PersonManager.GotoPersonPositionButDontChoose(squad.Dominant.gameObject);
                }

                lastClick = CGC.time;
            }
        }

        /// <summary>
        /// Runs until stopped, polling the person's modifiers every 0.05 seconds; resetBuffs
        /// discards all icons first.
        /// </summary>
        IEnumerator VisualizeBuffs(PersonObject pObj)
        {
            while (true)
            {
                if (pObj.resetBuffs)
                {
                    pObj.resetBuffs = false;
                    foreach (BuffInfo buffInfo in buffInfoList)
                    {
                        Destroy(buffInfo.gameObject);
                    }
                    buffInfoList.Clear();
                }

                // Icons are matched to displayed modifiers by position: with three icons and two
                // displayed modifiers, icons 0 and 1 are updated and icon 2 is trimmed.
                int index = 0;
                foreach (Modifier modifier in pObj.modifierController.modifiers)
                {
                    if (modifier != null && modifier.shouldBeDisplayed)
                    {
                        BuffInfo newBuffInfo;
                        if (index >= buffInfoList.Count)
                        {
                            newBuffInfo = Instantiate(GameFlowController.i.PrefabsManager.UI.buffInfo, buffInfoPanel.transform);
                            buffInfoList.Add(newBuffInfo);
                        }
                        else
                        {
                            newBuffInfo = buffInfoList[index];
                        }

                        newBuffInfo.SetInfo(modifier);
                        index++;
                    }
                }

                if (buffInfoList.Count - index > 0)
                {
                    // Trims to the number of displayed icons, destroying the surplus GameObjects
                    // before their list entries are dropped.
                    for (int i = buffInfoList.Count - 1; i >= index; i--)
                    {
                        Destroy(buffInfoList[i].gameObject);
                    }
                    buffInfoList.RemoveRange(index, buffInfoList.Count - index);
                }
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// Fixed keys for indexes 0 to 5; any other index returns KeyCode 0, which is KeyCode.None.
        /// </summary>
        private KeyCode SetActionShortcut(int index)
        {
            KeyCode shortcut = 0;
            switch (index)
            {
                case 0:
                    shortcut = KeyCode.R;
                    break;
                case 1:
                    shortcut = KeyCode.T;
                    break;
                case 2:
                    shortcut = KeyCode.Y;
                    break;
                case 3:
                    shortcut = KeyCode.F;
                    break;
                case 4:
                    shortcut = KeyCode.G;
                    break;
                case 5:
                    shortcut = KeyCode.H;
                    break;
            }

            return shortcut;
        }

        /// <summary>
        /// Fixed keys for indexes 0 to 2; any other index returns KeyCode.None.
        /// </summary>
        private KeyCode SetStrategyShortcut(int index)
        {
            KeyCode shortcut = 0;
            switch (index)
            {
                case 0:
                    shortcut = KeyCode.V;
                    break;
                case 1:
                    shortcut = KeyCode.B;
                    break;
                case 2:
                    shortcut = KeyCode.N;
                    break;
            }

            return shortcut;
        }

        /// <summary>
        /// Rebuilds immediately instead of queueing, because a queued refresh runs
        /// ClearControlPanel, which resets the flag to false.
        /// </summary>
        public void OpenTechUpgradesPanel()
        {
            showSecondarySkillSet = true;
            UpdateActionsPanel();
        }

        private void Deinitialize()
        {
            _onDeinitialize?.Invoke();
        }

        /// <summary>
        /// Tech-promotion buttons other than the exit button are also tracked for the roll-up
        /// highlight.
        /// </summary>
        public void AddToButtons(CultButton button)
        {
            buttons.Add(button);
            if (button.actionDesc.isTechPromotion && button.actionType != ActionBase.PossibleActions.ExitAdvancedUpgradesAction)
                _advancedPromotesButtons.Add(button);
        }

        /// <summary>
        /// Should follow all AddToButtons calls: it finds the open button once and subscribes only
        /// to buttons tracked at this point.
        /// </summary>
        public void InitializeAdvancedButtonEvents()
        {
            _advancedUpgradeButton = buttons.Find(button => button.actionType == ActionBase.PossibleActions.OpenAdvancedUpgradesAction);
            foreach (var advancedButton in _advancedPromotesButtons)
            {
                advancedButton.OnTutorialHighlightChanged += UpdateAdvancedUpgradeButton;
                advancedButton.OnActionAssigned += ForceUpdateAdvancedButton;
            }
        }

        /// <summary>
        /// The open button is highlighted when any tracked button wants a highlight for an action
        /// the map does not block.
        /// </summary>
        private void UpdateAdvancedUpgradeButton()
        {
            bool shouldShowHighlight = _advancedPromotesButtons.Any(button => button.ShouldHighlightBeActive() && !CGC.i.mapSettings.IsActionBlocked(button.actionType));
            _advancedUpgradeButton.tutorialHighlight.SetActive(shouldShowHighlight);
        }

        /// <summary>
        /// Refreshes each tracked button's state before recomputing the roll-up highlight, so the
        /// highlight reflects the updated states.
        /// </summary>
        public void ForceUpdateAdvancedButton()
        {
            foreach (CultButton button in _advancedPromotesButtons)
            {
                button.ForceUpdateState();
            }
            UpdateAdvancedUpgradeButton();
        }
    }
}
