/*
 * A WinForms dialog built entirely in code. The caller fills the public properties before showing
 * it, and the properties read from and write to the controls directly. When the user closes the
 * form with OK, DialogResultOK fires, and the handler reads the same properties back. Ticking the
 * Wait box is what enables the timeout controls.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Perception.Processing.UI
{
    /// <summary>
    /// Configuration dialog of the "run external program" action: program, arguments, window
    /// style, and whether to wait for it (with a timeout in milliseconds). OK raises DialogResultOK,
    /// through which the action takes the values.
    /// </summary>
    public class RunExternalProgramDlg : Form
    {
        private readonly TextBox m_Filename = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox m_Arguments = new TextBox { Dock = DockStyle.Top };
        private readonly ComboBox m_Mode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly CheckBox m_Wait = new CheckBox { Text = "Wait until the program ends", Dock = DockStyle.Top };
        private readonly CheckBox m_UseTimeout = new CheckBox { Text = "Stop waiting after (ms)", Dock = DockStyle.Top };
        /// <summary>
        /// Maximum is int.MaxValue, so the (int) cast in Timeout can never overflow.
        /// </summary>
        private readonly NumericUpDown m_Timeout = new NumericUpDown { Minimum = 0, Maximum = int.MaxValue, Dock = DockStyle.Top };

        public event EventHandler DialogResultOK;

        public RunExternalProgramDlg(string caption)
        {
            Text = caption;
            Width = 420;
            Height = 280;
            // The enum names are both the list items and the parse source, so the Mode getter and
            // setter round-trip through ToString and TryParse.
            m_Mode.Items.AddRange(Enum.GetNames(typeof(ProcessWindowStyle)));
            Button browse = new Button { Text = "...", Dock = DockStyle.Top };
            browse.Click += (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog { FileName = m_Filename.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK) m_Filename.Text = dialog.FileName;
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // With right-to-left flow, cancel is added first and lands rightmost, and OK sits to
            // its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
            m_Wait.CheckedChanged += (s, e) => m_UseTimeout.Enabled = m_Timeout.Enabled = m_Wait.Checked;
            // Docking is processed from the last-added control, so the reversed order shows
            // filename, browse, arguments, mode, wait and timeout from top to bottom.
            Controls.AddRange(new Control[] { m_Timeout, m_UseTimeout, m_Wait, m_Mode, m_Arguments, browse, m_Filename, buttons });
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // The event is raised after base closing, and only when OK closed the form.
            if (DialogResult == DialogResult.OK) DialogResultOK?.Invoke(this, EventArgs.Empty);
        }

        public string Filename { get { return m_Filename.Text; } set { m_Filename.Text = value ?? string.Empty; } }

        public string Arguments { get { return m_Arguments.Text; } set { m_Arguments.Text = value ?? string.Empty; } }

        public ProcessWindowStyle Mode
        {
            // With no selection, SelectedItem is null, TryParse fails, and Normal is returned.
            get { ProcessWindowStyle mode; return Enum.TryParse(m_Mode.SelectedItem as string, out mode) ? mode : ProcessWindowStyle.Normal; }
            set { m_Mode.SelectedItem = value.ToString(); }
        }

        /// <summary>
        /// Enabling is set here too because CheckedChanged doesn't fire when the value is
        /// unchanged, for example on the initial false.
        /// </summary>
        public bool Wait { get { return m_Wait.Checked; } set { m_Wait.Checked = value; m_UseTimeout.Enabled = m_Timeout.Enabled = value; } }

        public bool UseTimeout { get { return m_UseTimeout.Checked; } set { m_UseTimeout.Checked = value; } }

        /// <summary>
        /// Negative values become 0.
        /// </summary>
        public int Timeout { get { return (int)m_Timeout.Value; } set { m_Timeout.Value = Math.Max(0, value); } }
    }
}
