using System.Linq;
using System.Windows.Forms;

namespace Perception.Processing.UI
{
    /// <summary>
    /// The automation's progress window (Window > Automation progress): one line per step.
    /// </summary>
    internal class AutomationProgressForm : Form
    {
        private readonly ListBox m_Lines = new ListBox { Dock = DockStyle.Fill };

        public AutomationProgressForm()
        {
            Text = "Automation progress";
            Width = 420;
            Height = 260;
            ShowInTaskbar = false;
            Controls.Add(m_Lines);
        }

        public string[] Lines { get { return m_Lines.Items.Cast<object>().Select(o => o.ToString()).ToArray(); } }

        public void AddLine(string line)
        {
            if (InvokeRequired && IsHandleCreated) { BeginInvoke(new MethodInvoker(() => AddLine(line))); return; }
            m_Lines.Items.Add(line);
            m_Lines.TopIndex = m_Lines.Items.Count - 1;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing only hides the window: the automation keeps writing into it.
            if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); }
            base.OnFormClosing(e);
        }
    }
}
