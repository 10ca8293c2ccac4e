/*
 * Builds a read-only dialog in code: a rich text box fills the form above a single OK button
 * docked at the bottom. Callers set RTF and then show the form.
 */
namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.DXperience;

    /// <summary>
    /// Shows formatted information (RTF, read-only) with an OK button.
    /// </summary>
    public class RTFInfoForm : PerceptionForm
    {
        private readonly RichTextBox m_Text = new RichTextBox();

        public RTFInfoForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 360);
            m_Text.ReadOnly = true;
            m_Text.BackColor = SystemColors.Window;
            m_Text.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            // Adding the fill text box before the bottom-docked button lets the button take its
            // strip first, so the text box fills only what remains.
            Controls.Add(m_Text);
            Controls.Add(ok);
            // Enter and Escape both close the form with OK.
            AcceptButton = ok;
            CancelButton = ok;
        }

        public string RTF
        {
            get { return m_Text.Rtf; }
            set { m_Text.Rtf = value; }
        }
    }
}
