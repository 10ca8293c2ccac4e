/*
 * A table of label and editor rows bound to a FileNameBuilder. SetupControl takes the builder, or
 * a new one for null, and keeps a Clone as a backup. It fills the editors with m_Filling set so
 * their change events write nothing, then syncs the extension and shows the preview. After that,
 * each editor's change event goes through Edit, which sets one builder property and rebuilds the
 * preview with FileNameBuilder.Build. Browse puts the chosen folder into the folder box, and from
 * there it follows the same TextChanged path.
 */
namespace Perception.Controls.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Core.FileSystem;

    /// <summary>
    /// Edits a file name builder: folder (unless FolderSettingsVisible is off), file name
    /// pattern, extension, whether the recording name and trigger number are added, the first
    /// number for %autonumber% and whether files may be overwritten. The builder is changed as
    /// the user edits; RestoreBackup puts back what it held when SetupControl got it. A preview
    /// shows the name the builder gives now.
    /// </summary>
    public class FileNameBuilderUserControl : UserControl
    {
        private readonly TableLayoutPanel m_Table = new TableLayoutPanel();
        private readonly Label m_FolderLabel = new Label { Text = "Folder", AutoSize = true, Anchor = AnchorStyles.Left };
        /// <summary>
        /// Holds the folder box and the browse button, so FolderSettingsVisible hides both together
        /// with the label.
        /// </summary>
        private readonly Panel m_FolderRow = new Panel { Height = 24 };
        private readonly TextBox m_Folder = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox m_File = new TextBox();
        private readonly ComboBox m_Extension = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox m_AddRecName = new CheckBox { Text = "Add the recording name", AutoSize = true };
        private readonly CheckBox m_AddTrigger = new CheckBox { Text = "Add the trigger number", AutoSize = true };
        /// <summary>
        /// The minimum is left at NumericUpDown's default of 0, so the first number ranges from 0
        /// to 999999.
        /// </summary>
        private readonly NumericUpDown m_AutoNumber = new NumericUpDown { Maximum = 999999 };
        private readonly CheckBox m_OverWrite = new CheckBox { Text = "Overwrite existing files", AutoSize = true };
        private readonly Label m_Preview = new Label { AutoEllipsis = true, ForeColor = SystemColors.GrayText };
        private FileNameBuilder m_Builder;
        /// <summary>
        /// The Clone taken in SetupControl. RestoreBackup copies values back from it instead of
        /// swapping objects, so the builder the caller holds stays the one that was edited.
        /// </summary>
        private FileNameBuilder m_Backup;
        /// <summary>
        /// True while SetupControl fills the editors, so Edit ignores the change events this
        /// raises.
        /// </summary>
        private bool m_Filling;

        public FileNameBuilderUserControl()
        {
            Button browse = new Button { Text = "...", Width = 28, Dock = DockStyle.Right };
            browse.Click += Browse_Click;
            m_FolderRow.Controls.Add(m_Folder);
            m_FolderRow.Controls.Add(browse);

            m_Table.Dock = DockStyle.Fill;
            m_Table.ColumnCount = 2;
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(m_FolderLabel, m_FolderRow);
            AddRow(new Label { Text = "File name (" + FileNameBuilder.AutoNumberPlaceHolder + " for a number)", AutoSize = true, Anchor = AnchorStyles.Left }, m_File);
            AddRow(new Label { Text = "Extension", AutoSize = true, Anchor = AnchorStyles.Left }, m_Extension);
            AddRow(new Label { Text = "First number", AutoSize = true, Anchor = AnchorStyles.Left }, m_AutoNumber);
            AddRow(null, m_AddRecName);
            AddRow(null, m_AddTrigger);
            AddRow(null, m_OverWrite);
            AddRow(null, m_Preview);
            Controls.Add(m_Table);

            // Before SetupControl, m_Builder is null and Edit ignores these events.
            m_Folder.TextChanged += (s, e) => Edit(b => b.FormattedFolder = m_Folder.Text);
            m_File.TextChanged += (s, e) => Edit(b => b.FormattedFile = m_File.Text);
            m_Extension.SelectedIndexChanged += (s, e) => Edit(b => b.Extension = SelectedExtension);
            m_AddRecName.CheckedChanged += (s, e) => Edit(b => b.AddRecNameToFile = m_AddRecName.Checked);
            m_AddTrigger.CheckedChanged += (s, e) => Edit(b => b.AddTriggerNumberToFile = m_AddTrigger.Checked);
            m_AutoNumber.ValueChanged += (s, e) => Edit(b => b.AutoNumberStart = (int)m_AutoNumber.Value);
            m_OverWrite.CheckedChanged += (s, e) => Edit(b => b.OverWriteFiles = m_OverWrite.Checked);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileNameBuilder Builder
        {
            get { return m_Builder; }
        }

        [DefaultValue(true)]
        public bool FolderSettingsVisible
        {
            get { return m_FolderRow.Visible; }
            set { m_FolderRow.Visible = m_FolderLabel.Visible = value; }
        }

        /// <summary>
        /// The chosen extension; setting one that is not offered adds it.
        /// </summary>
        public string SelectedExtension
        {
            // Empty when nothing is selected, for example when no extensions are offered and the
            // builder has none.
            get { return m_Extension.SelectedItem as string ?? string.Empty; }
            set
            {
                // Null or empty is ignored and leaves the current selection.
                if (string.IsNullOrEmpty(value))
                    return;
                if (!m_Extension.Items.Contains(value))
                    m_Extension.Items.Add(value);
                m_Extension.SelectedItem = value;
            }
        }

        public void SetupControl(List<string> extensions, FileNameBuilder builder)
        {
            // For a null argument, a new builder is created, and Builder returns it from then on.
            m_Builder = builder ?? new FileNameBuilder();
            m_Backup = m_Builder.Clone();
            m_Filling = true;
            try
            {
                m_Extension.Items.Clear();
                // A null extension list is treated as empty.
                foreach (string extension in extensions ?? new List<string>())
                    m_Extension.Items.Add(extension);
                m_Folder.Text = m_Builder.FormattedFolder;
                m_File.Text = m_Builder.FormattedFile;
                // The builder's own extension wins and is added if it is not offered. Otherwise
                // the first offered extension is chosen, and with none offered nothing is
                // selected.
                if (!string.IsNullOrEmpty(m_Builder.Extension))
                    SelectedExtension = m_Builder.Extension;
                else if (m_Extension.Items.Count > 0)
                    m_Extension.SelectedIndex = 0;
                m_AddRecName.Checked = m_Builder.AddRecNameToFile;
                m_AddTrigger.Checked = m_Builder.AddTriggerNumberToFile;
                // Out-of-range starts are clamped only on screen, for example -5 to 0 or 2000000
                // to 999999. m_Filling blocks the write, so the builder keeps its value until the
                // user changes the number.
                m_AutoNumber.Value = Math.Max(m_AutoNumber.Minimum, Math.Min(m_AutoNumber.Maximum, m_Builder.AutoNumberStart));
                m_OverWrite.Checked = m_Builder.OverWriteFiles;
            }
            finally
            {
                m_Filling = false;
            }
            // Written after m_Filling is cleared so the builder matches the combo box. An empty
            // builder extension becomes the first offered one, or empty when none are offered.
            m_Builder.Extension = SelectedExtension;
            ShowPreview();
        }

        /// <summary>
        /// Puts back into the builder what it held when SetupControl got it.
        /// </summary>
        public void RestoreBackup()
        {
            if (m_Builder == null || m_Backup == null)
                return;
            // Only these seven settings are copied back, into the same builder instance.
            m_Builder.FormattedFolder = m_Backup.FormattedFolder;
            m_Builder.FormattedFile = m_Backup.FormattedFile;
            m_Builder.Extension = m_Backup.Extension;
            m_Builder.AddRecNameToFile = m_Backup.AddRecNameToFile;
            m_Builder.AddTriggerNumberToFile = m_Backup.AddTriggerNumberToFile;
            m_Builder.AutoNumberStart = m_Backup.AutoNumberStart;
            m_Builder.OverWriteFiles = m_Backup.OverWriteFiles;
        }

        private void AddRow(Control label, Control control)
        {
            control.Dock = DockStyle.Fill;
            // Each call appends one auto-sized row. A null label leaves column 0 empty, so the
            // control lines up with the editors.
            m_Table.RowCount++;
            m_Table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            if (label != null)
                m_Table.Controls.Add(label, 0, m_Table.RowCount - 1);
            m_Table.Controls.Add(control, 1, m_Table.RowCount - 1);
        }

        private void Edit(Action<FileNameBuilder> change)
        {
            if (m_Filling || m_Builder == null)
                return;
            change(m_Builder);
            ShowPreview();
        }

        private void ShowPreview()
        {
            // Shows what Build returns for the builder and its BuilderInfo; it is refreshed after
            // setup and after every accepted edit.
            m_Preview.Text = m_Builder == null ? string.Empty : FileNameBuilder.Build(m_Builder, m_Builder.BuilderInfo);
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The dialog starts at the typed folder. Assigning the chosen path to
                // m_Folder.Text fires TextChanged, which writes it to the builder.
                dialog.SelectedPath = m_Folder.Text;
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                    m_Folder.Text = dialog.SelectedPath;
            }
        }
    }
}
