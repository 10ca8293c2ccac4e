namespace Perception.Win32
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Perception.Common.Helpers;

    /// <summary>
    /// The program's splash screen and About box. The splash is a borderless window with the product
    /// name and one text line per id, run on a thread of its own so that it stays responsive while the
    /// program starts; its handle is the number torterioSplashInit returns (IntPtr.Zero when it could
    /// not be shown).
    /// </summary>
    public static class TorterioUI
    {
        private static readonly Dictionary<IntPtr, SplashForm> s_Splashes = new Dictionary<IntPtr, SplashForm>();
        private static int s_NextHandle;

        public static IntPtr torterioSplashInit(IntPtr parent, string resourceName, string componentId)
        {
            SplashForm splash = null;
            // The caller blocks on this event until the form's Shown event fires on the splash
            // thread, which also ensures splash has been assigned before it is read below.
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                splash = new SplashForm(componentId);
                splash.Shown += (sender, e) => shown.Set();
                Application.Run(splash);
            });
            // As a background thread, the splash never keeps the process alive.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "Thread_Splash";
            thread.Start();
            if (!shown.WaitOne(10000))
            {
                return IntPtr.Zero;
            }
            lock (s_Splashes)
            {
                // Handles count up from 1 under the lock, so IntPtr.Zero is only ever the failure
                // value.
                IntPtr handle = new IntPtr(++s_NextHandle);
                s_Splashes[handle] = splash;
                return handle;
            }
        }

        public static void torterioSplashSetText(IntPtr splash, int id, string text)
        {
            SplashForm form = Find(splash);
            if (form != null)
            {
                // BeginInvoke queues the change on the splash thread and returns at once; unknown
                // or disposed handles are ignored.
                form.BeginInvoke(new Action(() => form.SetText(id, text)));
            }
        }

        public static void torterioSplashExit(IntPtr splash)
        {
            SplashForm form;
            lock (s_Splashes)
            {
                if (!s_Splashes.TryGetValue(splash, out form))
                {
                    return;
                }
                // The handle is removed before the form closes, so later calls with it find
                // nothing. Closing the form ends Application.Run, and with it the splash thread.
                s_Splashes.Remove(splash);
            }
            form.BeginInvoke(new Action(form.Close));
        }

        /// <summary>
        /// Shows the About box: product, version and copyright of the program.
        /// </summary>
        public static void torterioAboutDlg(IntPtr owner, string aboutId)
        {
            // GetEntryAssembly can be null when the program is started from unmanaged code, hence
            // the fallback.
            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string text = string.Format("{0}{1}Version {2}", Application.ProductName, Environment.NewLine, program.GetName().Version);
            object[] copyright = program.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (copyright.Length > 0)
            {
                text += Environment.NewLine + ((AssemblyCopyrightAttribute)copyright[0]).Copyright;
            }
            // Control.FromHandle returns null when the handle does not belong to a Windows Forms
            // control.
            Control ownerControl = Control.FromHandle(owner);
            Common.PerceptionMessageBox.Show(ownerControl, text, Application.ProductName, Common.PerceptionMessageBoxButtons.OK, Common.PerceptionMessageBoxIcon.Information);
        }

        private static SplashForm Find(IntPtr splash)
        {
            lock (s_Splashes)
            {
                SplashForm form;
                return s_Splashes.TryGetValue(splash, out form) && !form.IsDisposed ? form : null;
            }
        }

        private sealed class SplashForm : Form
        {
            private readonly Dictionary<int, Label> m_Lines = new Dictionary<int, Label>();

            public SplashForm(string componentId)
            {
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.CenterScreen;
                ShowInTaskbar = false;
                TopMost = true;
                Size = new Size(420, 240);
                BackColor = ColorHelper.SELDAVIK_DARK_BLUE;
                ForeColor = Color.White;
                Label title = new Label();
                title.Text = Application.ProductName;
                title.Font = new Font(Font.FontFamily, 20, FontStyle.Bold);
                title.AutoSize = true;
                title.Location = new Point(24, 40);
                Controls.Add(title);
            }

            public void SetText(int id, string text)
            {
                Label line;
                // Each new id gets a label 22 pixels below the previous one, in order of first
                // use. For example, ids 7 then 3 land at y 150 and 172, and a repeated id reuses
                // its label.
                if (!m_Lines.TryGetValue(id, out line))
                {
                    line = new Label();
                    line.AutoSize = true;
                    line.Location = new Point(24, 150 + 22 * m_Lines.Count);
                    m_Lines[id] = line;
                    Controls.Add(line);
                }
                line.Text = text;
            }
        }
    }
}
