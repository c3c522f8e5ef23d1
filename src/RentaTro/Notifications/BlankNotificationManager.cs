/*
 * Notification backend whose Initialize override does nothing.
 */
namespace RentaTro.Notifications
{
	public class BlankNotificationManager : NotificationsManager {
		public override void Initialize()
		{
		}
	}
}
