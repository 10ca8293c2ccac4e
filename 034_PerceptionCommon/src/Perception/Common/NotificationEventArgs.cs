/*
 * Carries one Notification to event handlers; only the constructor sets it.
 */
namespace Perception.Common
{
    public class NotificationEventArgs : System.EventArgs
    {
        public NotificationEventArgs(Notification notification)
        {
            Notification = notification;
        }

        public Notification Notification { get; private set; }
    }
}
