/*
 * A plain control for the sizes and row headings of new tables, with properties that clip counts
 * into the allowed ranges instead of throwing.
 */
namespace Perception.Components.Dialog.SetupForms
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The setup of new tables: their numbers of columns and rows and their row headings.
    /// </summary>
    public class TableSetup : UserControl
    {
        private readonly NumericUpDown m_Columns = new NumericUpDown { Minimum = 1, Maximum = 1000 };
        private readonly NumericUpDown m_Rows = new NumericUpDown { Minimum = 1, Maximum = 100000 };
        private readonly ComboBox m_RowHeading = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public TableSetup()
        {
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            panel.Controls.Add(new Label { Text = "Columns", AutoSize = true }, 0, 0);
            panel.Controls.Add(m_Columns, 1, 0);
            panel.Controls.Add(new Label { Text = "Rows", AutoSize = true }, 0, 1);
            panel.Controls.Add(m_Rows, 1, 1);
            panel.Controls.Add(new Label { Text = "Row heading", AutoSize = true }, 0, 2);
            panel.Controls.Add(m_RowHeading, 1, 2);
            // New tables start with no row heading.
            m_RowHeading.Items.AddRange(new object[] { RowHeadingSelection.Off, RowHeadingSelection.LineNumbers });
            m_RowHeading.SelectedIndex = 0;
            Controls.Add(panel);
        }

        /// <summary>
        /// Values outside the allowed range are clipped to it.
        /// </summary>
        public int ColumnCount
        {
            get { return (int)m_Columns.Value; }
            // Clipped because Value throws outside its range; for example, 0 becomes 1 and 2000
            // becomes 1000.
            set { m_Columns.Value = Math.Max(m_Columns.Minimum, Math.Min(m_Columns.Maximum, value)); }
        }

        public int RowCount
        {
            get { return (int)m_Rows.Value; }
            set { m_Rows.Value = Math.Max(m_Rows.Minimum, Math.Min(m_Rows.Maximum, value)); }
        }

        public RowHeadingSelection RowHeading
        {
            // The items are the enum values themselves, so the selected item casts straight back.
            get { return (RowHeadingSelection)m_RowHeading.SelectedItem; }
            // A value that is not a defined member, such as a cast integer, falls back to Off.
            set { m_RowHeading.SelectedItem = Enum.IsDefined(typeof(RowHeadingSelection), value) ? value : RowHeadingSelection.Off; }
        }
    }
}
