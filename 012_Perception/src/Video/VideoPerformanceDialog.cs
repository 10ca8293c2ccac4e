/*
 * Fixed-size dialog that shows an advice text about video performance, set through Message. It can
 * also show a "don't show this again" check box, which ShowHidePerformanceDialog turns on.
 * HidePerformanceDialog reports whether that box is ticked.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception.DXperience;

namespace Perception.Video
{
    /// <summary>
    /// Advice about the video system (a message), with "don't show this again" when
    /// ShowHidePerformanceDialog allows it; HidePerformanceDialog is the user's answer.
    /// </summary>
    internal class VideoPerformanceDialog : PerceptionForm
    {
        private readonly Label m_lblMessage = new Label { Location = new Point(16, 16), Size = new Size(400, 96) };
        /// <summary>
        /// Starts hidden, so the hide choice is offered only when ShowHidePerformanceDialog is set.
        /// </summary>
        private readonly CheckBox m_chkHide = new CheckBox { Text = "Don't show this again", Location = new Point(16, 120), AutoSize = true, Visible = false };

        public VideoPerformanceDialog()
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(432, 184);
            // OK closes the dialog through its DialogResult and is also the Enter key's button.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(340, 148) };
            Controls.AddRange(new Control[] { m_lblMessage, m_chkHide, ok });
            AcceptButton = ok;
        }

        public string Message
        {
            get { return m_lblMessage.Text; }
            set { m_lblMessage.Text = value; }
        }

        public bool ShowHidePerformanceDialog
        {
            get { return m_chkHide.Visible; }
            set { m_chkHide.Visible = value; }
        }

        public bool HidePerformanceDialog
        {
            // A tick counts only while the check box is visible.
            get { return m_chkHide.Visible && m_chkHide.Checked; }
        }
    }
}
