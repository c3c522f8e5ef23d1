/*
 * Notification backend with no members of its own.
 */
namespace RentaTro.Notifications
{
	public class EnhanceNotificationManager : NotificationsManager {
	}
}
