namespace Perception.Common.UserControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows the time a PerceptionMessageBox has left before it answers itself: a bar that empties
    /// second by second from TimeOut (seconds) once the box starts it.
    /// </summary>
    public class CountDownProgress : UserControl, IMessageBoxTimeout
    {
        private readonly ProgressBar m_Progress = new ProgressBar();
        private readonly Timer m_Timer = new Timer();
        private int m_iTimeOut = 30;

        public CountDownProgress()
        {
            m_Progress.Dock = DockStyle.Fill;
            Controls.Add(m_Progress);
            Size = new Size(260, 16);
            m_Timer.Interval = 1000;
            m_Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// The seconds to count down from.
        /// </summary>
        public int TimeOut
        {
            get { return m_iTimeOut; }
            set
            {
                m_iTimeOut = Math.Max(1, value);
                m_Progress.Maximum = m_iTimeOut;
                m_Progress.Value = m_iTimeOut;
            }
        }

        int IMessageBoxTimeout.Timeout
        {
            get { return TimeOut; }
            set { TimeOut = value; }
        }

        void IMessageBoxTimeout.StartTimeout()
        {
            m_Progress.Value = m_Progress.Maximum;
            m_Timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (m_Progress.Value > m_Progress.Minimum)
            {
                m_Progress.Value--;
            }
            else
            {
                m_Timer.Stop();
            }
        }
    }
}
