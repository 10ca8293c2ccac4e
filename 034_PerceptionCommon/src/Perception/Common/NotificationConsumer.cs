/*
 * Show may be called from any thread. It reads the anchor once and posts ShowOnUI to the anchor's
 * thread, which adds a Label to the anchor's form, places it and starts a WinForms timer. Close
 * runs on click, on tick, before a new pop-up and from SetLocation(). All state is static, so at
 * most one pop-up exists at a time.
 */
namespace Perception.Common
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Common.Helpers;

    /// <summary>
    /// Shows notification pop-ups in the main window: a small panel at the anchor control (the
    /// window's bottom bar), above or below it, VerticalOffset pixels away. A pop-up closes when
    /// clicked or after a few seconds; the NotificationManager then raises ClosedEvent. Without an
    /// anchor nothing pops up.
    /// </summary>
    public static class NotificationConsumer
    {
        private const int c_ShowMilliseconds = 8000;

        private static Control s_Anchor;
        private static NotifierVerticalAlignment s_Alignment = NotifierVerticalAlignment.Top;
        private static Label s_Popup;
        private static Timer s_Timer;

        public static int VerticalOffset { get; set; }

        public static void SetLocation(Control anchor, NotifierVerticalAlignment alignment)
        {
            s_Anchor = anchor;
            s_Alignment = alignment;
        }

        /// <summary>
        /// Removes the anchor: no more pop-ups until the next SetLocation.
        /// </summary>
        public static void SetLocation()
        {
            Close();
            s_Anchor = null;
        }

        internal static void Show(Notification notification)
        {
            // Read once, so a concurrent SetLocation() can't clear it between the checks and the
            // call.
            Control anchor = s_Anchor;
            // BeginInvoke needs a live handle; without one the notification is dropped.
            if (anchor == null || anchor.IsDisposed || !anchor.IsHandleCreated)
            {
                return;
            }
            anchor.BeginInvoke(new Action(() => ShowOnUI(anchor, notification)));
        }

        private static void ShowOnUI(Control anchor, Notification notification)
        {
            Form form = anchor.FindForm();
            if (form == null || form.IsDisposed)
            {
                return;
            }
            // A pop-up still showing is closed first, and its closed event fires before the new
            // one appears.
            Close();
            Label popup = new Label();
            popup.Padding = new Padding(8);
            popup.BorderStyle = BorderStyle.FixedSingle;
            // Any type whose icon isn't Information gets the alarm yellow background.
            bool error = NotificationManager.Icon(notification.Type) != PerceptionMessageBoxIcon.Information;
            popup.BackColor = error ? ColorHelper.SELDAVIK_ALARM_YELLOW : ColorHelper.SELDAVIK_PASTEL_BLUE;
            popup.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            popup.Text = notification.Category + Environment.NewLine + notification.LocalMessage;
            // Text wraps at a third of the form's width but no less than 200 px, so a 900 px form
            // wraps at 300; the extra 20 covers the 8 px padding on each side and the border.
            Size text = TextRenderer.MeasureText(popup.Text, popup.Font, new Size(Math.Max(200, form.ClientSize.Width / 3), 0), TextFormatFlags.WordBreak);
            popup.Size = new Size(text.Width + 20, text.Height + 20);
            popup.Click += (sender, e) => Close();
            form.Controls.Add(popup);
            // anchor.Location is relative to its parent, so it is taken to screen and back to form
            // coordinates.
            Point anchorOnForm = form.PointToClient(anchor.Parent == null ? anchor.Location : anchor.Parent.PointToScreen(anchor.Location));
            Size size = popup.Size;
            // Top: anchor at 600, height 60, offset 10 gives 530; Bottom starts below the anchor's
            // lower edge. Both are clamped to 0, and the pop-up sits 4 px from the form's right
            // edge.
            int top = s_Alignment == NotifierVerticalAlignment.Top
                ? anchorOnForm.Y - size.Height - VerticalOffset
                : anchorOnForm.Y + anchor.Height + VerticalOffset;
            popup.Location = new Point(Math.Max(0, form.ClientSize.Width - size.Width - 4), Math.Max(0, top));
            popup.BringToFront();
            s_Popup = popup;
            s_Timer = new Timer();
            s_Timer.Interval = c_ShowMilliseconds;
            s_Timer.Tick += (sender, e) => Close();
            s_Timer.Start();
        }

        private static void Close()
        {
            if (s_Timer != null)
            {
                s_Timer.Dispose();
                s_Timer = null;
            }
            if (s_Popup != null)
            {
                Label popup = s_Popup;
                s_Popup = null;
                if (!popup.IsDisposed)
                {
                    popup.Dispose();
                }
                // Raised only when a pop-up was open, and s_Popup is cleared first, so a second
                // Close raises nothing.
                NotificationManager.Instance.FireClosed();
            }
        }
    }
}
