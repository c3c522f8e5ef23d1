/*
 * Shows a two-option choice window and applies the option the player clicks. Activation opens the
 * window, fills in its translated texts, wires the two buttons to this job and blocks pausing. A
 * click unlocks that option's dogmas for free, sets that option's triggers to activate, hides the
 * window and resumes the game. It then removes the button listeners and allows pausing again.
 */
using System.Collections.Generic;
using Cult.LevelBuilding;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Cult {
  public class ChoiceWindowJob : Job {
    public string title;
    public string message;
    public string firstChoice;
    public string secondChoice;
    public Sprite picture;
    public List<Dogma.PossibleDogmas> firstChoiceUnlocks;
    public List<Dogma.PossibleDogmas> secondChoiceUnlocks;

    [Required]
    [ValidateInput(
      "OnBoolActivatedTriggerListValidation", "Required field!!!")]
    public List<OnBoolActivatedTrigger> firstChoiceTriggers;

    [Required]
    [ValidateInput("OnBoolActivatedTriggerListValidation",
      "Required field!!!")]
    public List<OnBoolActivatedTrigger> secondChoiceTriggers;

    private ChoiceWindowController _choiceWindowController;

    /// <summary>
    /// The controller is fetched from the UI controller on first use and cached after that.
    /// </summary>
    private ChoiceWindowController ChoiceWindowController {
      get {
        if (_choiceWindowController == null) {
          _choiceWindowController = CGC.i.uiController.choiceWindowController;
        }

        return _choiceWindowController;
      }
    }

    public override void activate() {
      base.activate();
      CGC.i.uiController.ShowChoiceWindow(ChoiceWindowController.gameObject);
      SetInfo();
      // Pausing stays blocked until Deinitialize runs after one of the buttons is pressed.
      CGC.i.uiController.CanPause = false;
    }

    public void UnlockFirstChoice() {
      UnlockChoice(firstChoiceUnlocks, firstChoiceTriggers);
      Deinitialize();
    }
    
    public void UnlockSecondChoice() {
      UnlockChoice(secondChoiceUnlocks, secondChoiceTriggers);
      Deinitialize();
    }

    /// <summary>
    /// Each dogma is unlocked with its window shown and its achievements granted before the
    /// triggers are flagged. Null triggers are skipped.
    /// </summary>
    private void UnlockChoice(List<Dogma.PossibleDogmas> choiceUnlocks, List<OnBoolActivatedTrigger> choiceTriggers) {
      DogmaManager dm = CGC.i.PlayersControler.localPlayer.DogmaManager;
      foreach (Dogma.PossibleDogmas dogma in choiceUnlocks) {
        dm.UnlockDogma(dogma, isFree: true, showWindow: true);
        dm.GrantDogmaAchievements(dogma);
      }

      foreach (OnBoolActivatedTrigger trigger in choiceTriggers) {
        if (trigger != null) {
          trigger.toActivate = true;
        }
      }
      
      ChoiceWindowController.gameObject.SetActive(false);
      CGC.i.uiController.Resume();
    }

    /// <summary>
    /// Choice and title texts are translated and upper-cased, but the description is only
    /// translated. The title is set only when the label exists and the title is not blank, so
    /// otherwise the earlier title text remains.
    /// </summary>
    public void SetInfo() {
      ChoiceWindowController.firstChoiceText.text =
        GameFlowController.i.translationTool.GetText(firstChoice).ToUpper();
      ChoiceWindowController.secondChoiceText.text =
        GameFlowController.i.translationTool.GetText(secondChoice).ToUpper();
      ChoiceWindowController.description.text = GameFlowController.i.translationTool.GetText(message);
      if (ChoiceWindowController.picture != null) {
        ChoiceWindowController.picture.sprite = picture;
      }

      if (ChoiceWindowController.title != null && !string.IsNullOrWhiteSpace(title)) {
        ChoiceWindowController.title.text = GameFlowController.i.translationTool.GetText(title).ToUpper();
      }

      // Each call adds one more listener to each button. Calling SetInfo twice before a click
      // would run the unlock twice.
      ChoiceWindowController.FirstChoiceButton.onClick.AddListener(() => { UnlockFirstChoice(); });
      ChoiceWindowController.SecondChoiceButton.onClick.AddListener(() => { UnlockSecondChoice(); });
    }

    /// <summary>
    /// RemoveAllListeners clears every runtime listener on both buttons, including any added by
    /// other code.
    /// </summary>
    private void Deinitialize() {
      ChoiceWindowController.FirstChoiceButton.onClick.RemoveAllListeners();
      ChoiceWindowController.SecondChoiceButton.onClick.RemoveAllListeners();
      CGC.i.uiController.CanPause = true;
    }
  }
}
