using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Core.FileSystem
{
    /// <summary>
    /// A save-file dialog that carries a panel of its caller (e.g. the Save copy as options) below
    /// the folder's file list. It reports folder and file selection changes, and the caller may set
    /// the file name or close it.
    /// </summary>
    public class CustomFileSaveDialog : Form
    {
        private readonly TextBox m_Folder = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox m_Files = new ListBox { Dock = DockStyle.Fill };
        private readonly TextBox m_FileName = new TextBox { Dock = DockStyle.Bottom };
        private readonly Panel m_PanelHost = new Panel { Dock = DockStyle.Bottom, Height = 0 };
        private string m_Filter = "All files (*.*)|*.*";

        public event Action<object, string> FolderChanged;
        public event Action<object, string[]> FileSelectionChanged;

        public CustomFileSaveDialog()
        {
            Width = 520;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = "Save" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => Accept();
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;
            m_Folder.Leave += (s, e) => ShowFolder();
            m_Files.SelectedIndexChanged += (s, e) =>
            {
                string[] selected = m_Files.SelectedItems.Cast<string>().Select(f => Path.Combine(m_Folder.Text, f)).ToArray();
                if (selected.Length > 0) m_FileName.Text = Path.GetFileName(selected[0]);
                FileSelectionChanged?.Invoke(this, selected);
            };
            Controls.AddRange(new Control[] { m_Files, m_FileName, m_PanelHost, m_Folder, buttons });
        }

        public string Title { get { return Text; } set { Text = value; } }

        public bool CheckFileExists { get; set; }

        public string InitialDirectory { get { return m_Folder.Text; } set { m_Folder.Text = value ?? string.Empty; } }

        /// <summary>The chosen file, with its folder.</summary>
        public string FileName
        {
            get { return Path.Combine(m_Folder.Text, m_FileName.Text); }
            set
            {
                string folder = Path.GetDirectoryName(value ?? string.Empty);
                if (!string.IsNullOrEmpty(folder)) m_Folder.Text = folder;
                m_FileName.Text = Path.GetFileName(value ?? string.Empty);
            }
        }

        /// <summary>A file-dialog filter ("text|pattern;pattern|..."); the first pattern lists the files.</summary>
        public string Filter { get { return m_Filter; } set { m_Filter = value ?? string.Empty; } }

        /// <summary>The caller's panel, shown below the file list.</summary>
        public Control Panel
        {
            set
            {
                m_PanelHost.Controls.Clear();
                if (value == null) return;
                if (value is Form form) { form.TopLevel = false; form.FormBorderStyle = FormBorderStyle.None; }
                m_PanelHost.Height = value.Height;
                Height += value.Height;
                value.Location = new System.Drawing.Point(0, 0);
                m_PanelHost.Controls.Add(value);
                value.Visible = true;
            }
        }

        /// <summary>Sets the name only, in the current folder.</summary>
        public void SetFileName(string name)
        {
            m_FileName.Text = name ?? string.Empty;
        }

        public void CloseDialog(DialogResult result)
        {
            DialogResult = result;
            Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ShowFolder();
        }

        private void ShowFolder()
        {
            m_Files.Items.Clear();
            string folder = m_Folder.Text;
            if (Directory.Exists(folder))
            {
                string[] parts = m_Filter.Split('|');
                string patterns = parts.Length > 1 ? parts[1] : "*.*";
                foreach (string pattern in patterns.Split(';'))
                    foreach (string file in Directory.GetFiles(folder, pattern.Trim()))
                        m_Files.Items.Add(Path.GetFileName(file));
            }
            FolderChanged?.Invoke(this, folder);
        }

        protected override void Dispose(bool disposing)
        {
            // The panel belongs to the caller (who disposes this dialog from its own Dispose): it is
            // handed back, not disposed with the dialog.
            if (disposing) m_PanelHost.Controls.Clear();
            base.Dispose(disposing);
        }

        private void Accept()
        {
            if (m_FileName.Text.Length == 0) return;
            if (CheckFileExists && !File.Exists(FileName)) return;
            CloseDialog(DialogResult.OK);
        }
    }
}
