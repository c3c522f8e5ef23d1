/*
 * Ends a cutscene by restoring normal play. It optionally shows the HUD, hides the listed objects,
 * optionally centres on the prophet, re-enables the main camera and optionally unpauses. It then
 * clears the cutscene flag, re-enables quest world pointers, unregisters go-to-point jobs and
 * enables attacking waves, and base activation runs last.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Job = Cult.Job;

namespace Cult {
  public class CutsceneDeactivatorJob : Job {
    [ValidateInput(
      "ListValidation", "Required field!!!")]
    [Required]
    public List<GameObject> objectsToDeactivate;

    public bool centerOnProphet;

    public bool unPauseGame = true;
    public bool activateUI = true;

    public override void activate() {
      if (activateUI) {
        CGC.i.uiController.ShowHudUi();
      }

      foreach (var item in objectsToDeactivate) {
        if (item != null) {
          item.gameObject.SetActive(false);
        }
      }

      if (centerOnProphet) {
        CGC.i.PersonManager.goToProphet();
      }

      // The main camera is switched back on regardless of the flags.
      CGC.i.PersonManager.MainCam.gameObject.SetActive(true);

      if (unPauseGame) {
        CGC.i.StoryControler.UnPauseGameForCutscene();
      }

      DisableCutsceneSound();
      global::Cult.LevelBuilding.CutsceneController.instance.duringCutscene = false;
      List<Quest> activeQuests = CGC.i.StoryControler.activeQuests;
      foreach (Quest quest in activeQuests) {
        if (quest != null) {
          quest.SetWorldPointerActive(true);
        }
      }
      CGC.i.StoryControler.UnregisterAllGoToPointJobs();
      CGC.i.PersonManager.EnableAttackingWaves();
      base.activate();
    }

    private void DisableCutsceneSound() {
    }
  }
}
