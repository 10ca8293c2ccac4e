namespace Perception.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Resources;
    using System.Windows.Forms;
    using Perception.Win32;

    /// <summary>
    /// Tells the user about events that come from anywhere in the program: every notification is
    /// logged; those to display join the list of recent notifications (NotificationAddedEvent,
    /// CountChangedEvent) and pop up in the main window (NotificationConsumer); those that need an answer
    /// are shown in a message box.
    /// </summary>
    public sealed class NotificationManager
    {
        private static NotificationManager s_Instance;
        private static readonly object s_Lock = new object();
        private readonly List<Notification> m_Notifications = new List<Notification>();

        private NotificationManager()
        {
            IsPopupAllowed = true;
        }

        public event EventHandler<NotificationEventArgs> NotificationAddedEvent;

        public event EventHandler CountChangedEvent;

        /// <summary>
        /// Raised when a notification pop-up has closed.
        /// </summary>
        public event EventHandler ClosedEvent;

        public static NotificationManager Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                    {
                        s_Instance = new NotificationManager();
                    }
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// False while the program shows no pop-ups (the notifications still join the list).
        /// </summary>
        public bool IsPopupAllowed { get; set; }

        /// <summary>
        /// A copy of the recent notifications, the oldest first.
        /// </summary>
        public IList<Notification> Notifications
        {
            get
            {
                lock (m_Notifications)
                {
                    return m_Notifications.ToArray();
                }
            }
        }

        /// <summary>
        /// Creates the manager at the program's start.
        /// </summary>
        public static void Create()
        {
            NotificationManager manager = Instance;
        }

        public static bool NotifyUser(NotificationType type, NotifyType notifyType, string category, string message, string localMessage)
        {
            return Instance.Notify(new Notification(type, notifyType, category, message, localMessage));
        }

        /// <summary>
        /// logOnly: only the log gets it; else it is logged and displayed.
        /// </summary>
        public static bool NotifyUser(NotificationType type, bool logOnly, string category, string message, string localMessage)
        {
            return NotifyUser(type, logOnly ? NotifyType.Log : NotifyType.LogAndDisplay, category, message, localMessage);
        }

        /// <summary>
        /// The text is the resource id's string formatted with args: in the invariant language for
        /// the log, in the user's language for display.
        /// </summary>
        public static bool NotifyUser(NotificationType type, NotifyType notifyType, string category, ResourceManager resources, string id, object[] args)
        {
            string invariant = resources.GetString(id, CultureInfo.InvariantCulture) ?? id;
            string local = resources.GetString(id) ?? invariant;
            args = args ?? new object[0];
            return NotifyUser(type, notifyType, category, string.Format(CultureInfo.InvariantCulture, invariant, args), string.Format(local, args));
        }

        /// <summary>
        /// Removes the first count notifications (those the user has seen).
        /// </summary>
        public void ClearNotifications(int count)
        {
            lock (m_Notifications)
            {
                m_Notifications.RemoveRange(0, Math.Max(0, Math.Min(count, m_Notifications.Count)));
            }
            Raise(CountChangedEvent, System.EventArgs.Empty);
        }

        internal void FireClosed()
        {
            Raise(ClosedEvent, System.EventArgs.Empty);
        }

        private bool Notify(Notification notification)
        {
            percLib32.PERC_LOG(notification.Category, notification.Message, LogCategory(notification.Type));
            switch (notification.NotifyType)
            {
                case NotifyType.Log:
                    return true;
                case NotifyType.MsgBox:
                case NotifyType.Modal:
                case NotifyType.OK:
                    PerceptionMessageBox.Show(null, notification.LocalMessage, notification.Category, PerceptionMessageBoxButtons.OK, Icon(notification.Type));
                    return true;
            }

            lock (m_Notifications)
            {
                m_Notifications.Add(notification);
            }
            EventHandler<NotificationEventArgs> added = NotificationAddedEvent;
            if (added != null)
            {
                added(this, new NotificationEventArgs(notification));
            }
            Raise(CountChangedEvent, System.EventArgs.Empty);
            if (IsPopupAllowed)
            {
                NotificationConsumer.Show(notification);
            }
            return true;
        }

        private void Raise(EventHandler handler, System.EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static percLib32.PercLogCategory LogCategory(NotificationType type)
        {
            switch (type)
            {
                case NotificationType.Warning:
                    return percLib32.PercLogCategory.PERC_CATEGORY_WARNING;
                case NotificationType.ErrorMessage:
                case NotificationType.Critical:
                case NotificationType.Fatal:
                    return percLib32.PercLogCategory.Error;
                default:
                    return percLib32.PercLogCategory.Information;
            }
        }

        internal static PerceptionMessageBoxIcon Icon(NotificationType type)
        {
            switch (type)
            {
                case NotificationType.Warning:
                    return PerceptionMessageBoxIcon.Warning;
                case NotificationType.ErrorMessage:
                case NotificationType.Critical:
                case NotificationType.Fatal:
                    return PerceptionMessageBoxIcon.Error;
                default:
                    return PerceptionMessageBoxIcon.Information;
            }
        }
    }
}
