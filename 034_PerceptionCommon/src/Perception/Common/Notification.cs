namespace Perception.Common
{
    using System;

    /// <summary>
    /// One notification of the recent-notifications list.
    /// </summary>
    public class Notification
    {
        public Notification(NotificationType type, NotifyType notifyType, string category, string message, string localMessage)
        {
            Type = type;
            NotifyType = notifyType;
            Category = category;
            Message = message;
            LocalMessage = localMessage;
            Time = DateTime.Now;
        }

        public NotificationType Type { get; private set; }

        public NotifyType NotifyType { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// The text in the invariant language, as it is logged.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The text in the user's language, as it is shown.
        /// </summary>
        public string LocalMessage { get; private set; }

        public DateTime Time { get; private set; }
    }
}
