namespace Perception.Dialogs
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Core.Diagnostics;
    using Perception.EngineCommon;
    using Perception.EngineCommon.CustomEventArgs;
    using Perception.ILO.Engine;

    /// <summary>
    /// Connects mainframes of the acquisition system's configuration and shows how it goes, one line per
    /// step. Once all are connected it closes by itself when AutoClose is set (the user can change that
    /// while it runs); otherwise, and after a failure, it stays open until the user closes it. The
    /// mainframes connect one after the other on the dialog's thread, the dialog repainting between them.
    /// Each step is reported through the Connection events (the dialog's window handle is the connection's id).
    /// </summary>
    public class MainframeConnectionDialog : Form
    {
        private const int c_Margin = 12;

        private readonly ListBox m_Log = new ListBox();
        private readonly ProgressBar m_Progress = new ProgressBar();
        private readonly CheckBox m_AutoClose = new CheckBox();
        private readonly Button m_Close = new Button();
        private CfgMainFrame[] m_MainFrames = new CfgMainFrame[0];
        private ConnectionInfo m_Info;
        private int m_Next;
        private bool m_Failed;
        private bool m_Running;

        public MainframeConnectionDialog()
        {
            Text = "Mainframe connection";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 260);

            m_Log.IntegralHeight = false;
            m_Log.Bounds = new Rectangle(c_Margin, c_Margin, ClientSize.Width - 2 * c_Margin, 160);
            m_Progress.Bounds = new Rectangle(c_Margin, m_Log.Bottom + 8, m_Log.Width, 18);
            m_AutoClose.Text = "Close this dialog when the connection succeeded";
            m_AutoClose.AutoSize = true;
            m_AutoClose.Location = new Point(c_Margin, m_Progress.Bottom + 10);
            m_Close.Text = "Close";
            m_Close.Enabled = false;
            m_Close.Bounds = new Rectangle(ClientSize.Width - c_Margin - 80, ClientSize.Height - c_Margin - 26, 80, 26);
            m_Close.Click += delegate { DialogResult = m_Failed ? DialogResult.Abort : DialogResult.OK; };
            Controls.AddRange(new Control[] { m_Log, m_Progress, m_AutoClose, m_Close });
        }

        /// <summary>Whether the dialog closes by itself after a successful connection.</summary>
        public bool AutoClose
        {
            get { return m_AutoClose.Checked; }
            set { m_AutoClose.Checked = value; }
        }

        /// <summary>
        /// Shows the dialog and connects the mainframes; OK when all connected, Abort when one failed.
        /// With ConnectionInfo.RestoreFactoryDefaults the acquisition system's default settings are applied
        /// once they are connected.
        /// </summary>
        public DialogResult Connect(IWin32Window owner, CfgMainFrame[] mainframes, ConnectionInfo connectionInfo)
        {
            m_MainFrames = mainframes ?? new CfgMainFrame[0];
            m_Info = connectionInfo ?? new ConnectionInfo();
            m_Next = 0;
            m_Failed = false;
            m_Progress.Maximum = Math.Max(1, m_MainFrames.Length);
            return owner == null ? ShowDialog() : ShowDialog(owner);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_Running = true;
            BeginInvoke(new MethodInvoker(ConnectNext));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The connection runs to its end; the dialog cannot be closed meanwhile.
            if (m_Running && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void Log(string line, string name, ActionResult result = ActionResult.Success)
        {
            m_Log.Items.Add(line);
            m_Log.TopIndex = m_Log.Items.Count - 1;
            Connection.FireConnectionProgress(this, new ConnectionProgressEventArgs(Handle, result, line, line, name));
        }

        /// <summary>Connects the next mainframe, then posts the one after it.</summary>
        private void ConnectNext()
        {
            if (IsDisposed)
            {
                return;
            }
            if (m_Next >= m_MainFrames.Length)
            {
                Finish();
                return;
            }

            CfgMainFrame mainFrame = m_MainFrames[m_Next++];
            if (mainFrame == null)
            {
                m_Failed = true;
                Log("A mainframe to connect is not available.", string.Empty, ActionResult.Fail);
            }
            else
            {
                Log("Connecting " + mainFrame.Name + " (" + mainFrame.Type + ")...", mainFrame.Name);
                m_Log.Update();
                try
                {
                    CtrlMainFrame connected = null;
                    mainFrame.Connect(Environment.UserName, string.Empty, string.Empty, null, ref connected);
                    Log(mainFrame.Name + ": connected, " + connected.Recorders.Count + " recorder(s).", mainFrame.Name);
                }
                catch (Exception ex)
                {
                    m_Failed = true;
                    DiagnosticsLogger.ReportException(ex);
                    Log(mainFrame.Name + ": connection failed: " + ex.Message, mainFrame.Name, ActionResult.Fail);
                }
            }
            m_Progress.Value = Math.Min(m_Next, m_Progress.Maximum);
            BeginInvoke(new MethodInvoker(ConnectNext));
        }

        private void Finish()
        {
            if (!m_Failed && m_Info.RestoreFactoryDefaults && m_MainFrames.Length > 0)
            {
                Log("Restoring the factory default settings...", string.Empty);
                CtrlAcquisitionSystemFactory.Create().SetDefaultSetting();
            }
            m_Log.Items.Add(m_Failed ? "The connection failed." : "The connection succeeded.");
            if (m_Failed)
            {
                Connection.FireConnectionFailed(this, new ConnectionFailedEventArgs(Handle, "The connection failed.", "The connection failed."));
            }
            else
            {
                Connection.FireConnectionFinished(this, new ConnectionFinishedEventArgs(Handle, ActionResult.Success, "Mainframes"));
            }
            m_Progress.Value = m_Progress.Maximum;
            m_Running = false;
            m_Close.Enabled = true;
            AcceptButton = m_Close;
            m_Close.Focus();
            if (!m_Failed && AutoClose)
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
