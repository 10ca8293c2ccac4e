/*
 * Every static Show overload fills in defaults and ends in the seven-argument Show. That overload
 * either logs and answers at once, or builds a box, sets its properties and runs ShowDialog. The
 * properties are only stored until OnLoad, where BuildLayout reads them to place the controls and
 * create the buttons. OnShown then arms the time-out, and TimeOutTimer_Tick answers through
 * DefaultResult, the same helper silent mode uses. ButtonResults and DefaultIndex fix the button
 * order and which button is the default.
 */
namespace Perception.Common
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Common.UserControls.CustomDialog_UserControls;
    using Perception.Win32;

    /// <summary>
    /// The program's message box: an icon, a title control (the message), an optional content control
    /// below it (e.g. "don't show again") and the buttons. Show works like MessageBox.Show and takes the
    /// WinForms or the program's own button and icon enums. With TimeOut (seconds) set, the box closes
    /// itself with its default answer when the time has run out; a content control that counts down
    /// (IMessageBoxTimeout) shows the time left. In the program's silent mode no box is shown: the
    /// message is logged and the default answer returned.
    /// </summary>
    public class PerceptionMessageBox : Form
    {
        /// <summary>
        /// Outer margin in pixels; title and content are spaced by half of it.
        /// </summary>
        private const int c_Margin = 12;

        private readonly PictureBox m_Icon = new PictureBox();
        private readonly FlowLayoutPanel m_ButtonPanel = new FlowLayoutPanel();
        /// <summary>
        /// A WinForms timer, so Tick runs on the box's UI thread and may set DialogResult.
        /// </summary>
        private readonly Timer m_TimeOutTimer = new Timer();
        private Control m_TitleControl;
        private Control m_ContentControl;
        private PerceptionMessageBoxButtons m_Buttons = PerceptionMessageBoxButtons.OK;
        private PerceptionMessageBoxIcon m_IconType = PerceptionMessageBoxIcon.None;
        /// <summary>
        /// Defaults: one OK button, no icon, the first button as default.
        /// </summary>
        private MessageBoxDefaultButton m_DefaultButton = MessageBoxDefaultButton.Button1;

        public PerceptionMessageBox()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoScaleMode = AutoScaleMode.Font;
            Text = Application.ProductName;
            m_Icon.SizeMode = PictureBoxSizeMode.StretchImage;
            m_Icon.Size = new Size(32, 32);
            m_Icon.Location = new Point(c_Margin, c_Margin);
            m_ButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            m_ButtonPanel.AutoSize = true;
            m_ButtonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_ButtonPanel.WrapContents = false;
            Controls.Add(m_Icon);
            Controls.Add(m_ButtonPanel);
            m_TimeOutTimer.Tick += TimeOutTimer_Tick;
        }

        /// <summary>
        /// The control that shows the message (top right of the icon).
        /// </summary>
        public Control TitleControl
        {
            get { return m_TitleControl; }
            set { ReplaceControl(ref m_TitleControl, value); }
        }

        /// <summary>
        /// An optional control below the message; null for none.
        /// </summary>
        public Control ContentControl
        {
            get { return m_ContentControl; }
            set { ReplaceControl(ref m_ContentControl, value); }
        }

        public MessageBoxButtons MessageBoxButtons
        {
            // Both directions cast by numeric value, so the two button enums must number their
            // members alike.
            get { return (MessageBoxButtons)m_Buttons; }
            set { m_Buttons = (PerceptionMessageBoxButtons)value; }
        }

        public PerceptionMessageBoxButtons PerceptionMessageBoxButtons
        {
            get { return m_Buttons; }
            set { m_Buttons = value; }
        }

        public MessageBoxIcon MessageBoxIcon
        {
            get { return ToMessageBoxIcon(m_IconType); }
            // Reading back can differ from what was set: LifeBelt reads as Information. WinForms
            // aliases such as Hand or Exclamation share values with Error and Warning and map the
            // same way.
            set { m_IconType = ToPerceptionIcon(value); }
        }

        public PerceptionMessageBoxIcon PerceptionMessageBoxIcon
        {
            get { return m_IconType; }
            set { m_IconType = value; }
        }

        public MessageBoxDefaultButton DefaultButton
        {
            get { return m_DefaultButton; }
            set { m_DefaultButton = value; }
        }

        /// <summary>
        /// Seconds after which the box closes itself with its default answer; 0 for never.
        /// </summary>
        public int TimeOut { get; set; }

        #region Show

        /// <summary>
        /// The overloads differ only in the arguments they take. The rest get no owner, OK, no icon
        /// and Button1, and the first one uses the product name as caption.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return Show(null, text, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(null, text, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(null, text, caption, (PerceptionMessageBoxButtons)buttons, PerceptionMessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, (PerceptionMessageBoxButtons)buttons, ToPerceptionIcon(icon), MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, PerceptionMessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, ToPerceptionIcon(icon), MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, PerceptionMessageBoxIcon icon)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, text, caption, buttons, ToPerceptionIcon(icon), MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon)
        {
            return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, ToPerceptionIcon(icon), defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(owner, text, caption, buttons, ToPerceptionIcon(icon), defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // A time-out of 0 never arms the timer.
            return Show(owner, text, caption, buttons, icon, defaultButton, 0);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, int timeOut)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, ToPerceptionIcon(icon), defaultButton, timeOut);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton, int timeOut)
        {
            return Show(owner, text, caption, (PerceptionMessageBoxButtons)buttons, icon, defaultButton, timeOut);
        }

        /// <summary>
        /// With timeOut (seconds) above 0 the box answers its default button by itself when the time has run out.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, PerceptionMessageBoxButtons buttons, PerceptionMessageBoxIcon icon, MessageBoxDefaultButton defaultButton, int timeOut)
        {
            // Silent mode shows nothing: caption and text go to the log and the default button's
            // answer is returned, so YesNo with Button2 gives No.
            if (ProgramProvider.SilentMode)
            {
                percLib32.PERC_LOG(caption, text, percLib32.PercLogCategory.Information);
                return DefaultResult(buttons, defaultButton);
            }

            Control ownerControl = owner as Control;
            // Called off the owner's thread, the call is repeated on it with Invoke, which blocks
            // until the user answers and hands back the result; owners that aren't controls, or
            // have no handle, get the box on the calling thread.
            if (ownerControl != null && !ownerControl.IsDisposed && ownerControl.IsHandleCreated && ownerControl.InvokeRequired)
            {
                return (DialogResult)ownerControl.Invoke(new Func<DialogResult>(() => Show(owner, text, caption, buttons, icon, defaultButton, timeOut)));
            }

            // ShowDialog doesn't dispose the form, so the using block frees the box and its timer
            // once the answer is back.
            using (PerceptionMessageBox box = new PerceptionMessageBox())
            {
                LabelControl title = new LabelControl();
                title.LabelText = text;
                box.TitleControl = title;
                box.Text = caption;
                box.PerceptionMessageBoxButtons = buttons;
                box.PerceptionMessageBoxIcon = icon;
                box.DefaultButton = defaultButton;
                box.TimeOut = timeOut;
                // CenterParent needs an owner; without one the box centres on the screen.
                if (owner == null)
                {
                    box.StartPosition = FormStartPosition.CenterScreen;
                }
                return box.ShowDialog(owner);
            }
        }

        #endregion

        protected override void OnLoad(System.EventArgs e)
        {
            // The layout is built before the Load event, so properties set any time before
            // ShowDialog take effect; changes made later aren't laid out again.
            BuildLayout();
            base.OnLoad(e);
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // The time-out starts only once the box is visible, so a counting content control and
            // the closing timer start together; TimeOut 30 gives 30000 ms, and values up to
            // 2147483 seconds fit the millisecond interval.
            if (TimeOut > 0)
            {
                IMessageBoxTimeout countDown = m_ContentControl as IMessageBoxTimeout;
                if (countDown != null)
                {
                    countDown.Timeout = TimeOut;
                    countDown.StartTimeout();
                }
                m_TimeOutTimer.Interval = TimeOut * 1000;
                m_TimeOutTimer.Start();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopped on close, so a pending tick can't set DialogResult after the user has
            // answered.
            m_TimeOutTimer.Stop();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer isn't in a components container, so the form wouldn't dispose it
                // otherwise.
                m_TimeOutTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void TimeOutTimer_Tick(object sender, System.EventArgs e)
        {
            m_TimeOutTimer.Stop();
            // Setting DialogResult on a modal form closes it with that answer, the same one silent
            // mode would return.
            DialogResult = DefaultResult(m_Buttons, m_DefaultButton);
        }

        private void ReplaceControl(ref Control field, Control value)
        {
            if (field != null)
            {
                // The old control leaves the form but isn't disposed; whoever set it still owns
                // it.
                Controls.Remove(field);
            }
            field = value;
            if (field != null)
            {
                Controls.Add(field);
            }
        }

        /// <summary>
        /// Places icon, title, content and buttons under each other and sizes the box to them.
        /// </summary>
        private void BuildLayout()
        {
            // A fresh bitmap on each load; with no image the picture box is hidden and the text
            // starts at the margin.
            m_Icon.Image = IconImage(m_IconType);
            m_Icon.Visible = m_Icon.Image != null;
            // With the icon at 12 and 32 px wide, the text starts at 44 + 12 = 56.
            int left = m_Icon.Visible ? m_Icon.Right + c_Margin : c_Margin;
            int top = c_Margin;
            // The box is at least 200 px wide before the right margin is added.
            int width = 200;
            foreach (Control control in new[] { m_TitleControl, m_ContentControl })
            {
                if (control == null)
                {
                    continue;
                }
                // The preferred size is used, unless the control doesn't auto-size and already has
                // a width: then its own size is kept.
                Size size = control.GetPreferredSize(Size.Empty);
                if (!control.AutoSize && control.Width > 0)
                {
                    size = control.Size;
                }
                control.Location = new Point(left, top);
                control.Size = size;
                // The next control goes half a margin (6 px) lower, and the width follows the
                // rightmost edge.
                top = control.Bottom + c_Margin / 2;
                width = Math.Max(width, control.Right);
            }

            // Buttons are rebuilt on every load; the old ones are removed, not disposed.
            m_ButtonPanel.Controls.Clear();
            DialogResult[] results = ButtonResults(m_Buttons);
            Button defaultButton = null;
            // RightToLeft flow puts the first added button on the right, so adding in reverse
            // shows them in ButtonResults order: YesNoCancel reads Yes, No, Cancel from left to
            // right.
            for (int i = results.Length - 1; i >= 0; i--)
            {
                Button button = new Button();
                // The caption is the enum name, such as "Yes" or "Retry".
                button.Text = results[i].ToString();
                button.DialogResult = results[i];
                button.Size = new Size(80, 26);
                m_ButtonPanel.Controls.Add(button);
                if (i == DefaultIndex(m_DefaultButton, results.Length))
                {
                    defaultButton = button;
                }
                // Escape answers Cancel where there is one; with a single button, Escape answers
                // that button.
                if (results[i] == DialogResult.Cancel || results.Length == 1)
                {
                    CancelButton = button;
                }
            }
            // Enter answers the default button, which also gets the focus.
            AcceptButton = defaultButton;
            ActiveControl = defaultButton;
            // Buttons go below the lower of the text and the icon.
            top = Math.Max(top, m_Icon.Bottom) + c_Margin;
            Size buttonsSize = m_ButtonPanel.GetPreferredSize(Size.Empty);
            // With buttons 258 px wide, the width becomes max(200, 270) = 270, the panel starts at
            // 12 and the client area is 282 wide, so the buttons end one margin from the right
            // edge.
            width = Math.Max(width, buttonsSize.Width + c_Margin);
            m_ButtonPanel.Location = new Point(width - buttonsSize.Width, top);
            ClientSize = new Size(width + c_Margin, m_ButtonPanel.Top + buttonsSize.Height + c_Margin);
        }

        /// <summary>
        /// The order fixes what Button1 to Button3 mean; any other value, OK included, yields one
        /// OK button.
        /// </summary>
        private static DialogResult[] ButtonResults(PerceptionMessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case PerceptionMessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case PerceptionMessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case PerceptionMessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case PerceptionMessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case PerceptionMessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static int DefaultIndex(MessageBoxDefaultButton defaultButton, int count)
        {
            // Button1 and unlisted values give 0, and the index is clamped to the last button, so
            // Button3 with OKCancel picks Cancel.
            int index = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
            return Math.Min(index, count - 1);
        }

        /// <summary>
        /// Shared by silent mode and the time-out, so both answer as Enter would.
        /// </summary>
        private static DialogResult DefaultResult(PerceptionMessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            DialogResult[] results = ButtonResults(buttons);
            return results[DefaultIndex(defaultButton, results.Length)];
        }

        /// <summary>
        /// LifeBelt has no image of its own and uses Information's; None and other values give no
        /// image, which hides the icon.
        /// </summary>
        private static Image IconImage(PerceptionMessageBoxIcon icon)
        {
            switch (icon)
            {
                case PerceptionMessageBoxIcon.Error:
                    return SystemIcons.Error.ToBitmap();
                case PerceptionMessageBoxIcon.Question:
                    return SystemIcons.Question.ToBitmap();
                case PerceptionMessageBoxIcon.Warning:
                    return SystemIcons.Warning.ToBitmap();
                case PerceptionMessageBoxIcon.Information:
                case PerceptionMessageBoxIcon.LifeBelt:
                    return SystemIcons.Information.ToBitmap();
                default:
                    return null;
            }
        }

        private static PerceptionMessageBoxIcon ToPerceptionIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return PerceptionMessageBoxIcon.Error;
                case MessageBoxIcon.Question:
                    return PerceptionMessageBoxIcon.Question;
                case MessageBoxIcon.Warning:
                    return PerceptionMessageBoxIcon.Warning;
                case MessageBoxIcon.Information:
                    return PerceptionMessageBoxIcon.Information;
                default:
                    return PerceptionMessageBoxIcon.None;
            }
        }

        private static MessageBoxIcon ToMessageBoxIcon(PerceptionMessageBoxIcon icon)
        {
            switch (icon)
            {
                case PerceptionMessageBoxIcon.Error:
                    return MessageBoxIcon.Error;
                case PerceptionMessageBoxIcon.Question:
                    return MessageBoxIcon.Question;
                case PerceptionMessageBoxIcon.Warning:
                    return MessageBoxIcon.Warning;
                case PerceptionMessageBoxIcon.Information:
                case PerceptionMessageBoxIcon.LifeBelt:
                    return MessageBoxIcon.Information;
                default:
                    return MessageBoxIcon.None;
            }
        }
    }
}
