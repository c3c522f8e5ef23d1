/*
 * Builds a debug button list at startup: each cheat spawns a copy of the button prefab under this
 * object, labels it through its child Text and wires its click to the cheat's action.
 */
using RentaTro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Cult {
    public class CheatButtons : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private Button buttonPrefab;

        private void Awake()
        {
            CreateNewCheatButton("Reset Achievements", ResetStatsAndAchievements);
        }
        private void CreateNewCheatButton(string buttonName, UnityAction action)
        {
            var newButton = Instantiate(buttonPrefab, this.transform);
            var newButtonChildText = newButton.GetComponentInChildren<Text>();
            newButtonChildText.text = buttonName;
            newButton.onClick.AddListener(action);
        }

        private void ResetStatsAndAchievements()
        {
            // Delegates to the achievements object on the shared manager instance.
            RentaTroManager.instance.achievements.ResetStatsAndAchievements();
        }
    } 
}
