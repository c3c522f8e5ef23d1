/*
 * Runs a dogma purchase window together with an idle timer that returns to the main menu.
 * DogmaTree tracks two tentative counters while the window is open. The first is the dogma points
 * left, which is the map's bought-dogma limit minus dogmas already bought. The second is the faith
 * tentatively spent. Both are mirrored into UI texts and gate the buy button through CanBuyDogma,
 * and SaveAll commits them to user progress and the local cult. RegisterDogmaEvents must fill
 * _dogmaItems before Initialize, because SetRequiredDogmas iterates that array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Cult
{
public class DogmaTree : MonoBehaviour {
    internal int alreadyUnlockedCount;

    /// <summary>
    /// Read from outside this class to close the window when ShowExitAlert finds nothing unsaved.
    /// </summary>
    [SerializeField] internal HeaderWindowControler headerWindowControler;
    [SerializeField] Text _dogmaPointsAvailable;
    [SerializeField] GameObject _exitAlertWindow;
    [SerializeField] GameObject _treesParent;

    private DogmaManager _dogmaManager = null;
    private DogmaWindowController _dogmaController = null;

    DogmaItem[] _dogmaItems;

    const int DOGMAS_PER_MISSION = 1;

    int _dogmaPointsAvailableValue;
    int _temporaryUsedFaith;

    public DogmaItem selectedDogma = null;

    [SerializeField] Button _buyDogmaButton;
    [SerializeField] Button _cancelButton;
    [SerializeField] Button _confirmButton;
    [SerializeField] Button _continueButton;

    [SerializeField] Text _faithText;

    Player _localPlayer;

    /// <summary>
    /// Resolves the local player lazily on first access and caches it for later buy checks.
    /// </summary>
    Player LocalPlayer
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
    /// Setting this redraws the faith label as remaining over max: with Faith 40, MaxFaith 100 and
    /// 15 used, it shows "25 / 100".
    /// </summary>
    public int TemporaryUsedFaith
    {
        get { return _temporaryUsedFaith; }

        set
        {
            _temporaryUsedFaith = value;
            var cult = CGC.i.PlayersControler.localPlayer.Cult;
            int maxFaith = cult.MaxFaith;
            int faith = cult.Faith - _temporaryUsedFaith;
            _faithText.text = string.Format("{0} / {1}", faith, maxFaith);
        }
    }
    public int DogmaPointsAvailableValue
    {
        get { return _dogmaPointsAvailableValue; }
        set
        {
            _dogmaPointsAvailableValue = value;
            _dogmaPointsAvailable.text = string.Format("{0}", _dogmaPointsAvailableValue);
        }
    }

    void Awake()
    {
        Initialize();
        // Both commit and revert hide their own buttons and bring back the continue button.
        _confirmButton.onClick.AddListener(DisableRevertAndConfirmButtons);
        _cancelButton.onClick.AddListener(DisableRevertAndConfirmButtons);
    }

    void DisableRevertAndConfirmButtons()
    {
        SetRevertAndConfirmButtons(false);
    }

    public void SetRevertAndConfirmButtons(bool active)
    {
        _cancelButton.gameObject.SetActive(active);
        _confirmButton.gameObject.SetActive(active);
        // Continue is shown exactly when cancel and confirm are hidden, so only one of the two
        // choices is on screen.
        _continueButton.gameObject.SetActive(!active);
    }

    void OnEnable()
    {
        selectedDogma = null;
        SetRevertAndConfirmButtons(false);
        // Points are recomputed on each opening: a limit of 5 with 2 already bought gives 3.
        DogmaPointsAvailableValue = CGC.i.mapSettings.boughtDogmaLimit - CGC.i.userProgress.boughtDogmasCount;
        // Assigning through the property, not the field, also refreshes the faith text.
        TemporaryUsedFaith = 0;
    }

    void OnDisable()
    {
        if (selectedDogma != null)
        {
            selectedDogma.HideDescription();
        }
        // Returns the selected item to its default state and clears the selection so the next
        // opening starts clean.
        DeselectSelectedDogma();
    }

    internal void RegisterDogmaEvents(DogmaManager dogmaManager)
    {
        CreateDogmaItemsList();
        foreach (var item in _dogmaItems)
        {
            item.RegisterEvents(dogmaManager);
        }
    }

    void CreateDogmaItemsList()
    {
        // Passing true also collects items on inactive children, so hidden branches of the tree
        // are included.
        _dogmaItems = GetComponentsInChildren<DogmaItem>(true);
    }

    void SetRequiredDogmas()
    {
        foreach (var item in _dogmaItems)
        {
            List<DogmaItem> unlockingDogmas = item.GetUnlockingDogmas();
            foreach (DogmaItem unlockingDogma in unlockingDogmas)
            {
                // Turns each item's list of dogmas it unlocks into the reverse link, so every
                // unlocked dogma knows which items it requires.
                unlockingDogma.AddRequiredDogma(item);
            }
        }
    }

    //button
    public void SaveAll()
    {
        _dogmaManager.SaveDogmas();
        // Stores how many points were consumed: a limit of 5 with 1 point left records 4 bought
        // dogmas.
        CGC.i.userProgress.boughtDogmasCount = CGC.i.mapSettings.boughtDogmaLimit - DogmaPointsAvailableValue;
        CGC.i.PlayersControler.localPlayer.Cult.SpendFaith(TemporaryUsedFaith);
        // Writes the field directly, bypassing the setter, so the faith label is not redrawn here.
        _temporaryUsedFaith = 0; //reset temp faith so if the same window is shown the spending will count properly
        foreach (var dogma in _dogmaItems)
        {
            if (dogma != null)
            {
                dogma.SaveStatus();
                AudioController.AudioSfxUIBuySelectedDogmas();
            }
        }
    }

    //button
    public void ResetSpending()
    {
        _dogmaManager.RevertDogmas();
    }

    public void ShowExitAlert()
    {
        // Opens the exit alert only when some dogmas were unlocked but not yet saved; otherwise
        // the window closes at once.
        if (_dogmaManager.GetDogmasUnlockedRecentlyCount() > 0)
        {
            _exitAlertWindow.SetActive(true);

        }
        else
        {
            headerWindowControler.CloseWindow();
        }
    }

    //button
    public void BuySelectedDogma()
    {
        if (selectedDogma != null)
        {
            selectedDogma.BuyDogma();
            // This method changes neither the point count nor the temporary faith itself, and it
            // hides the buy button until SetBuyButton shows it again.
            SetBuyButtonClickable(false);
            SetRevertAndConfirmButtons(true);
            AudioController.AudioSfxUIClickDogma();
        }
    }

    public void SetBuyButtonClickable(bool clickable)
    {
        _buyDogmaButton.gameObject.SetActive(clickable);
    }

    public void Initialize()
    {
        _dogmaController = GetComponent<DogmaWindowController>();
        _dogmaManager = _dogmaController.DogmaManager;
        // Reads _dogmaItems, so RegisterDogmaEvents has to have run before this is called from
        // Awake.
        SetRequiredDogmas();
        SetBuyButtonClickable(false);
    }

    public void ResetDogmaItemsStates()
    {
        foreach (var dogmaItem in _dogmaItems)
        {
            dogmaItem.SetDefaultState();
        }
    }

    internal void SelectDogma(DogmaItem dogmaItem)
    {
        DeselectSelectedDogma();
        selectedDogma = dogmaItem;
    }

    public void DeselectSelectedDogma()
    {
        if (selectedDogma != null)
        {
            selectedDogma.SetDefaultState();
            selectedDogma = null;
        }
    }

    /// <summary>
    /// With no argument it checks the current selection; if both the argument and the selection are
    /// null, the button is hidden.
    /// </summary>
    internal void SetBuyButton(DogmaItem dogmaItem = null)
    {
        bool showBuyButton = selectedDogma != null || dogmaItem != null;
        if (selectedDogma != null && dogmaItem == null)
        {
            dogmaItem = selectedDogma;
        }
        if (showBuyButton)
        {
            showBuyButton = CanBuyDogma(dogmaItem);
        }
        SetBuyButtonClickable(showBuyButton);
    }

    private bool CanBuyDogma(DogmaItem dogmaItem)
    {
        // The item must be buyable, and either cheats are on or faith after this cost stays at or
        // above zero with points left. With Faith 40, 15 used and a cost of 20, the result is 5
        // and the check passes; with a cost of 30 it fails.
        return dogmaItem.CanBeBought && ((LocalPlayer.Cult.Faith - TemporaryUsedFaith - dogmaItem.FaithCost >= 0 && !BuyLimitExceeded()) || GameFlowController.i.GameMechanicsParameters.enableCheats);
    }

    bool BuyLimitExceeded()
    {
        // Zero or negative points both count as exhausted.
        return DogmaPointsAvailableValue <= 0;
    }
}
}

/// <summary>
/// Sends the game back to the main menu when neither a key press nor mouse movement has been seen
/// for more than RESTART_TIME_LIMIT, as measured by Cult.CGC.time.
/// </summary>
public class ExpoGameRestarter : MonoBehaviour 
{
	const float RESTART_TIME_LIMIT = 300.0f;
	private float lastTimeGotInput = 0.0f;
	private Vector3 lastMousePosition;

	void Awake()
	{
		lastTimeGotInput = Cult.CGC.time;
	}

	void Update()
	{
		if (Input.anyKey)
		{
			lastTimeGotInput = Cult.CGC.time;
		}

		// A squared distance above 0.1 counts as movement, so the cursor must move more than about
		// 0.32 units between checks.
		if ((Input.mousePosition - lastMousePosition).sqrMagnitude > 0.1f)
		{
			lastMousePosition = Input.mousePosition;
			lastTimeGotInput = Cult.CGC.time;
		}

		if (Cult.CGC.time - lastTimeGotInput > RESTART_TIME_LIMIT)
		{
			// No flag stops this, so the call repeats every frame until new input resets the
			// timer.
			Cult.CGC.i.uiController.GoToMainMenuWithoutPopup();
		}
	}
}
