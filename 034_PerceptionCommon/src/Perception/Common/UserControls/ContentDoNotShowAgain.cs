namespace Perception.Common.UserControls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The content part of a PerceptionMessageBox that lets the user stop a message from coming again.
    /// </summary>
    public class ContentDoNotShowAgain : UserControl
    {
        private readonly CheckBox m_CheckBox = new CheckBox();

        public ContentDoNotShowAgain()
        {
            m_CheckBox.Text = "Do not show this message again";
            m_CheckBox.AutoSize = true;
            m_CheckBox.Location = new Point(0, 4);
            Controls.Add(m_CheckBox);
            Size = new Size(260, 26);
        }

        public bool DontShowAgain
        {
            get { return m_CheckBox.Checked; }
            set { m_CheckBox.Checked = value; }
        }
    }
}
