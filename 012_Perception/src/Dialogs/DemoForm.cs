/*
 * Builds, in code, a fixed-size OK dialog telling the user that the program runs on a demo licence
 * and, when the date can be read, when it ends.
 */
using System.Windows.Forms;

namespace Perception.Dialogs
{
    /// <summary>
    /// The demo licence reminder: tells that the program runs with a demo licence and when it ends.
    /// </summary>
    internal class DemoForm : Form
    {
        public DemoForm()
        {
            Width = 380;
            Height = 170;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            Label text = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };
            // Any exception while reading the expiration date falls back to the text without a
            // date, so the dialog always opens. {0:d} prints the date in the current culture's
            // short date format.
            try
            {
                text.Text = string.Format("This program runs with a demo licence, which ends on {0:d}.", SecurityKeyHelper.Instance.ExpirationDate);
            }
            catch (System.Exception)
            {
                text.Text = "This program runs with a demo licence.";
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            Controls.AddRange(new Control[] { text, ok });
        }
    }
}
