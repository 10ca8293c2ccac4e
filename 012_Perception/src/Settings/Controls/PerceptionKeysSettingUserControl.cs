using System.IO;
using System.Windows.Forms;

namespace Perception.Settings.Controls
{
    /// <summary>
    /// The Perception keys page: shows the key group configuration the page will apply, imports
    /// one from a file (checked by reading it as a key group) and exports the current one.
    /// </summary>
    internal class PerceptionKeysSettingUserControl : UserControl
    {
        private readonly KeysSettingsControl m_Page;
        private readonly TextBox m_Text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        public PerceptionKeysSettingUserControl(KeysSettingsControl page)
        {
            m_Page = page;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Button import = new Button { Text = "Import...", AutoSize = true };
            Button export = new Button { Text = "Export...", AutoSize = true };
            import.Click += (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Key groups (*.xml)|*.xml|All files (*.*)|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK) Import(dialog.FileName);
            };
            export.Click += (s, e) =>
            {
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Key groups (*.xml)|*.xml", DefaultExt = "xml" })
                    if (dialog.ShowDialog(this) == DialogResult.OK) File.WriteAllText(dialog.FileName, Configuration);
            };
            buttons.Controls.AddRange(new Control[] { import, export });
            Controls.Add(m_Text);
            Controls.Add(buttons);
            VisibleChanged += (s, e) => m_Text.Text = Configuration;
            m_Text.Text = Configuration;
        }

        /// <summary>The configuration the page applies next, else the stored one.</summary>
        public string Configuration
        {
            get
            {
                return !string.IsNullOrEmpty(m_Page.newConfiguration) ? m_Page.newConfiguration
                    : !string.IsNullOrEmpty(Properties.Settings.Default.PreferencePerceptionKeys) ? Properties.Settings.Default.PreferencePerceptionKeys
                    : Properties.Resources.DefaultPerceptionKeys;
            }
        }

        /// <summary>Takes a key group file as the configuration to apply; false (with a message) when it is no key group.</summary>
        public bool Import(string file)
        {
            string text = File.ReadAllText(file);
            string error;
            if (UserKeys.Helper.ReadUserKeyGroupFromString(text, out error) == null)
            {
                MessageBox.Show(this, error ?? file, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            m_Page.newConfiguration = text;
            m_Text.Text = text;
            return true;
        }
    }
}
