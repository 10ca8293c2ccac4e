/*
 * Puts a grid of text cells on a sheet, with an optional name label docked above it, and exposes
 * that grid two ways: directly through dataGridView, where columns and rows count from 0, and
 * through UserTable, where lists count from 1 and index 0 stands for the headers. UserTable,
 * Column, Row and Cell hold no data of their own; each access builds fresh wrappers over the live
 * grid, so reads and writes go straight to the grid cells. The read-only state is shared between
 * TableLocked and Restrictions, and row numbering is kept up to date from the grid's RowsAdded
 * event.
 */
namespace Perception.Components
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// A table component: a grid of text cells on a sheet, with its name above it. UserTable gives
    /// the cells as the legacy table did: columns and rows from 1, index 0 being the header.
    /// </summary>
    public class Table : UserControl, ISheetComponent, IRestrictions, IRestrictionsID_Callback_Setter
    {
        private readonly Label m_NameLabel;
        private readonly TableCells m_UserTable;
        private string m_UserName = string.Empty;
        private RestrictionsType m_Restrictions;

        /// <summary>
        /// The grid that shows the cells; its columns and rows are counted from 0.
        /// </summary>
        public DataGridView dataGridView;

        public Table()
        {
            dataGridView = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
            };
            // The label is only 18 pixels high and stays hidden until ShowControlName turns it on.
            m_NameLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 18, Visible = false };
            // The label is added after the grid so WinForms docks it to the top first, and the
            // Fill grid then takes the space that is left.
            Controls.Add(dataGridView);
            Controls.Add(m_NameLabel);
            // New rows are numbered as they arrive; rows are only ever removed from the end, so
            // the rows that remain keep correct numbers.
            dataGridView.RowsAdded += (s, e) => NumberRows();
            // The grid's focus is reported through the table's own Enter event, with the table as
            // sender rather than the inner grid.
            dataGridView.Enter += (s, e) => Enter?.Invoke(this, EventArgs.Empty);
            // Created after the grid exists, because every wrapper reads dataGridView.
            m_UserTable = new TableCells(this);
            // Columns are set before rows because the TableRowCount setter does nothing while the
            // grid has no columns.
            TableColumnCount = 2;
            TableRowCount = 2;
        }

        public IUserTable UserTable
        {
            get { return m_UserTable; }
        }

        public int TableColumnCount
        {
            get { return dataGridView.ColumnCount; }
            set
            {
                while (dataGridView.ColumnCount < value)
                {
                    // Columns are named and captioned from 1, so the third column added gets the
                    // name "Column3" and the header text "3".
                    int number = dataGridView.ColumnCount + 1;
                    dataGridView.Columns.Add("Column" + number, number.ToString());
                    dataGridView.Columns[number - 1].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
                // A negative value is treated as 0, so it removes every column.
                while (dataGridView.ColumnCount > Math.Max(value, 0))
                {
                    dataGridView.Columns.RemoveAt(dataGridView.ColumnCount - 1);
                }
            }
        }

        public int TableRowCount
        {
            get { return dataGridView.RowCount; }
            set
            {
                // A DataGridView will not take rows while it has no columns, so a row count set at
                // that point is ignored.
                if (dataGridView.ColumnCount == 0)
                {
                    return;
                }
                if (dataGridView.RowCount < value)
                {
                    // All missing rows are added in one call, which raises RowsAdded once and so
                    // renumbers once.
                    dataGridView.Rows.Add(value - dataGridView.RowCount);
                }
                while (dataGridView.RowCount > Math.Max(value, 0))
                {
                    dataGridView.Rows.RemoveAt(dataGridView.RowCount - 1);
                }
            }
        }

        /// <summary>
        /// A locked table cannot be edited.
        /// </summary>
        public bool TableLocked
        {
            get { return dataGridView.ReadOnly; }
            // Unlocking cannot lift a read-only restriction: with ReadOnly in Restrictions,
            // setting TableLocked to false still leaves the grid read-only.
            set { dataGridView.ReadOnly = value || (m_Restrictions & RestrictionsType.ReadOnly) == RestrictionsType.ReadOnly; }
        }

        /// <summary>
        /// Shows the component's name above the grid.
        /// </summary>
        public bool ShowControlName
        {
            get { return m_NameLabel.Visible; }
            set { m_NameLabel.Visible = value; }
        }

        public bool ShowHeader
        {
            get { return dataGridView.ColumnHeadersVisible; }
            set { dataGridView.ColumnHeadersVisible = value; }
        }

        public bool ShowRowHeader
        {
            get { return dataGridView.RowHeadersVisible; }
            set { dataGridView.RowHeadersVisible = value; }
        }

        /// <summary>
        /// Numbers the rows in the row headers.
        /// </summary>
        public bool ShowLineNumbers
        {
            get { return m_ShowLineNumbers; }
            // Applies at once: true numbers the existing rows and false clears their header text.
            // The numbers show only while ShowRowHeader is on, and the constructor turns it off.
            set { m_ShowLineNumbers = value; NumberRows(); }
        }
        private bool m_ShowLineNumbers;

        public RestrictionsType Restrictions
        {
            get { return m_Restrictions; }
            set
            {
                m_Restrictions = value;
                // This replaces the grid's ReadOnly with the restriction flag alone, so a lock set
                // earlier through TableLocked is dropped when the new value lacks ReadOnly; set
                // TableLocked after Restrictions to keep it.
                dataGridView.ReadOnly = (value & RestrictionsType.ReadOnly) == RestrictionsType.ReadOnly;
            }
        }

        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }

        #region ISheetComponent

        public string UserName
        {
            get { return m_UserName; }
            set
            {
                // Setting the same name again raises no UserNameChanged event.
                if (m_UserName == value)
                {
                    return;
                }
                // A null name is stored and shown as an empty string.
                m_UserName = value ?? string.Empty;
                m_NameLabel.Text = m_UserName;
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler UserNameChanged;

        /// <summary>
        /// Hides Control.Enter, so only handlers attached through a Table reference receive the
        /// grid's forwarded focus event.
        /// </summary>
        public new event EventHandler Enter;

#pragma warning disable 67 // raised by the sheets that host a table, not by the table itself
        public event EventHandler DeleteRequested;

        public event EventHandler ToolItemsUpdated;

        public event EventHandler RebuildDynamicMenuRequested;
#pragma warning restore 67

        public bool IsActive { get; set; }

        public bool ComponentVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// The table adds no menu or toolbar items, and its status updates and PostLoad do nothing.
        /// </summary>
        public ToolStripItem[] GetDynamicMenu()
        {
            return new ToolStripItem[0];
        }

        public ToolStripItem[] GetDynamicToolBar()
        {
            return new ToolStripItem[0];
        }

        public void UpdateDynamicMenuStatus()
        {
        }

        public void UpdateDynamicToolBarStatus()
        {
        }

        public void PostLoad()
        {
        }

        #endregion

        private void NumberRows()
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Numbers are the row index plus one, so row 0 shows "1"; null clears the header.
                row.HeaderCell.Value = m_ShowLineNumbers ? (row.Index + 1).ToString() : null;
            }
        }

        /// <summary>
        /// The grid's cells as columns and rows from 1, with the headers at 0.
        /// </summary>
        private sealed class TableCells : IUserTable
        {
            /// <summary>
            /// UserTable view that maps lists counted from 1 onto the grid counted from 0;
            /// ColumnCount and RowCount leave out the header entry, so Columns.Count is ColumnCount
            /// + 1.
            /// </summary>
            private readonly Table m_Table;

            public TableCells(Table table)
            {
                m_Table = table;
            }

            public int ColumnCount
            {
                get { return m_Table.TableColumnCount; }
            }

            public int RowCount
            {
                get { return m_Table.TableRowCount; }
            }

            public IList<IColumn> Columns
            {
                get
                {
                    // Entry 0 wraps no grid column and stands for the row-header column; grid
                    // column k appears at k + 1.
                    var columns = new List<IColumn> { new Column(m_Table, null) };
                    foreach (DataGridViewColumn column in m_Table.dataGridView.Columns)
                    {
                        columns.Add(new Column(m_Table, column));
                    }
                    return columns;
                }
            }

            public IList<IRow> Rows
            {
                get
                {
                    // Entry 0 wraps no grid row and stands for the header row; grid row k appears
                    // at k + 1.
                    var rows = new List<IRow> { new Row(m_Table, null) };
                    foreach (DataGridViewRow row in m_Table.dataGridView.Rows)
                    {
                        rows.Add(new Row(m_Table, row));
                    }
                    return rows;
                }
            }
        }

        private sealed class Column : IColumn
        {
            private readonly Table m_Table;
            private readonly DataGridViewColumn m_Column;

            public Column(Table table, DataGridViewColumn column)
            {
                m_Table = table;
                m_Column = column;
            }

            public HorizontalAlign Alignment
            {
                get
                {
                    // The header column reads as Left, and any alignment other than MiddleCenter
                    // or MiddleRight, such as TopRight, also reads as Left.
                    switch (m_Column?.DefaultCellStyle.Alignment ?? DataGridViewContentAlignment.MiddleLeft)
                    {
                        case DataGridViewContentAlignment.MiddleCenter: return HorizontalAlign.Center;
                        case DataGridViewContentAlignment.MiddleRight: return HorizontalAlign.Right;
                        default: return HorizontalAlign.Left;
                    }
                }
                set
                {
                    if (m_Column == null)
                    {
                        return;
                    }
                    // The header column ignores writes, and every value is stored with middle
                    // vertical alignment.
                    m_Column.DefaultCellStyle.Alignment = value == HorizontalAlign.Center ? DataGridViewContentAlignment.MiddleCenter
                        : value == HorizontalAlign.Right ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
                }
            }

            /// <summary>
            /// The width in inches, at the grid's resolution.
            /// </summary>
            public int Width
            {
                // Converts pixels to whole inches, rounded: 192 px at 96 dpi reads 2, and a column
                // under half an inch wide reads 0.
                get { return m_Column == null ? 0 : (int)Math.Round(m_Column.Width / DpiX(m_Table)); }
                set
                {
                    // Values of zero or less, and the header column, are ignored; 1 at 96 dpi sets
                    // a width of 96 px.
                    if (m_Column != null && value > 0)
                    {
                        m_Column.Width = (int)Math.Round(value * DpiX(m_Table));
                    }
                }
            }

            public IList<ICell> Cells
            {
                get
                {
                    // Entry 0 is this column's header cell, null for the header column, which
                    // gives an empty corner; then one cell per row. For the header column these
                    // are the row header cells that hold line numbers.
                    var cells = new List<ICell> { new Cell(m_Table, m_Column?.HeaderCell) };
                    foreach (DataGridViewRow row in m_Table.dataGridView.Rows)
                    {
                        cells.Add(new Cell(m_Table, m_Column == null ? row.HeaderCell : row.Cells[m_Column.Index]));
                    }
                    return cells;
                }
            }

            private static float DpiX(Control control)
            {
                // A Graphics object is created and disposed on every call, once for each Width
                // read or write.
                using (Graphics g = control.CreateGraphics())
                {
                    return g.DpiX;
                }
            }
        }

        private sealed class Row : IRow
        {
            private readonly Table m_Table;
            private readonly DataGridViewRow m_Row;

            public Row(Table table, DataGridViewRow row)
            {
                m_Table = table;
                m_Row = row;
            }

            public IList<ICell> Cells
            {
                get
                {
                    // Entry 0 is this row's header cell, null for the header row, which gives the
                    // empty corner; for the header row the remaining entries are the column header
                    // cells.
                    var cells = new List<ICell> { new Cell(m_Table, m_Row?.HeaderCell) };
                    foreach (DataGridViewColumn column in m_Table.dataGridView.Columns)
                    {
                        cells.Add(new Cell(m_Table, m_Row == null ? column.HeaderCell : m_Row.Cells[column.Index]));
                    }
                    return cells;
                }
            }
        }

        private sealed class Cell : ICell
        {
            private readonly Table m_Table;
            private readonly DataGridViewCell m_Cell;

            public Cell(Table table, DataGridViewCell cell)
            {
                m_Table = table;
                m_Cell = cell;
            }

            public string OriginalText
            {
                // A missing cell or a value that is not a string reads as empty, and writes to a
                // missing cell are dropped.
                get { return m_Cell?.Value as string ?? string.Empty; }
                set
                {
                    if (m_Cell != null)
                    {
                        m_Cell.Value = value;
                    }
                }
            }

            public Font Font
            {
                // Falls back from the cell's own font to the grid's default cell font, then to the
                // table's font.
                get { return m_Cell?.Style.Font ?? m_Table.dataGridView.DefaultCellStyle.Font ?? m_Table.Font; }
                set
                {
                    if (m_Cell != null)
                    {
                        m_Cell.Style.Font = value;
                    }
                }
            }
        }
    }
}
