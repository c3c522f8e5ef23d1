/*
 * Base for tutorial steps that first ask the player to select certain units and then show the
 * step's own text panel, pointer and hologram marker until a subclass decides the step is done.
 * Activation spawns one selection pointer per unit plus a selection text window. Each frame,
 * Update swaps between the selection hints and the main hints depending on whether every listed
 * unit is selected. Subclasses spawn the main hints through SpawnAndInitializePointers, may
 * refresh them in UpdateTutorial, and call FinishTutorial from CheckIfTutorialDone, which destroys
 * every spawned hint and activates the next job. Showing either group waits a configured delay in
 * a coroutine, while hiding is immediate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public abstract class TutorialJob : DisableableJob
    {
        /// <summary>
        /// Units the player must all have selected before the main hints appear; null entries are
        /// ignored, and an empty list counts as selected.
        /// </summary>
        public List<OnMapObject> unitsToSelect;
        public bool tutorialCompleted;
        protected GameObject _myText;
        protected GameObject _myPointer;
        protected GameObject _myHoloLocator;

        [SerializeField]
        protected TutorialTextWindowController.Type buttonType;
        [SerializeField]
        protected OnMapObject tutorialOnMapObject;
        [SerializeField]
        protected string message;
        [SerializeField]
        private Transform _whereToPutHoloLocator;
        [SerializeField]
        private bool _showText;
        [SerializeField]
        private bool _showPointer;
        [SerializeField]
        private bool _showHoloLocator;
        [SerializeField]
        private TutorialTextWindowController.Type _selectUnitsButtonType;
        [SerializeField]
        private string _selectUnitsMessage;

        public TutorialTextPlacement worldSpacePanelPlacement;
        public TutorialTextPlacement selectionPanelPlacement;

        /// <summary>
        /// One pointer per entry of unitsToSelect, created on activation; pointers whose followed
        /// object has died are destroyed and removed each frame.
        /// </summary>
        private readonly List<TutorialSelectionPointer> _selectionPointers =
            new List<TutorialSelectionPointer>();

        /// <summary>
        /// Starts true so that the hide requested right after the selection pointers are created is
        /// treated as a real change and not skipped.
        /// </summary>
        private bool _selectTutorialIsBeingShown = true;
        private GameObject _selectionTextWindow;
        /// <summary>
        /// Handles of the pending delayed toggles, cleared when a toggle finishes; a new toggle
        /// stops the pending one so only the latest request applies.
        /// </summary>
        private Coroutine _toggleMainTutorialAfterTimeCoroutine;
        private Coroutine _toggleSelectionTutorialAfterTimeCoroutine;
        /// <summary>
        /// Holds the requested state, not the applied one: during a show delay this already reads
        /// true while the objects are still hidden.
        /// </summary>
        private bool _mainTutorialIsBeingShown;
        private GameMechanicsParameters.GameMechanics _gameMechanics;

        [HideInInspector]
        public GameObject textPanelObjectForEditor;
        [HideInInspector]
        public GameObject selectionPanelObjectForEditor;

        protected TutorialJob() { }

        protected override bool ShouldActivateWhenLoading { get => true; }

        public bool ShowText { get => _showText; }
        /// <summary>
        /// Looked up from GameFlowController on first use and cached afterwards.
        /// </summary>
        protected GameMechanicsParameters.GameMechanics GameMechanics
        {
            get {
                if (_gameMechanics == null) {
                    _gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
                }

                return _gameMechanics;
            }
        }

        protected abstract void CheckIfTutorialDone();

        protected virtual void UpdateTutorial()
        {
        }

        /// <summary>
        /// Ignored once the tutorial is completed or already active. A disabled job skips creating
        /// hints and the show-tutorial check but still runs the base activation.
        /// </summary>
        public override void activate()
        {
            if (!tutorialCompleted && !activated)
            {
                if (!_jobDisabled)
                {
                    CreateSelectionPointers();
                    CheckIfShouldShowTutorial();
                }
                base.activate();
            }
        }

        /// <summary>
        /// Destroys all hints, sets the target's ShouldBeAutoTargeted to true, marks the tutorial
        /// completed, activates the next job and flags the job finished for save loading.
        /// </summary>
        public virtual void FinishTutorial()
        {
            DestroyPointers();
            if (tutorialOnMapObject != null)
            {
                tutorialOnMapObject.ShouldBeAutoTargeted = true;
            }
            tutorialCompleted = true;
            activateNext();
            _finishedForLoading = true;
        }

        /// <summary>
        /// Runs only between activation and completion. Example: with two units listed and one
        /// selected, the selection hints are requested and the main hints hidden; once both are
        /// selected the reverse happens and UpdateTutorial runs. CheckIfTutorialDone runs every
        /// frame either way.
        /// </summary>
        private void Update()
        {
            if (activated && !tutorialCompleted)
            {
                DestroyUnusedSelectionPointers();
                if (!CheckIfUnitsAreSelected())
                {
                    ToggleSelectionTutorial(true);
                    ToggleMainTutorial(false);
                }
                else
                {
                    ToggleSelectionTutorial(false);
                    ToggleMainTutorial(true);
                    UpdateTutorial();
                }
                CheckIfTutorialDone();
            }
        }

        /// <summary>
        /// Passes straight on to the next job when tutorials are turned off in the game mechanics,
        /// or when the local player has the one-shot skip flag, which is cleared here so only one
        /// tutorial is skipped.
        /// </summary>
        protected void CheckIfShouldShowTutorial()
        {
            if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.showTutorial)
            {
                activateNext();
            }

            if (CGC.i.PlayersControler.localPlayer.skipNextTutorial)
            {
                CGC.i.PlayersControler.localPlayer.skipNextTutorial = false;
                activateNext();
            }
        }

        /// <summary>
        /// For subclasses: spawns whichever hints the inspector flags enable, starting hidden, then
        /// configures the text panel only when textFollow is given and the pointer only when
        /// pointerFollow is given.
        /// </summary>
        protected void SpawnAndInitializePointers(Transform textFollow = null, Transform pointerFollow = null)
        {
            SpawnPointers();

            if (_myText != null && textFollow != null)
            {
                ConfigureTextPanel(_myText, textFollow);
            }

            if (_myPointer != null && pointerFollow != null)
            {
                ConfigurePointer(_myPointer, pointerFollow);
            }
        }

        /// <summary>
        /// Fills the panel with the translated message and the button type, and places it at the
        /// position of worldSpacePanelPlacement.
        /// </summary>
        private void ConfigureTextPanel(GameObject myText, Transform overridingTransformToFollow)
        {
            if (myText != null)
            {
                TutorialTextWindowController tutorialTextWindowController = myText.GetComponent<TutorialTextWindowController>();

                if (tutorialTextWindowController != null)
                {
                    tutorialTextWindowController.Initialize(GameFlowController.i.translationTool.GetText(message), buttonType);
                    tutorialTextWindowController.SetPosition(worldSpacePanelPlacement.transform.position);
                }
            }
        }

        /// <summary>
        /// An explicit follow target wins; otherwise the pointer follows tutorialOnMapObject, and
        /// with neither it is left uninitialized.
        /// </summary>
        private void ConfigurePointer(GameObject pointer, Transform overridingTransformToFollow)
        {
            if (pointer != null)
            {
                UIWorldSpaceObjectFollow uiWorldSpaceObjectFollow = pointer.GetComponent<UIWorldSpaceObjectFollow>();
                if (overridingTransformToFollow != null)
                {
                    uiWorldSpaceObjectFollow.Initialize(overridingTransformToFollow);
                }
                else if (tutorialOnMapObject != null)
                {
                    uiWorldSpaceObjectFollow.Initialize(tutorialOnMapObject.transform);
                }
            }
        }

        private void SpawnPointers()
        {
            if (_showText)
            {
                _myText = Instantiate(GameFlowController.i.PrefabsManager.UI.tutorialPanelWorldSpace);
            }

            if (_showPointer)
            {
                _myPointer = Instantiate(GameFlowController.i.PrefabsManager.UI.tutorialPointerWorldSpace);
            }

            if (_showHoloLocator && _whereToPutHoloLocator != null)
            {
                _myHoloLocator = Instantiate(GameFlowController.i.PrefabsManager.Particles.tutorialHoloLocator, _whereToPutHoloLocator);
            }

            // Marks the main hints as shown so the following toggle counts as a change and hides
            // them at once; Update shows them after the delay once the units are selected.
            _mainTutorialIsBeingShown = true;
            ToggleMainTutorial(false);
        }

        /// <summary>
        /// Destroys both the main hints and the selection hints, and empties the pointer list.
        /// </summary>
        private void DestroyPointers()
        {
            if (_myText != null)
            {
                Destroy(_myText);
            }

            if (_myPointer != null)
            {
                Destroy(_myPointer);
            }

            if (_myHoloLocator != null)
            {
                Destroy(_myHoloLocator);
            }

            foreach (TutorialSelectionPointer selectionPointer in _selectionPointers)
            {
                if (selectionPointer != null)
                {
                    Destroy(selectionPointer.gameObject);
                }
            }
            _selectionPointers.Clear();

            if (_selectionTextWindow != null)
            {
                Destroy(_selectionTextWindow.gameObject);
            }
        }

        private void DestroyUnusedSelectionPointers()
        {
            // Walks backwards so that removing an item does not shift the items still to be
            // visited.
            for (int i = _selectionPointers.Count - 1; i >= 0; i--)
            {
                TutorialSelectionPointer selectionPointer = _selectionPointers[i];
                if (selectionPointer != null && selectionPointer.IsFollowedObjectDead())
                {
                    Destroy(selectionPointer.gameObject);
                    _selectionPointers.Remove(selectionPointer);
                }
            }
        }

        private bool CheckIfUnitsAreSelected()
        {
            bool unitsSelected = true;
            for (int i = 0; i < unitsToSelect.Count; i++)
            {
                OnMapObject unit = unitsToSelect[i];
                // Stops at the first listed unit that exists and is not selected.
                if (unit != null && !unit.isSelected)
                {
                    unitsSelected = false;
                    break;
                }
            }

            return unitsSelected;
        }

        private void CreateSelectionPointers()
        {
            CreateTextWindow();

            for (int i = 0; i < unitsToSelect.Count; i++)
            {
                OnMapObject unit = unitsToSelect[i];
                GameObject spawnedPointer = Instantiate(GameFlowController.i.PrefabsManager.UI.tutorialSelectionPointer);
                TutorialSelectionPointer selectionPointer = spawnedPointer.GetComponent<TutorialSelectionPointer>();
                selectionPointer.Initialize(unit);
                _selectionPointers.Add(selectionPointer);
            }
            // Leaves the selection hints hidden; Update shows them after the delay if units still
            // need selecting.
            ToggleSelectionTutorial(false);
        }

        private void CreateTextWindow()
        {
            // Without units to select no window is created, and later toggles of it do nothing
            // because the reference stays null.
            if (unitsToSelect.Count > 0)
            {
                _selectionTextWindow = Instantiate(GameFlowController.i.PrefabsManager.UI.tutorialPanelWorldSpace);
                TutorialTextWindowController tutorialTextWindowController = _selectionTextWindow.GetComponent<TutorialTextWindowController>();
                tutorialTextWindowController.Initialize(GameFlowController.i.translationTool.GetText(_selectUnitsMessage), _selectUnitsButtonType);
                tutorialTextWindowController.SetPosition(selectionPanelPlacement.transform.position);
            }
        }

        /// <summary>
        /// Acts only when the requested state changes. Showing waits tutorialShowDelay; hiding uses
        /// zero delay, and because the coroutine then reaches no yield, the hide applies before
        /// StartCoroutine returns. Any pending coroutine is stopped first, so a late show cannot
        /// override a newer hide.
        /// </summary>
        private void ToggleSelectionTutorial(bool show)
        {
            if (_selectTutorialIsBeingShown != show)
            {
                _selectTutorialIsBeingShown = show;
                float delay = show ? GameFlowController.i.GameMechanicsParameters.timePeriods.tutorialShowDelay : 0.0f;
                if (_toggleSelectionTutorialAfterTimeCoroutine != null)
                {
                    StopCoroutine(_toggleSelectionTutorialAfterTimeCoroutine);
                }
                _toggleSelectionTutorialAfterTimeCoroutine =
                    StartCoroutine(ToggleSelectionTutorialAfterTime(delay, show));
            }
        }

        /// <summary>
        /// Same rule as ToggleSelectionTutorial, applied to the text panel, pointer and hologram
        /// marker.
        /// </summary>
        private void ToggleMainTutorial(bool show)
        {
            if (_mainTutorialIsBeingShown != show)
            {
                _mainTutorialIsBeingShown = show;
                float delay = show ? GameFlowController.i.GameMechanicsParameters.timePeriods.tutorialShowDelay : 0.0f;
                if (_toggleMainTutorialAfterTimeCoroutine != null)
                {
                    StopCoroutine(_toggleMainTutorialAfterTimeCoroutine);
                }
                _toggleMainTutorialAfterTimeCoroutine =
                    StartCoroutine(ToggleMainTutorialAfterTime(delay, show));
            }
        }

        private IEnumerator ToggleMainTutorialAfterTime(float delay, bool show)
        {
            // A zero or negative delay skips waiting entirely.
            if (delay > float.Epsilon)
            {
                yield return new WaitForSeconds(delay);
            }

            ToggleTutorialObject(_myText, show);
            ToggleTutorialObject(_myPointer, show);
            ToggleTutorialObject(_myHoloLocator, show);

            _toggleMainTutorialAfterTimeCoroutine = null;
        }

        private IEnumerator ToggleSelectionTutorialAfterTime(float delay, bool show)
        {
            if (delay > float.Epsilon)
            {
                yield return new WaitForSeconds(delay);
            }

            foreach (TutorialSelectionPointer selectionPointer in _selectionPointers)
            {
                selectionPointer.ToggleVisiblity(show);
            }
            ToggleTutorialObject(_selectionTextWindow, show);

            _toggleSelectionTutorialAfterTimeCoroutine = null;
        }

        /// <summary>
        /// Tolerates null, since any of the hint objects may not have been spawned.
        /// </summary>
        private void ToggleTutorialObject(GameObject objectToToggle, bool show)
        {
            if (objectToToggle != null)
            {
                objectToToggle.SetActive(show);
            }
        }

        /// <summary>
        /// Removes every hint spawned so far before the saved state is restored.
        /// </summary>
        public override void Load(ES3File reader)
        {
            DestroyPointers();
            base.Load(reader);
        }

        public void CreateWorldSpaceTextPlacement(string name)
        {
            worldSpacePanelPlacement = CreateTextPlacement(name);
        }

        public void CreateSelectionTextPlacement(string name)
        {
            selectionPanelPlacement = CreateTextPlacement(name);
        }

        /// <summary>
        /// Creates a child object at this job's position that holds a TutorialTextPlacement; the
        /// position of that object is later used to place a text panel.
        /// </summary>
        private TutorialTextPlacement CreateTextPlacement(string name)
        {
            GameObject newGameObject = new GameObject(name);
            newGameObject.transform.parent = transform;
            newGameObject.transform.position = transform.position;
            return newGameObject.AddComponent<TutorialTextPlacement>();
        }
    }
}
