/*
 * Dialog that edits the output path for a bitmap-to-file action while keeping the caller's
 * FileNameBuilder in sync with the text box. Every text change writes FormattedFullFileName onto
 * the builder passed in, which Builder returns as the same object. One button picks a path with a
 * save dialog; the other opens a FileNameBuilderForm limited to .png.
 */
using Perception.Core.FileSystem;
using Perception.DXperience;
using Perception.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception
{
    partial class BitmapCopyToFilePropertiesForm : PerceptionForm
    {
        private FileNameBuilder m_Builder;
        internal FileNameBuilder Builder
        {
            get { return m_Builder; }
        }

        internal BitmapCopyToFilePropertiesForm(string cTitle, FileNameBuilder Builder)
            : base()
        {
            InitializeComponent();

            Text = string.Format(Resources.IDS_ACTION_BITMAP_TO_FILE_TITLE, cTitle);
            // The builder is assigned after InitializeComponent, so text changes raised during
            // initialization find m_Builder null; the check in textBoxOutput_TextChanged covers
            // that.
            m_Builder = Builder;
        }

        private void buttonBrowseOutput_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = Resources.IDS_ACTION_BITMAP_TO_FILE_SELECT;
                dlg.DefaultExt = Resources.IDS_ACTION_BITMAP_TO_FILE_EXTENSION;
                dlg.Filter = Resources.IDS_ACTION_BITMAP_TO_FILE_FILTER;
                dlg.FileName = textBoxOutput.Text;
                // Existence checks and the overwrite prompt are off so a path that does not exist
                // yet can be chosen; overwriting is governed later by the builder's
                // OverWriteFiles.
                dlg.CheckFileExists = false;
                dlg.CheckPathExists = false;
                dlg.OverwritePrompt = false;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                textBoxOutput.Text = dlg.FileName;
            }
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            // The current text is pushed into the builder first so the builder dialog starts from
            // what the user typed.
            m_Builder.FormattedFullFileName = textBoxOutput.Text;
            List<string> extensions = new List<string>();
            extensions.Add(".png");
            using (Perception.Controls.Dialogs.FileNameBuilderForm dlg = new Perception.Controls.Dialogs.FileNameBuilderForm(extensions, m_Builder))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // Setting the text raises TextChanged, which writes the chosen name back into the
                // builder.
                textBoxOutput.Text = dlg.FormattedFullFileName;
            }
        }

        private void textBoxOutput_TextChanged(object sender, EventArgs e)
        {
            if (m_Builder != null)
                m_Builder.FormattedFullFileName = textBoxOutput.Text;
        }
    }
}
