/*
 * Singleton that nags demo users. While the security key reports a demo, a background UI thread
 * wakes at random intervals. When the key expires within ten days, it shows a modal demo form over
 * the primary workbook. CheckDemo is meant to be called repeatedly: it starts the thread only when
 * demo mode is first detected, and clearing the running flag ends the loop the next time the
 * thread wakes.
 */
using System;
using System.Threading;
using Perception.Dialogs;
using Perception.Common;
using System.Windows.Forms;

namespace Perception
{
    class DemoHelper
    {
        private delegate DialogResult ShowDialogDelegate(Control Owner);
        /// <summary>
        /// Bounds of the random wait, in minutes, between checks.
        /// </summary>
        private const int MIN_NAG_WAIT = 15;
        private const int MAX_NAG_WAIT = 30;

        /// <summary>
        /// Created lazily on first access to Instance.
        /// </summary>
        private static DemoHelper m_Instance;
        private DemoForm m_DemoForm;
        /// <summary>
        /// True while demo mode is active. Nag reads it after each sleep to decide whether to stop.
        /// </summary>
        private bool m_bRunning;

        private DemoHelper() { }

        public static DemoHelper Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new DemoHelper();

                return m_Instance;
            }
        }

        /// <summary>
        /// Starts nagging only on the change from not running to running, so repeated calls in demo
        /// mode do not create more threads. A non-demo key sets the flag to false, which stops the
        /// thread at its next wake-up.
        /// </summary>
        public void CheckDemo()
        {
            if (SecurityKeyHelper.Instance.IsDemo())
            {
                if (!m_bRunning)
                    StartNagging();

                m_bRunning = true;
            }
            else
                m_bRunning = false;
        }

        /// <summary>
        /// The form is created here, before the thread starts, and Nag disposes it when the loop
        /// ends. The thread is a background thread, so it does not keep the process alive on exit.
        /// </summary>
        private void StartNagging()
        {
            m_DemoForm = new DemoForm();
            m_DemoForm.Text = Application.ProductName;
            m_DemoForm.Icon = Properties.Resources.mainicon;
            Thread t = PerceptionThread.CreateUIThread(new ThreadStart(Nag), "Thread_DemoHelper.Nag");
            t.IsBackground = true;
            t.Start();
        }

        private void Nag()
        {
            while (true)
            {
                // Random.Next excludes the upper bound, so the wait is 15 to 29 minutes, converted
                // to milliseconds. The seed is the current time of day in seconds.
                Thread.Sleep(new Random((int)DateTime.Now.TimeOfDay.TotalSeconds).Next(MIN_NAG_WAIT, MAX_NAG_WAIT) * 60 * 1000);
                if (!m_bRunning)
                    break;

                System.TimeSpan ts = SecurityKeyHelper.Instance.ExpirationDate.Subtract(System.DateTime.Now);
                // Also true once the expiration has passed, because the remaining days are then
                // negative.
                if (ts.TotalDays <= 10)
                    ShowDemoDialog();
            }

            m_DemoForm.Dispose();
        }

        /// <summary>
        /// Returns Abort without showing anything when there is no primary workbook control or the
        /// form has been disposed.
        /// </summary>
        private DialogResult ShowDemoDialog()
        {
            var control = GlobalManager.Instance.Workbench.PrimaryWorkbook as Control;

            if (control == null)
                return DialogResult.Abort;

            if (m_DemoForm == null || m_DemoForm.IsDisposed)
                return DialogResult.Abort;

            return ShowDemoDialog(control);
        }
        /// <summary>
        /// Called from the nag thread, so it re-enters itself on the owner's UI thread. EndInvoke
        /// blocks the nag thread until the dialog closes, so the wait before the next check starts
        /// only after the user dismisses the form.
        /// </summary>
        private DialogResult ShowDemoDialog(Control Owner)
        {
            if (Owner == null || Owner.IsDisposed)
                return DialogResult.Abort;

            if (Owner.InvokeRequired)
            {
                var ar = Owner.BeginInvoke(new ShowDialogDelegate(ShowDemoDialog), new object[] { Owner });
                return (DialogResult)Owner.EndInvoke(ar);
            }
            else
            {
                return m_DemoForm.ShowDialog(Owner);
            }
        }
    }
}
