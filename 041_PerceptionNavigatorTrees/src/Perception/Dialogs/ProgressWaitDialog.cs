namespace Perception.Dialogs
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Perception.Dialogs.Threads;

    /// <summary>
    /// A small modal dialog that shows while work goes on: a picture, the message of its ProgressInfo
    /// (followed while it changes) and a running progress bar. It closes by itself when what it waits
    /// for has ended (a thread, a task, a wait handle that is set), or when SafeDispose is called from any
    /// thread; the work usually runs on the thread that created it while the dialog runs modally on a
    /// UI thread of its own. After it closed that way it disposes itself.
    /// </summary>
    public class ProgressWaitDialog : Form
    {
        private const int c_Margin = 12;

        private readonly object m_WaitFor;
        private readonly ProgressInfo m_Info;
        private readonly bool m_ShowWindow = true;
        private readonly Label m_Message = new Label();
        private readonly ProgressBar m_Progress = new ProgressBar();
        private readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
        private volatile bool m_Finished;

        /// <summary>
        /// A dialog that closes when the handle is set; a dialog that is not to be seen still runs
        /// modally (off the screen), so that ShowDialog returns only when the handle is set.
        /// </summary>
        public ProgressWaitDialog(WaitHandle waitHandle, ProgressInfo progressInfo, bool visible)
            : this((object)waitHandle, progressInfo)
        {
            m_ShowWindow = visible;
        }

        /// <summary>
        /// A dialog that waits for a thread or a task (or, with none, for SafeDispose), with an optional
        /// Cancel button (it sets ProgressInfo.Cancel and closes the dialog) and picture on the left.
        /// </summary>
        public ProgressWaitDialog(object waitFor = null, ProgressInfo progressInfo = null, bool showCancelButton = false, Image ileft = null)
        {
            m_WaitFor = waitFor;
            m_Info = progressInfo ?? new ProgressInfo(false);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = Application.ProductName;
            ClientSize = new Size(380, showCancelButton ? 118 : 88);

            int left = c_Margin;
            if (ileft != null)
            {
                PictureBox picture = new PictureBox();
                picture.Image = ileft;
                picture.SizeMode = PictureBoxSizeMode.Zoom;
                picture.Bounds = new Rectangle(c_Margin, c_Margin, 32, 32);
                Controls.Add(picture);
                left += 32 + c_Margin;
            }

            m_Message.AutoSize = false;
            m_Message.UseMnemonic = false;
            m_Message.Bounds = new Rectangle(left, c_Margin, ClientSize.Width - left - c_Margin, 36);
            m_Message.Text = m_Info.Message;
            Controls.Add(m_Message);

            m_Progress.Style = ProgressBarStyle.Marquee;
            m_Progress.MarqueeAnimationSpeed = 30;
            m_Progress.Bounds = new Rectangle(c_Margin, 56, ClientSize.Width - 2 * c_Margin, 18);
            Controls.Add(m_Progress);

            if (showCancelButton)
            {
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.Bounds = new Rectangle(ClientSize.Width - c_Margin - 80, 84, 80, 24);
                cancel.Click += Cancel_Click;
                Controls.Add(cancel);
                CancelButton = cancel;
            }

            m_Timer.Interval = 100;
            m_Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// When set, the dialog takes the focus back whenever another window of the program took it.
        /// </summary>
        public bool KeepFocussed { get; set; }

        /// <summary>
        /// Shows the dialog modally until its work has ended.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        /// <summary>
        /// Shows the dialog modally in front of the owner until its work has ended.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = owner == null ? base.ShowDialog() : base.ShowDialog(owner);
            if (m_Finished)
            {
                Dispose();
            }
            return result;
        }

        /// <summary>
        /// Ends the dialog from any thread: it closes (at once, or as soon as it shows) and disposes itself.
        /// </summary>
        public void SafeDispose()
        {
            m_Finished = true;
            try
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new EventHandler(Timer_Tick), this, EventArgs.Empty);
                }
            }
            catch (InvalidOperationException)
            {
                // The handle went away meanwhile (or the dialog was disposed): it has closed already.
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!m_ShowWindow)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(-20000, -20000);
            }
            base.OnLoad(e);
            m_Timer.Start();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Timer_Tick(this, EventArgs.Empty);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_Timer.Stop();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            m_Info.Cancel = true;
            DialogResult = DialogResult.Cancel;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (m_Message.Text != m_Info.Message)
            {
                m_Message.Text = m_Info.Message;
            }

            if (m_Finished || WorkEnded())
            {
                m_Finished = true;
                m_Timer.Stop();
                if (DialogResult == DialogResult.None)
                {
                    DialogResult = DialogResult.OK;
                }
                Close();
                return;
            }

            if (KeepFocussed && m_ShowWindow && Form.ActiveForm != this && Form.ActiveForm != null)
            {
                Activate();
            }
        }

        private bool WorkEnded()
        {
            Thread thread = m_WaitFor as Thread;
            if (thread != null)
            {
                return (thread.ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped)) == System.Threading.ThreadState.Stopped;
            }

            Task task = m_WaitFor as Task;
            if (task != null)
            {
                return task.IsCompleted;
            }

            WaitHandle handle = m_WaitFor as WaitHandle;
            if (handle != null)
            {
                try
                {
                    return handle.WaitOne(0);
                }
                catch (ObjectDisposedException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
