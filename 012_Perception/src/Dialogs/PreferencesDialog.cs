using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.Dialogs
{
    /// <summary>
    /// File > Preferences: the pages of each settings provider (the program, the sheets, the
    /// recording loaders) in a tree, one page shown at a time. OK applies every page that was
    /// opened (a page that refuses keeps the dialog open on that page); Default resets the page
    /// shown. The caller saves the settings after OK.
    /// </summary>
    internal class PreferencesDialog : Form
    {
        private readonly TreeView m_Tree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
        private readonly Panel m_Page = new Panel { Dock = DockStyle.Fill };
        private readonly Dictionary<ISettingsControl, UserControl> m_Opened = new Dictionary<ISettingsControl, UserControl>();
        private readonly List<KeyValuePair<string, ISettingsControl>> m_Pages = new List<KeyValuePair<string, ISettingsControl>>();

        public PreferencesDialog()
        {
            Text = new MenuItemData(Properties.Resources.IDS_MENU_FILE_PREFERENCES).Text;
            Width = 760;
            Height = 540;
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button reset = new Button { Text = "Default" };
            ok.Click += (s, e) => { if (ApplyPages()) { DialogResult = DialogResult.OK; Close(); } };
            reset.Click += (s, e) => DefaultPage();
            buttons.Controls.AddRange(new Control[] { cancel, ok, reset });
            AcceptButton = ok;
            CancelButton = cancel;
            m_Tree.AfterSelect += (s, e) => ShowPage(e.Node?.Tag as ISettingsControl);
            Controls.AddRange(new Control[] { m_Page, m_Tree, buttons });
        }

        /// <summary>Takes the pages of each provider; the first page shows.</summary>
        public void Init(ISettings[] settings)
        {
            m_Tree.Nodes.Clear();
            m_Pages.Clear();
            foreach (ISettings provider in settings ?? new ISettings[0])
            {
                if (provider?.SettingControls == null) continue;
                foreach (KeyValuePair<string, ISettingsControl> page in provider.SettingControls)
                {
                    m_Pages.Add(page);
                    m_Tree.Nodes.Add(new TreeNode(page.Key) { Tag = page.Value });
                }
            }
            if (m_Tree.Nodes.Count > 0) SelectPage(m_Tree.Nodes[0].Text);
        }

        /// <summary>The page titles, in order.</summary>
        public IList<string> PageNames { get { return m_Pages.Select(p => p.Key).ToList(); } }

        /// <summary>The page shown.</summary>
        public ISettingsControl CurrentPage { get; private set; }

        /// <summary>Shows the page of that title.</summary>
        public void SelectPage(string name)
        {
            TreeNode node = m_Tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
            if (node != null) { m_Tree.SelectedNode = node; ShowPage(node.Tag as ISettingsControl); }
        }

        private void ShowPage(ISettingsControl page)
        {
            if (page == null || page == CurrentPage) return;
            UserControl control;
            if (!m_Opened.TryGetValue(page, out control) || control.IsDisposed)
            {
                control = page.CreateUserControl();
                control.Dock = DockStyle.Fill;
                m_Opened[page] = control;
            }
            m_Page.Controls.Clear();
            m_Page.Controls.Add(control);
            CurrentPage = page;
        }

        /// <summary>Applies the opened pages; false (showing that page) when one refuses.</summary>
        public bool ApplyPages()
        {
            foreach (KeyValuePair<string, ISettingsControl> page in m_Pages)
            {
                if (!m_Opened.ContainsKey(page.Value)) continue;
                if (!page.Value.Apply()) { SelectPage(page.Key); return false; }
            }
            return true;
        }

        /// <summary>Resets the page shown to its defaults.</summary>
        public void DefaultPage()
        {
            CurrentPage?.Default();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (UserControl control in m_Opened.Values) if (!control.IsDisposed) control.Dispose();
                m_Opened.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
