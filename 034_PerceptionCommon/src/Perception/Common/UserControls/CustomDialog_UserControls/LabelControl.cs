namespace Perception.Common.UserControls.CustomDialog_UserControls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The plain title part of a PerceptionMessageBox: the message text, wrapped to the box's width.
    /// </summary>
    public class LabelControl : UserControl
    {
        private readonly Label m_Label;

        public LabelControl()
        {
            m_Label = new Label();
            m_Label.AutoSize = true;
            m_Label.MaximumSize = new Size(420, 0);
            m_Label.Location = new Point(0, 0);
            Controls.Add(m_Label);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public string LabelText
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }
    }
}
