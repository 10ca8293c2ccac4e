/*
 * Shows a two-minute countdown after the watchdog expires, reloading the hardware countdown every
 * 500 ms so the board does not reset first. OK or the end of the countdown reboots through User32,
 * and Cancel disables the watchdog and closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Win32;

namespace TALBEVIO.IntegratedSystem.Control
{
    partial class WatchdogExpiredForm : Form
    {
        private ProcessWatchDog m_watchdog;
        private System.Diagnostics.Stopwatch m_sw = System.Diagnostics.Stopwatch.StartNew();
        private string m_FormatString = "{0} second(s)";

        public WatchdogExpiredForm(ProcessWatchDog watchdog)
        {
            m_watchdog = watchdog;
            InitializeComponent();
            
            // The label's resource text, applied by InitializeComponent, replaces the default
            // format.
            m_FormatString = lblCountdown.Text;
            this.pictureErrorIcon.Image = Bitmap.FromHicon(SystemIcons.Error.Handle);
            UpdateRemaining();
        }

        internal static void TestForm()
        {
            // A fresh watchdog starts disabled, so Cancel here returns early without any KTAPI
            // call.
            var form = new WatchdogExpiredForm(new ProcessWatchDog(new ControlSettings()));
            form.ShowDialog();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_watchdog.Enabled = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            User32.Reboot();
        }

        private void timerCountdown_Tick(object sender, EventArgs e)
        {
            m_watchdog.ResetTimer();
            UpdateRemaining();
        }

        private void UpdateRemaining()
        {
            var totalTime = new TimeSpan(0, 2, 0);
            if (m_sw.Elapsed < totalTime)
            {
                // Truncated to whole seconds: after 30.7 s elapsed, 120 − 30.7 = 89.3 shows 89.
                var remaining = (int) (totalTime.TotalSeconds - m_sw.Elapsed.TotalSeconds);
                lblCountdown.Text = string.Format(m_FormatString, remaining);
            }
            else
            {
                User32.Reboot();
            }
        }
    }
}
