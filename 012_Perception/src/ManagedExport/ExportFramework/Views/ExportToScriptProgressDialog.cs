/*
 * Runs one export on a background thread when the dialog first appears. Every progress and
 * completion event is passed back to the UI thread with BeginInvoke. The single button aborts the
 * export while it runs and closes the dialog once Finished has run. Success and Message hold the
 * outcome for the caller after the dialog closes.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.Scripting;

namespace Perception.ManagedExport.ExportFramework.Views
{
    /// <summary>
    /// Progress of the export script action: starts the export when shown, follows its completion
    /// and closes when it has finished, or shows the result (and waits for OK) when it failed or
    /// the finishing message is wanted. Cancel aborts the export.
    /// </summary>
    internal class ExportToScriptProgressDialog : Form
    {
        public readonly Label lblInfoHelpText = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly ProgressBar m_Progress = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label m_Result = new Label { Dock = DockStyle.Fill };
        private readonly CheckBox m_HideOK = new CheckBox { Text = "Do not show this message again", Dock = DockStyle.Bottom };
        private readonly Button m_Button = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
        private ExportToExporter m_Exporter;
        private bool m_Done;

        public ExportToScriptProgressDialog(ExportInfo exportInfo)
        {
            ExportInfo = exportInfo;
            Text = "Export";
            Width = 420;
            Height = 220;
            StartPosition = FormStartPosition.CenterParent;
            m_Button.Click += (s, e) => { if (m_Done) Close(); else m_Exporter?.Abort(); };
            Controls.AddRange(new Control[] { m_Result, m_Progress, lblInfoHelpText, m_HideOK, m_Button });
        }

        internal ExportInfo ExportInfo { get; set; }

        public bool HideOKDialog { get { return m_HideOK.Checked; } set { m_HideOK.Checked = value; } }

        /// <summary>Whether the last export succeeded, and its message.</summary>
        public bool Success { get; private set; }

        public string Message { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_Exporter = new ExportToExporter(ExportInfo);
            // Progress arrives on the worker thread. It is clamped to the bar's 0–100 range,
            // because the bar's Value setter throws outside it.
            m_Exporter.CompletionChanged += c => BeginInvoke(new MethodInvoker(() => m_Progress.Value = Math.Max(0, Math.Min(100, c))));
            Thread thread = new Thread(() =>
            {
                string message;
                bool success = m_Exporter.Execute(out message);
                // On success the message is the output file name rather than the exporter's
                // message.
                BeginInvoke(new MethodInvoker(() => Finished(success, success ? m_Exporter.OutputFileName : message)));
            }) { Name = "ExportToScriptProgress", IsBackground = true };
            thread.Start();
        }

        private void Finished(bool success, string message)
        {
            m_Done = true;
            Success = success;
            Message = message;
            // When the message is suppressed, a successful export closes at once. Otherwise the
            // result stays up until OK.
            if (success && HideOKDialog) { Close(); return; }
            // A failure leaves the bar where the export stopped.
            m_Progress.Value = success ? 100 : m_Progress.Value;
            m_Result.Text = message;
            m_Button.Text = "OK";
        }
    }
}
