/*
 * Shows the progress that a job reports through IPerceptionProgress. A timer polls the job on the
 * UI thread every 200 ms and copies its values into the labels, bar and image, so the job never
 * touches the controls itself. SafeClose and OnShown share m_CloseRequested under m_Lock, so a
 * close asked for before the window exists is carried out once it is shown.
 */
namespace Perception.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Interfaces;

    /// <summary>
    /// Shows a long job's progress (description, status, percent, image) while it runs on
    /// another thread; Cancel asks the job to abort. The job closes the form with SafeClose from
    /// any thread, also before the form has been shown (it then closes as soon as it shows).
    /// </summary>
    public class PerceptionProgressForm : Form
    {
        private readonly IPerceptionProgress m_Progress;
        private readonly Label m_Description = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Label m_Status = new Label { Dock = DockStyle.Top, Height = 20, AutoEllipsis = true };
        private readonly ProgressBar m_Bar = new ProgressBar { Dock = DockStyle.Top, Height = 18, Minimum = 0, Maximum = 100 };
        private readonly PictureBox m_Image = new PictureBox { Dock = DockStyle.Left, Width = 40, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Timer m_Timer = new Timer { Interval = 200 };
        private readonly object m_Lock = new object();
        private bool m_CloseRequested;

        public PerceptionProgressForm(IPerceptionProgress progress)
        {
            m_Progress = progress;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 100);
            // progress may be null; the form then shows empty texts and Cancel does nothing.
            Text = progress?.Description ?? string.Empty;

            Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Right };
            cancel.Click += (s, e) => m_Progress?.Abort();
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(cancel);
            // Controls dock in reverse order of adding, so the bottom panel and the image take
            // their space first and the text panel fills the rest; inside that panel the
            // description ends up on top, then the status, then the bar.
            Panel texts = new Panel { Dock = DockStyle.Fill, Padding = new Padding(4) };
            texts.Controls.Add(m_Bar);
            texts.Controls.Add(m_Status);
            texts.Controls.Add(m_Description);
            Controls.Add(texts);
            Controls.Add(m_Image);
            Controls.Add(buttons);
            m_Timer.Tick += (s, e) => ShowProgress();
            // Fills the controls now instead of waiting for the first tick 200 ms later.
            ShowProgress();
        }

        /// <summary>
        /// Closes the form from any thread.
        /// </summary>
        public void SafeClose()
        {
            lock (m_Lock)
            {
                // The flag is set before the handle check, under the same lock that OnShown takes,
                // so whichever of the two runs second sees the other's effect and the close is not
                // lost.
                m_CloseRequested = true;
                if (!IsHandleCreated || IsDisposed)
                    return;
            }
            try
            {
                // BeginInvoke needs a window handle; it queues Close on the UI thread.
                BeginInvoke(new Action(Close));
            }
            catch (InvalidOperationException)
            {
                // The handle went away meanwhile: the form is closing anyway.
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_Timer.Start();
            lock (m_Lock)
            {
                // Queued rather than called directly, so the Shown handling finishes first.
                if (m_CloseRequested)
                    BeginInvoke(new Action(Close));
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopped so that no tick reads the job or sets the controls after the form has
            // closed.
            m_Timer.Stop();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Timer.Dispose();
            base.Dispose(disposing);
        }

        private void ShowProgress()
        {
            if (m_Progress == null)
                return;
            m_Description.Text = m_Progress.Description;
            m_Status.Text = m_Progress.StatusDescription;
            // ProgressBar rejects values outside 0..100, so the job's value is clamped: 130 shows
            // as 100 and -5 as 0.
            m_Bar.Value = (int)Math.Max(0, Math.Min(100, m_Progress.Completion));
            m_Image.Image = m_Progress.Image;
            // Hiding the docked picture lets the text panel take its width.
            m_Image.Visible = m_Image.Image != null;
        }
    }
}
