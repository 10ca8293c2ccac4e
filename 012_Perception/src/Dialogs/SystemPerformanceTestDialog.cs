using System;
using System.IO;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.SystemPerformanceTests.CustomEventArgs;
using Perception.SystemPerformanceTests.Logger;
using Perception.SystemPerformanceTests.Managers;
using Perception.SystemPerformanceTests.Resources;

namespace Perception.Dialogs
{
    /// <summary>
    /// Runs the system performance tests the manager holds and shows each one's result with its
    /// advice; the logger writes results.xml when they have finished.
    /// </summary>
    internal class SystemPerformanceTestDialog : Form
    {
        private readonly ListView m_Results = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly ProgressBar m_Progress = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label m_Status = new Label { Dock = DockStyle.Top, Height = 36 };
        private readonly Button m_Close = new Button { Text = PerformanceTestResources.IDS_DIALOG_CLOSE, Dock = DockStyle.Bottom, Enabled = false, DialogResult = DialogResult.OK };

        public SystemPerformanceTestDialog()
        {
            Text = PerformanceTestResources.IDS_DIALOG_TITLE;
            Width = 640;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            m_Results.Columns.Add("", 160);
            m_Results.Columns.Add("", 90);
            m_Results.Columns.Add("", 360);
            Controls.AddRange(new Control[] { m_Results, m_Status, m_Progress, m_Close });
            AcceptButton = m_Close;
        }

        /// <summary>True once all tests have finished.</summary>
        public bool Finished { get; private set; }

        /// <summary>Shows the dialog and runs the tests; returns when the user closes it.</summary>
        public void PerformTests(IWin32Window owner)
        {
            ShowDialog(owner);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SystemPerformanceTestManager manager = SystemPerformanceTestManager.Instance;
            // The logger writes results.xml on TestsFinished and subscribes when it is first made; made
            // here, before the dialog subscribes, it has written the file when the dialog reports the end.
            TestResultLogger logger = TestResultLogger.Instance;
            manager.TestStarted += Manager_TestStarted;
            manager.TestFinished += Manager_TestFinished;
            manager.TestsFinished += Manager_TestsFinished;
            manager.PerformTests();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The tests run on: closing waits until they have finished.
            if (!Finished) { e.Cancel = true; return; }
            base.OnFormClosing(e);
        }

        private void OnUI(Action action)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        private void Manager_TestStarted(object sender, ExtendedTestStartedEventArgs e)
        {
            OnUI(() => { m_Status.Text = string.Format(PerformanceTestResources.IDS_DIALOG_RUNNING, e.Test.Name); m_Progress.Value = Math.Min(100, e.TotalProgress); });
        }

        private void Manager_TestFinished(object sender, ExtendedTestFinishedEventArgs e)
        {
            ISystemPerformanceTest test = e.Test;
            OnUI(() =>
            {
                m_Results.Items.Add(new ListViewItem(new[] { test.Name, test.Result.ToString(), test.ResultDescription ?? string.Empty }));
                m_Progress.Value = Math.Min(100, e.TotalProgress);
            });
        }

        private void Manager_TestsFinished(object sender, EventArgs e)
        {
            SystemPerformanceTestManager manager = SystemPerformanceTestManager.Instance;
            manager.TestStarted -= Manager_TestStarted;
            manager.TestFinished -= Manager_TestFinished;
            manager.TestsFinished -= Manager_TestsFinished;
            OnUI(() =>
            {
                Finished = true;
                m_Progress.Value = 100;
                m_Status.Text = string.Format(PerformanceTestResources.IDS_DIALOG_FINISHED,
                    Path.Combine(Folders.CommonApplicationData, PerformanceTestResources.IDS_DIR_RESULTS, "results.xml"));
                m_Close.Enabled = true;
            });
        }
    }
}
