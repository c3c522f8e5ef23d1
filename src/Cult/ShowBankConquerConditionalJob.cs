/*
 * When the local player owns no Mine building, points the main virtual camera at a focus building
 * and converts that building to the player's cult step by step. The focus is replaced by whatever
 * the focus placement spawns. The conversion coroutine repeats once per second until the building
 * belongs to the player's cult.
 */
namespace Cult
{
    using System.Collections;

    using Cinemachine;

    using UnityEngine;
    using UnityEngine.Events;

    public class ShowBankConquerConditionalJob : Job
    {
        public OnMapObject focusOn;
        public BuildingPlacement focusOnPlacement;

        private void Start()
        {
            focusOnPlacement.Register(OnFocusOnSpawned);
        }

        private void OnFocusOnSpawned(OnMapObject spawnedbuilding)
        {
            focusOn = spawnedbuilding;
        }

        public override void activate()
        {
            base.activate();
            if (focusOn != null)
            {
                // The camera move and the conversion happen only while the player has no Mine.
                if (!CGC.i.PlayersControler.localPlayer.Cult.buildings.Exists(x => x is Mine))
                {
                    if (CGC.i.mainCamera.GetComponentInChildren<CinemachineVirtualCamera>() != null)
                    {
                        CinemachineVirtualCamera mainVirtualCameraController = CGC.i.mainCamera.GetComponentInChildren<CinemachineVirtualCamera>();
                        mainVirtualCameraController.LookAt = focusOn.transform;
                        // The camera rig's parent is placed 40 units along x and 20 along z from
                        // the focus, keeping its current height.
                        mainVirtualCameraController.transform.parent.position = new Vector3(
                            focusOn.transform.position.x + 40,
                            mainVirtualCameraController.transform.parent.position.y,
                            focusOn.transform.position.z + 20);
                    }

                    StartCoroutine(ConvertingInTime());
                }
            }
        }

        private IEnumerator ConvertingInTime()
        {
            Cult playerCult = CGC.i.PlayersControler.localPlayer.Cult;
            // The loop ends only when the focus building belongs to the player's cult.
            while (focusOn.Cult != playerCult)
            {
                // Each pass tries to convert 21 percent of the maximum faith, truncated to an int.
                // With MaxContainingFaith 100, that is 21 per second.
                int convertingValue = (int)(0.21f * focusOn.MaxContainingFaith); //convert by 0.2t of max per sec. Should take five seconds.
                focusOn.TryPassiveConvert(playerCult, convertingValue);

                yield return new WaitForSeconds(1);
            }
        }
    }
}
