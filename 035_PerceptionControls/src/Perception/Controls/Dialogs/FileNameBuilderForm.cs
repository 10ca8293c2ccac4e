/*
 * Dialog that wraps FileNameBuilderUserControl with OK and Cancel keys. The constructor hands the
 * extensions and the builder to SetupControl, which edits that same builder as the user types.
 * Closing by any way other than OK restores the backup, so only OK keeps the edits.
 * FormattedFullFileName reads from the control's Builder, which is a new builder when null was
 * passed.
 */
namespace Perception.Controls.Dialogs
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Core.FileSystem;

    /// <summary>
    /// Edits a file name builder in a dialog; Cancel leaves the builder as it was.
    /// FormattedFullFileName is the builder's folder and file pattern afterwards.
    /// </summary>
    public class FileNameBuilderForm : Form
    {
        private readonly FileNameBuilderUserControl m_Setup = new FileNameBuilderUserControl();

        public FileNameBuilderForm(List<string> extensions, FileNameBuilder builder)
        {
            Text = "File name";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 260);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            m_Setup.Dock = DockStyle.Fill;
            Controls.Add(m_Setup);
            Controls.Add(buttons);
            m_Setup.SetupControl(extensions, builder);
        }

        public string FormattedFullFileName
        {
            get { return m_Setup.Builder.FormattedFullFileName; }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancel, Escape and the title-bar close all leave DialogResult other than OK, so each
            // of them rolls back the edits already made to the builder.
            if (DialogResult != DialogResult.OK)
                m_Setup.RestoreBackup();
            base.OnFormClosing(e);
        }
    }
}
