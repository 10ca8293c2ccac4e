/*
 * Lets the user pick one data-pool entry name for Setup.DataSourceName. OnLoad reads the names
 * from the pool once, sorts them and keeps them in m_AllNames. Fill rebuilds the visible list from
 * that array whenever the filter text changes, and keeps the selection if it still passes the
 * filter. OK is enabled only while a name is selected, and its click writes that name into Setup
 * before the dialog closes.
 */
namespace Perception.Controls.Setup_Controls
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DataSrcManager;

    /// <summary>
    /// Chooses the data source of a placeholder from the data pool (a filter box narrows the
    /// list); OK takes the chosen name into Setup.
    /// </summary>
    public class DataSourceSetupForm : Form
    {
        private readonly TextBox m_Filter = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox m_Names = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Button m_Ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        /// <summary>
        /// Sorted names from the pool. The array is empty until OnLoad fills it, so a Fill before
        /// loading shows nothing.
        /// </summary>
        private string[] m_AllNames = new string[0];

        public DataSourceSetupForm()
        {
            Setup = new DataSourceSetup();
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 300);

            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(m_Ok);
            buttons.Controls.Add(cancel);
            AcceptButton = m_Ok;
            CancelButton = cancel;
            // The list is added first so that it is docked last and fills the space the filter box
            // and the button panel leave.
            Controls.Add(m_Names);
            Controls.Add(m_Filter);
            Controls.Add(buttons);

            m_Filter.TextChanged += (s, e) => Fill();
            m_Names.SelectedIndexChanged += (s, e) => m_Ok.Enabled = m_Names.SelectedItem != null;
            m_Names.DoubleClick += (s, e) => { if (m_Names.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            // The fallback keeps the previous name when nothing is selected.
            m_Ok.Click += (s, e) => Setup.DataSourceName = m_Names.SelectedItem as string ?? Setup.DataSourceName;
        }

        public DataSourceSetup Setup { get; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            new DataManagerClass().PoolEntries.GetNames("*", PoolEntryType.Invalid, out Array names);
            // A null result becomes an empty list, and sorting ignores case in the current
            // culture.
            m_AllNames = (names ?? new string[0]).Cast<string>().OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase).ToArray();
            Fill();
            // The stored name is matched ignoring case, but the entry is selected as the pool
            // spells it. With no match, SelectedItem becomes null and OK stays disabled.
            if (!string.IsNullOrEmpty(Setup.DataSourceName))
                m_Names.SelectedItem = m_AllNames.FirstOrDefault(n => string.Equals(n, Setup.DataSourceName, StringComparison.OrdinalIgnoreCase));
            m_Ok.Enabled = m_Names.SelectedItem != null;
        }

        private void Fill()
        {
            object selected = m_Names.SelectedItem;
            m_Names.BeginUpdate();
            m_Names.Items.Clear();
            // An empty filter matches every name, because IndexOf of an empty string returns 0. A
            // filter of "temp" keeps "Oil_Temp".
            foreach (string name in m_AllNames.Where(n => n.IndexOf(m_Filter.Text, StringComparison.CurrentCultureIgnoreCase) >= 0))
                m_Names.Items.Add(name);
            m_Names.EndUpdate();
            if (selected != null && m_Names.Items.Contains(selected))
                m_Names.SelectedItem = selected;
        }
    }
}
