/*
 * Builds the start dialog's radio buttons from a text table, one per start choice, and tags each
 * button with the choice whose number is its index. Because of that tagging, the table order must
 * match the choice numbering. Selection sets and reads the checked option, and falls back to the
 * first option when the wanted or checked one is disabled. EnableAutoConfig switches the two
 * automatic-setup options. Callers set these properties before showing the dialog and read
 * Selection, RememberSelection and DontShow after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.Sheets;

namespace Perception.Dialogs
{
    /// <summary>
    /// The start dialog (first start and File > New): how to begin, a new or stored workbench, a
    /// stored experiment, or the automatic setup of the connected hardware (offered only where
    /// EnableAutoConfig allows it), with "remember my selection" and, at the first start, "don't
    /// show this again".
    /// </summary>
    internal class PerceptionStartDialog : PerceptionForm
    {
        /// <summary>
        /// Entry i becomes option i and is cast to choice i, so inserting or reordering texts
        /// shifts which choice each option reports.
        /// </summary>
        private static readonly string[] s_Texts =
        {
            "Start with a new workbench",
            "Open a stored workbench",
            "Open an experiment and start the acquisition",
            "Open an experiment and pause",
            "Set up and connect the hardware automatically",
            "Set up, connect and start automatically",
        };

        private readonly RadioButton[] m_Options = new RadioButton[s_Texts.Length];
        private readonly CheckBox m_chkRemember = new CheckBox { Text = "Remember my selection", AutoSize = true };
        private readonly CheckBox m_chkDontShow = new CheckBox { Text = "Don't show this dialog again", AutoSize = true };

        public PerceptionStartDialog()
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // The height allows 24 pixels per option plus margins. With six options the client
            // area is 274 pixels high, which leaves room for the check boxes and buttons below the
            // last option.
            ClientSize = new Size(380, 70 + 24 * s_Texts.Length + 60);

            int top = 12;
            for (int index = 0; index < s_Texts.Length; index++, top += 24)
            {
                m_Options[index] = new RadioButton { Text = s_Texts[index], Location = new Point(16, top), AutoSize = true, Tag = (PerceptionStartSelection)index };
                Controls.Add(m_Options[index]);
            }

            // By now top has passed the last option (12 + 6 × 24 = 156), so the check boxes and
            // buttons follow it.
            m_chkRemember.Location = new Point(16, top + 8);
            m_chkDontShow.Location = new Point(16, top + 32);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(200, top + 64) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(288, top + 64) };
            Controls.AddRange(new Control[] { m_chkRemember, m_chkDontShow, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Selection = PerceptionStartSelection.NewWorkbench;
        }

        public bool EnableAutoConfig
        {
            // Both automatic options are always switched together, so the first one stands for the
            // pair.
            get { return m_Options[(int)PerceptionStartSelection.AutoSetupConnect].Enabled; }
            set
            {
                m_Options[(int)PerceptionStartSelection.AutoSetupConnect].Enabled = value;
                m_Options[(int)PerceptionStartSelection.AutoSetupConnectStart].Enabled = value;
            }
        }

        public bool ShowDontShow
        {
            get { return m_chkDontShow.Visible; }
            set { m_chkDontShow.Visible = value; }
        }

        public bool RememberSelection
        {
            get { return m_chkRemember.Checked; }
            set { m_chkRemember.Checked = value; }
        }

        public bool DontShow
        {
            // This stays false while the check box is hidden, even if it was ticked.
            get { return m_chkDontShow.Visible && m_chkDontShow.Checked; }
        }

        public PerceptionStartSelection Selection
        {
            get
            {
                // Returns the first option that is both checked and enabled. If an option was
                // checked and later disabled through EnableAutoConfig, it is passed over and
                // NewWorkbench is reported.
                foreach (RadioButton option in m_Options)
                {
                    if (option.Checked && option.Enabled)
                    {
                        return (PerceptionStartSelection)option.Tag;
                    }
                }
                return PerceptionStartSelection.NewWorkbench;
            }
            set
            {
                // Checking a radio button unchecks its siblings on the form. If the wanted option
                // is disabled, the first option is checked instead.
                RadioButton option = m_Options[(int)value];
                (option.Enabled ? option : m_Options[0]).Checked = true;
            }
        }
    }
}
