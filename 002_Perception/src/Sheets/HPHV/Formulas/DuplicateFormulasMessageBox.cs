using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.HPHV.Formulas
{
    /// <summary>
    /// Asked before the generated formulas are merged into the formula database when user formulas
    /// carry the names of generated ones: lists the duplicates and lets the user rename the user
    /// formulas or drop all of them (OK), or keep the database as it is (Cancel).
    /// </summary>
    internal class DuplicateFormulasMessageBox : Form
    {
        internal RadioButton radioRenameDuplicates;
        internal RadioButton radioRemoveAll;
        internal ListBox lstBoxDuplicates;

        internal DuplicateFormulasMessageBox()
        {
            Label label = new Label { Dock = DockStyle.Top, Height = 36, Text = "These user formulas have the names of generated formulas:" };
            lstBoxDuplicates = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
            radioRenameDuplicates = new RadioButton { Dock = DockStyle.Bottom, Text = "Rename the user formulas" };
            radioRemoveAll = new RadioButton { Dock = DockStyle.Bottom, Text = "Remove all user formulas" };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            Controls.Add(lstBoxDuplicates);
            Controls.Add(label);
            Controls.Add(radioRenameDuplicates);
            Controls.Add(radioRemoveAll);
            Controls.Add(buttons);

            Text = "Duplicate formulas";
            ClientSize = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
