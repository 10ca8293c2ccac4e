/*
 * Dialog whose constructor copies NotificationManager.Instance.Notifications into a details
 * ListView once; the list is not refreshed while the dialog is open. The collection is walked from
 * its last entry to its first, so the last notification collected appears at the top.
 */
namespace Perception.Controls.Dialogs
{
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using Perception.Common;

    /// <summary>
    /// Lists the notifications the program has collected, newest first: time, type, category
    /// and message.
    /// </summary>
    public class RecentNotificationsDialog : Form
    {
        public RecentNotificationsDialog()
        {
            Text = "Recent notifications";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(600, 300);

            ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add("Time", 130);
            list.Columns.Add("Type", 80);
            list.Columns.Add("Category", 110);
            list.Columns.Add("Message", 260);
            var notifications = NotificationManager.Instance.Notifications;
            for (int i = notifications.Count - 1; i >= 0; i--)
            {
                Notification n = notifications[i];
                // LocalMessage is shown when it is non-empty; otherwise Message is shown.
                string message = string.IsNullOrEmpty(n.LocalMessage) ? n.Message : n.LocalMessage;
                // Time uses the current culture's general "G" pattern, so its text follows the
                // user's locale.
                list.Items.Add(new ListViewItem(new[] { n.Time.ToString("G", CultureInfo.CurrentCulture), n.Type.ToString(), n.Category, message }));
            }

            Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(close);
            CancelButton = close;
            Controls.Add(list);
            Controls.Add(buttons);
        }
    }
}
