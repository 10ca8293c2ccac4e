namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.DXperience;

    /// <summary>
    /// Asks for a new name (of a header, a meter, a display): the caption says what is renamed,
    /// RenameText holds the name before and after.
    /// </summary>
    public class RenameForm : PerceptionForm
    {
        private readonly TextBox m_TextBox = new TextBox();

        public RenameForm(string caption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 76);
            m_TextBox.SetBounds(12, 12, 276, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(132, 42, 75, 23);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(213, 42, 75, 23);
            Controls.Add(m_TextBox);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string RenameText
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }
    }
}
