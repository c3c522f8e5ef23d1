/*
 * Polls every 0.1 seconds until CGC.i's scene launcher reports AllReady, then, once, enables this
 * object's renderers when fog of war is on and disables them otherwise.
 */
using System.Collections;
using UnityEngine;


namespace Cult
{
  public class TurnOffWhenFoWIsOff : MonoBehaviour
  {
    void Start()
    {
      StartCoroutine(WaitForAllReady());
    }

    IEnumerator WaitForAllReady()
    {
      while (CGC.i == null || CGC.i.NetworkSceneLauncher == null || CGC.i.NetworkSceneLauncher.AllReady == false)
      {
        yield return new WaitForSeconds(0.1f);
      }

      Renderer[] renderers = transform.gameObject.GetComponentsInChildren<Renderer>();

      foreach (var r in renderers)
      {
        r.enabled = GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar;
      }
    }
  }
}
