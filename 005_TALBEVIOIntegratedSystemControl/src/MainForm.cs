/*
 * Runs the tray-resident settings window and drives the process watchdog. A one-second timer shows
 * the window when another launch signals activation. Once more than ten seconds have passed, the
 * timer also calls Poll, which reloads the hardware countdown and may raise Expired, and that
 * event opens the modal countdown dialog. When the user closes the window it is only hidden, while
 * the Exit menu stops the watchdog and really closes the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO.Pipes;
using System.Windows.Forms;
using TALBEVIO.IntegratedSystem.Control.Properties;

namespace TALBEVIO.IntegratedSystem.Control
{
    public partial class MainForm : Form
    {
        private ControlSettings m_settings = new ControlSettings();
        private readonly ProcessWatchDog m_ProcessWatchDog;
        private Stopwatch m_swLast = Stopwatch.StartNew();

        /// <summary>
        /// The watchdog gets the same settings object so it follows its WatchdogEnabled changes.
        /// </summary>
        public MainForm()
        {
            m_ProcessWatchDog = new ProcessWatchDog(m_settings);
            InitializeComponent();

            // We don't have any products that require remote access right now
            tabControlSettings.TabPages.Remove(tabPageRemoteAccess);
            tabPageRemoteAccess.Hide();

            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
            Icon = Resources.favicon;
            notifyIcon1.Icon = Icon;

            FormClosing += OnFormClosing;
            m_ProcessWatchDog.Expired += ProcessWatchDog_Expired;

            // Assigned after InitializeComponent because the designer code sets this property to
            // null.
            settingsWatchDogControl1.Settings = m_settings;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the base Load, so the watchdog and the bound check box are already
            // subscribed to PropertyChanged when the settings are loaded.
            m_settings.Load();
        }

        /// <summary>
        /// The dialog is modal and owned by this form; its own timer keeps reloading the hardware
        /// countdown while it decides between rebooting and disabling.
        /// </summary>
        void ProcessWatchDog_Expired(object sender, EventArgs e)
        {
            var form = new WatchdogExpiredForm(m_ProcessWatchDog)
            {
                Icon = this.Icon
            };
            form.ShowDialog(this);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only UserClosing falls through to cancel the close; every other reason, including
            // the default branch, returns and lets the form close, so Windows shutdown and
            // Application.Exit are not blocked.
            switch (e.CloseReason)
            {
                case CloseReason.None:
                case CloseReason.WindowsShutDown:
                case CloseReason.MdiFormClosing:
                case CloseReason.TaskManagerClosing:
                case CloseReason.FormOwnerClosing:
                case CloseReason.ApplicationExitCall:
                    return;
                    case CloseReason.UserClosing:
                    break;
    
                default:
                    return;
            }

            // The window is hidden rather than closed so the timer and watchdog keep running, and
            // the balloon tells the user so.
            e.Cancel = true;
            Visible = false;
            notifyIcon1.ShowBalloonTip(1000, Resources.IDS_Title, Resources.IDS_StillRunning, ToolTipIcon.Info);
        }


        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void ShowGUI()
        {
            WindowState = FormWindowState.Normal;
            Show();
        }

        private void toolStripSettings_Click(object sender, EventArgs e)
        {
            ShowGUI();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            NamedPipeClientStream testpipe = new NamedPipeClientStream(".", @"TALBEVIOIntegratedService", PipeDirection.Out);
            testpipe.Write(new byte[]{1, 2, 3, 4}, 0, 4);
        }

        private void timerWatchDog_Tick(object sender, EventArgs e)
        {
            // Activated waits one millisecond on the named event that another launch sets through
            // Activate, so a second start brings this window up within about a second.
            if (RealProcessSupport.Activated)
            {
                ShowGUI();
            }
            
            // We only check the ESW every 10 seconds, and to preserve the 240 second watchdog, we
            // need to refresh it regularly.  Given the 1 second poll frequency, checking the elapsed
            // time every second was a bit wasteful.

            if (m_swLast.ElapsedMilliseconds > 10000)
            {
                // The stopwatch must pass 10000 ms, so polls come roughly every ten to eleven
                // timer ticks, far inside the 240-second hardware countdown; restarting afterwards
                // measures the next gap from this poll.
                m_ProcessWatchDog.Poll();
                m_swLast.Restart();
            }
        }

        private void toolStripExit_Click(object sender, EventArgs e)
        {
            // The hardware watchdog is disabled first, and the closing handler is detached before
            // Close so this user close is not turned back into a hide.
            m_ProcessWatchDog.Stop();
            FormClosing -= OnFormClosing;
            this.Close();
        }
    }
}
