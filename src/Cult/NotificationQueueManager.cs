/*
 * Shows queued notifications one at a time. Callers enqueue a spawn delegate together with its
 * icon. Each frame, if no panel is showing, Update dequeues the oldest request, runs its delegate,
 * and keeps the returned panel to poll. Awake creates the queue and registers the manager on
 * CGC.i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
public class NotificationQueueManager : MonoBehaviour
{
    public delegate NotificationPanel NotificationSpawnDelegate(Sprite icon);

    private struct NotificationRequest {
        public NotificationRequest(NotificationSpawnDelegate spawnMethod, Sprite icon) {
            SpawnMethod = spawnMethod;
            Icon = icon;
        }
        public NotificationSpawnDelegate SpawnMethod { get; private set; }
        public Sprite Icon { get; private set; }
    }

    private Queue<NotificationRequest> _notificationQueue;
    private NotificationPanel _currentlyShownNotification;

    /// <summary>
    /// Nothing is spawned here. The delegate runs later, in Update, when its turn comes.
    /// </summary>
    public void AddToNotificationQueue(NotificationSpawnDelegate spawnMethod, Sprite icon) {
        _notificationQueue.Enqueue(new NotificationRequest(spawnMethod, icon));
    }

    /// <summary>
    /// Drops only the pending requests; a panel already on screen continues.
    /// </summary>
    public void ClearQueue() {
        _notificationQueue.Clear();
    }

    private void Awake() {
        _notificationQueue = new Queue<NotificationRequest>();
        CGC.i.notificationQueueManager = this;
    }

    private void Update() {
        // At most one request is spawned per frame.
        if(!IsNotificationShown() && _notificationQueue.Count > 0) {
            var notification = _notificationQueue.Dequeue();
            _currentlyShownNotification = notification.SpawnMethod(notification.Icon);
        }
    }

    /// <summary>
    /// Unity's overloaded null comparison treats a destroyed panel as null, so a panel that has
    /// finished and destroyed itself counts as not shown. A delegate that returns null lets the
    /// next request go out on the following frame.
    /// </summary>
    private bool IsNotificationShown() {
        return
            _currentlyShownNotification != null &&
            _currentlyShownNotification.gameObject != null &&
            _currentlyShownNotification.IsShown;
    }
}
}
