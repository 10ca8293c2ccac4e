/*
 * Fixed-size dialog frame for restriction password forms. Subclasses add labelled masked rows
 * through AddPasswordBox. Pressing OK asks the subclass's Accept whether the form closes and with
 * which result. Cancel closes the form directly.
 */
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>
    /// Common layout of the small restriction password forms: labelled password boxes and
    /// OK/Cancel; a subclass decides in Accept whether OK closes the form.
    /// </summary>
    internal abstract class RestrictionsPasswordFormBase : Form
    {
        /// <summary>
        /// Two columns, so each AddPasswordBox call fills one row with its label and then its box.
        /// </summary>
        private readonly TableLayoutPanel m_Table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        /// <summary>
        /// Shared with subclasses, which write the reason for a rejected OK here.
        /// </summary>
        protected readonly Label m_Error = new Label { Dock = DockStyle.Bottom, Height = 34, ForeColor = System.Drawing.Color.DarkRed };

        protected RestrictionsPasswordFormBase(string title)
        {
            Text = title;
            Width = 380;
            Height = 200;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so pressing it never closes the form by itself.
            // Only a result other than None from Accept is set and closes the form. Cancel closes
            // through its DialogResult.
            ok.Click += (s, e) => { DialogResult result = Accept(); if (result != DialogResult.None) { DialogResult = result; Close(); } };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            // Enter presses OK, which goes through Accept. Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            // The table is docked to fill, so it takes the space left above the two bottom-docked
            // controls, the error label and the button row.
            Controls.AddRange(new Control[] { m_Table, m_Error, buttons });
        }

        protected static RestrictionsPassword Password
        {
            // Read anew on every access from the object manager singleton, so every form works on
            // the same password object.
            get { return PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword; }
        }

        protected TextBox AddPasswordBox(string label)
        {
            TextBox box = new TextBox { UseSystemPasswordChar = true, Width = 200 };
            m_Table.Controls.Add(new Label { Text = label, AutoSize = true });
            m_Table.Controls.Add(box);
            return box;
        }

        /// <summary>The result the form closes with; None keeps it open (with the reason shown).</summary>
        protected abstract DialogResult Accept();
    }
}
