/*
 * Edits the settings of the ValueLogger singleton in a form. The constructor reads the current
 * values from ValueLogger.Instance into the controls. Ok_Click writes all of them back, and the OK
 * button's DialogResult then closes the form. Cancel closes it without touching the logger.
 */
namespace Perception.Controls.ValueLogger
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DataSrcManager;

    /// <summary>
    /// The value logger's settings: which data-pool entries are logged, the log folder (empty for
    /// the recording location), whether manual entries are allowed and whether a new entry
    /// replaces the last one. OK writes them into the logger.
    /// </summary>
    public class ValueLoggerDialog : Form
    {
        private readonly CheckedListBox m_Sources = new CheckedListBox();
        private readonly TextBox m_Folder = new TextBox();
        private readonly CheckBox m_AllowManual = new CheckBox();
        private readonly CheckBox m_Overwrite = new CheckBox();

        public ValueLoggerDialog()
        {
            ValueLogger logger = ValueLogger.Instance;
            Text = "Value log";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 320);

            m_Sources.Dock = DockStyle.Fill;
            m_Sources.CheckOnClick = true;
            new DataManagerClass().PoolEntries.GetNames("*", PoolEntryType.Invalid, out Array names);
            // The list is the union of the pool's names and the names already logged, so a logged
            // name that is missing from the pool can still be unchecked. Distinct compares
            // case-sensitively, and each entry starts checked when the logger already has it.
            foreach (string name in (names ?? new string[0]).Cast<string>().Concat(logger.DataSourceNames).Distinct().OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase))
                m_Sources.Items.Add(name, logger.DataSourceNames.Contains(name));

            Button browse = new Button { Text = "...", Dock = DockStyle.Right, Width = 28 };
            browse.Click += Browse_Click;
            m_Folder.Dock = DockStyle.Fill;
            m_Folder.Text = logger.Folder;
            // The row is as tall as the text box plus 2 pixels, with the browse button docked at
            // its right.
            Panel folder = new Panel { Dock = DockStyle.Top, Height = m_Folder.PreferredHeight + 2 };
            folder.Controls.Add(m_Folder);
            folder.Controls.Add(browse);

            m_AllowManual.Text = "Allow manual entries";
            m_AllowManual.Checked = logger.AllowManualEntries;
            m_AllowManual.Dock = DockStyle.Top;
            m_Overwrite.Text = "A new entry replaces the last one";
            m_Overwrite.Checked = logger.OverWriteEntry;
            m_Overwrite.Dock = DockStyle.Top;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            ok.Click += Ok_Click;
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            // Top-docked controls added later sit higher. From the top, the form shows the folder
            // label, the folder row, the two check boxes and the list label. The list fills the
            // rest of the space above the buttons.
            Controls.Add(m_Sources);
            Controls.Add(new Label { Text = "Values to log:", Dock = DockStyle.Top, Height = 18 });
            Controls.Add(m_Overwrite);
            Controls.Add(m_AllowManual);
            Controls.Add(folder);
            Controls.Add(new Label { Text = "Folder (empty: the recording location):", Dock = DockStyle.Top, Height = 18 });
            Controls.Add(buttons);
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The browser opens at the current text, and the box changes only when the user
                // confirms.
                dialog.SelectedPath = m_Folder.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    m_Folder.Text = dialog.SelectedPath;
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            ValueLogger logger = ValueLogger.Instance;
            // The folder is stored trimmed; an empty folder stays empty.
            logger.Folder = m_Folder.Text.Trim();
            logger.AllowManualEntries = m_AllowManual.Checked;
            logger.OverWriteEntry = m_Overwrite.Checked;
            // The logged names are replaced by a new list of the checked entries, in the list's
            // sorted order.
            logger.DataSourceNames = m_Sources.CheckedItems.Cast<string>().ToList();
        }
    }
}
