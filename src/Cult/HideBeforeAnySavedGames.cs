/*
 * Deactivates its object at start unless the player has progress recorded before the second
 * mission or at least one save slot exists.
 */
using UnityEngine;

namespace Cult {
    public class HideBeforeAnySavedGames : MonoBehaviour {

        private const string SECOND_MISSION_NAME = "Mission 2";

        void Start() {
            if (!(CGC.i.userProgress.MissionProgressBeforeMission(SECOND_MISSION_NAME) != null || SaveGameManager.Instance.AllSaveSlots.Count > 0)) {
                gameObject.SetActive(false);
            }
        }
    }
}
