using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Shows dogma, heresy and quest-completed notifications. The public methods queue a panel
    /// factory together with its icon on the notification queue. The queue later calls the factory,
    /// which instantiates a notification panel under receivedWindowParent and fills it with the
    /// local player's cult symbol and the icon. Awake registers this instance on CGC so other code
    /// can reach it.
    /// </summary>
    public class QuestsUIControler : MonoBehaviour
    {
        public Transform questPanelParent;
        public Transform receivedWindowParent;

        private void Awake()
        {
            // If several instances exist, the last one to wake replaces the earlier ones.
            CGC.i.QuestsUIControler = this;
        }

        public void SpawnDogmaReceived(Sprite dogmaIcon)
        {
            // Nothing is built now. The method group runs when the queue reaches this entry.
            CGC.i.notificationQueueManager.AddToNotificationQueue(SpawnDogmaReceivedPanel, dogmaIcon);
        }
        
        public void SpawnHeresy(Sprite dogmaIcon)
        {     
            CGC.i.notificationQueueManager.AddToNotificationQueue(SpawnHeresyPanel, dogmaIcon);
        }

        public void SpawnQuestCompleted(Sprite questIcon)
        {
            CGC.i.notificationQueueManager.AddToNotificationQueue(SpawnQuestCompletedPanel, questIcon);
        }

        private NotificationPanel SpawnDogmaReceivedPanel(Sprite dogmaIcon)
        {
            NotificationPanel panel = SpawnNotificationPanel(receivedWindowParent);
            // Each panel shows the local player's cult symbol next to the given icon.
            Sprite cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolSmall;
            panel.SetDogmaReceivedNotificationPanel(cultSymbol, dogmaIcon);
            return panel;
        }
        
        private NotificationPanel SpawnHeresyPanel(Sprite dogmaIcon)
        {
            NotificationPanel panel = SpawnNotificationPanel(receivedWindowParent);
            Sprite cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolSmall;
            panel.SetHeresyNotificationPanel(cultSymbol, dogmaIcon);
            return panel;
        }
        
        private NotificationPanel SpawnQuestCompletedPanel(Sprite questIcon)
        {
            // Plays when the panel is built, not when it is queued.
            AudioController.AudioVOQuestCompleted();
            
            NotificationPanel panel = SpawnNotificationPanel(receivedWindowParent);
            Sprite cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolSmall;
            panel.SetQuestCompletedNotificationPanel(cultSymbol, questIcon);
            return panel;
        }

        private NotificationPanel SpawnNotificationPanel(Transform parent)
        {
            NotificationPanel panel = Instantiate(GameFlowController.i.PrefabsManager.UI.notificationPanelPrefab, parent);
            // Activated in case the prefab is saved inactive.
            panel.gameObject.SetActive(true);
            return panel;
        }
    }
}
