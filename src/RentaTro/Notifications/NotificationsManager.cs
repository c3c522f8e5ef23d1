/*
 * Base notification backend that adds nothing to ExtensionManager.
 */
namespace RentaTro.Notifications
{
	public class NotificationsManager : ExtensionManager {
	}
}
