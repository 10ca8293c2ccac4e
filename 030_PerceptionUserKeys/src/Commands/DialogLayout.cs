/*
 * Lays out a dialog that has no designer. The given controls fill a two-column table in order, so
 * they must alternate label and field. OK and Cancel go in a strip at the bottom and become the
 * form's accept and cancel buttons. The form is then made a fixed dialog, centred on its parent
 * and sized from the number of pairs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.UserKeys.Commands
{
    /// <summary>
    /// Lays out the small dialogs of this assembly that have no designer file: label and field pairs in two columns,
    /// with OK and Cancel below.
    /// </summary>
    internal static class DialogLayout
    {
        internal static void Build(Form form, Control[] pairs)
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoSize = true };
            // The first column fits the widest label, and the second column takes the rest of the
            // width.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (Control control in pairs)
            {
                if (control is Label)
                {
                    control.Anchor = AnchorStyles.Left;
                    ((Label)control).AutoSize = true;
                }
                table.Controls.Add(control);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(4) };
            // RightToLeft flow places the first control added at the right, so Cancel is rightmost
            // and OK sits to its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(table);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            // The height is 40 plus 30 per pair plus 40. Three pairs (six controls) give 40 + 90 +
            // 40 = 170 at a width of 380. The integer division drops an odd trailing control from
            // the count.
            form.ClientSize = new Size(380, 40 + 30 * (pairs.Length / 2) + 40);
        }
    }
}
