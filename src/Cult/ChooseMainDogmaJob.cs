/*
 * After base activation, opens the main-dogma window and hands this job to its controller.
 * dogmaChosen is not written here.
 */
using UnityEngine;

namespace Cult {
  public class ChooseMainDogmaJob : Job {
    public bool dogmaChosen;

    public override void activate() {
      base.activate();
      CGC.i.uiController.ShowChoiceWindow(CGC.i.uiController.chooseMainDogmaController.gameObject);
      CGC.i.uiController.chooseMainDogmaController.SetInfo(this);
    }
  }
}
