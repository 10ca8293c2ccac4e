/*
 * Shows setpoints as rows of a locked grid. The first column holds each setpoint's formatted
 * trigger time, and each further column holds one named value with its unit. Columns are laid out
 * when the first setpoint arrives, or from a list of data providers. Each grid row's Tag holds the
 * setpoint it shows, so a null Tag marks an empty row. Grid row i is written through UserTable row
 * i + 2 and grid column j through cell j + 1, and UserTable row 1 holds the column names. Widths
 * are remembered per column name, so a column that reappears after clearing keeps its former
 * width.
 */
using Perception.Components;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    public class EfficiencyTable : Table, IPWSetpointProcessor
    {
        /// <summary>
        /// Width given to a column whose name has no remembered width.
        /// </summary>
        private const int COLUMN_WIDTH = 200;

        [Browsable(true)]
        [DefaultValue(1)]
        [Description("Row count after clearing all results")]
        public int MinimumRowCount { get; set; } = 1;

        private bool IsInitialized { get; set; }

        /// <summary>
        /// Last known width per column name. Entries are only added or overwritten, never removed,
        /// so widths survive ClearResults.
        /// </summary>
        internal Dictionary<string, int> ColumnWidths { get; set; } = new Dictionary<string, int>();

        public EfficiencyTable()
        {
            InitializeComponent();
            ShowHeader = false;
            ShowRowHeader = true;
            TableLocked = true;
            ContextMenuStrip = null;

            dataGridView.ColumnHeadersVisible = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.ColumnHeadersDefaultCellStyle.Font, FontStyle.Bold);
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.RowHeadersWidth = 100;
            dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;

            // Handlers are hooked before ClearResults. Renaming column 0 to an empty name there
            // fires ColumnNameChanged, and StoreColumnWidths skips empty names.
            HookDataGridView();
            ClearResults();
            Disposed += OnDisposed;
        }

        private void HookDataGridView()
        {
            dataGridView.ColumnWidthChanged += DataGridView_ColumnWidthChanged;
            dataGridView.ColumnNameChanged += DataGridView_ColumnNameChanged;
        }

        private void UnhookDataGridView()
        {
            dataGridView.ColumnNameChanged -= DataGridView_ColumnNameChanged;
            dataGridView.ColumnWidthChanged -= DataGridView_ColumnWidthChanged;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookDataGridView();
        }

        private void DataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            StoreColumnWidths();
        }

        private void DataGridView_ColumnNameChanged(object sender, DataGridViewColumnEventArgs e)
        {
            StoreColumnWidths();
        }

        /// <summary>
        /// Keys and Values of one Dictionary enumerate in the same order, so names[i] pairs with
        /// widths[i].
        /// </summary>
        public void GetColumnProps(out List<string> names, out List<int> widths)
        {
            names = ColumnWidths.Keys.ToList();
            widths = ColumnWidths.Values.ToList();
        }

        private void Initialize(IPWSetpoint setpoint)
        {
            // Renaming a column fires ColumnNameChanged. If the handlers stayed hooked,
            // StoreColumnWidths would save the column's current width under the new name before
            // the remembered width is read, and that width would be lost.
            UnhookDataGridView();

            dataGridView.SuspendLayout();

            var values = setpoint.Values;
            // One extra column comes first for the trigger time. For example, three values give
            // four columns.
            var columnCount = values.Count + 1;
            TableColumnCount = columnCount;

            int columnIndex = 0;
            dataGridView.Columns[columnIndex].Name = Resources.IDS_SETPOINT_TRIGGERTIME;

            if (ColumnWidths.ContainsKey(Resources.IDS_SETPOINT_TRIGGERTIME))
            {
                dataGridView.Columns[columnIndex].Width = ColumnWidths[Resources.IDS_SETPOINT_TRIGGERTIME];
            }
            else
            {
                dataGridView.Columns[columnIndex].Width = COLUMN_WIDTH;
            }

            // Column names are also written into UserTable row 1, with the cell index shifted by
            // one.
            UserTable.Rows[1].Cells[columnIndex + 1].OriginalText = Resources.IDS_SETPOINT_TRIGGERTIME;
            columnIndex++;

            foreach (var value in values)
            {
                dataGridView.Columns[columnIndex].Name = value.Name;
                if (ColumnWidths.ContainsKey(value.Name))
                {
                    dataGridView.Columns[columnIndex].Width = ColumnWidths[value.Name];
                }
                else
                {
                    dataGridView.Columns[columnIndex].Width = COLUMN_WIDTH;
                }
                UserTable.Rows[1].Cells[columnIndex + 1].OriginalText = value.Name;
                columnIndex++;
            }

            dataGridView.ResumeLayout();
            HookDataGridView();

            // Records widths for the new names once, after hooking again, so resizes from here on
            // are tracked.
            StoreColumnWidths();
            IsInitialized = true;
        }

        /// <summary>
        /// Same layout as the setpoint overload, but column names come from the providers. A null
        /// collection leaves the table unchanged and uninitialized.
        /// </summary>
        internal void Initialize(System.Collections.ObjectModel.ReadOnlyCollection<IPWDataProvider> selectedDataProviders)
        {
            if(selectedDataProviders == null)
            {
                return;
            }
            UnhookDataGridView();

            dataGridView.SuspendLayout();

            var columnCount = selectedDataProviders.Count + 1;
            TableColumnCount = columnCount;

            int columnIndex = 0;
            dataGridView.Columns[columnIndex].Name = Resources.IDS_SETPOINT_TRIGGERTIME;

            if (ColumnWidths.ContainsKey(Resources.IDS_SETPOINT_TRIGGERTIME))
            {
                dataGridView.Columns[columnIndex].Width = ColumnWidths[Resources.IDS_SETPOINT_TRIGGERTIME];
            }
            else
            {
                dataGridView.Columns[columnIndex].Width = COLUMN_WIDTH;
            }

            UserTable.Rows[1].Cells[columnIndex + 1].OriginalText = Resources.IDS_SETPOINT_TRIGGERTIME;
            columnIndex++;

            foreach (var provider in selectedDataProviders)
            {
                dataGridView.Columns[columnIndex].Name = provider.Name;
                if (ColumnWidths.ContainsKey(provider.Name))
                {
                    dataGridView.Columns[columnIndex].Width = ColumnWidths[provider.Name];
                }
                else
                {
                    dataGridView.Columns[columnIndex].Width = COLUMN_WIDTH;
                }
                UserTable.Rows[1].Cells[columnIndex + 1].OriginalText = provider.Name;
                columnIndex++;
            }

            dataGridView.ResumeLayout();
            HookDataGridView();

            StoreColumnWidths();
            IsInitialized = true;
        }

        private void ClearResults()
        {
            // Widths are saved before column 0 loses its name. Otherwise they would be lost.
            StoreColumnWidths();
            TableRowCount = MinimumRowCount;
            dataGridView.Columns[0].Name = string.Empty;
            dataGridView.Columns[0].Width = COLUMN_WIDTH;
            foreach (IRow row in UserTable.Rows)
            {
                foreach (ICell cell in row.Cells)
                {
                    cell.OriginalText = string.Empty;
                }
            }
            // Clearing every Tag marks all rows empty, which GetFirstEmptyRowIndex and
            // RemoveSetpoint rely on.
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                row.Tag = null;
            }
            // The next added setpoint lays the columns out again.
            IsInitialized = false;
        }

        private void StoreColumnWidths()
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Unnamed columns, such as column 0 after clearing, are not remembered.
                if (column.Name != string.Empty)
                {
                    ColumnWidths[column.Name] = column.Width;
                }
            }
        }

        private void FillRow(int rowIndex, IPWSetpoint setpoint)
        {
            // The Tag links the row back to its setpoint for removal and for time reformatting.
            dataGridView.Rows[rowIndex].Tag = setpoint;
            UserTable.Rows[rowIndex + 2].Cells[1].OriginalText = setpoint.FormatSpecificTime;

            foreach (var value in setpoint.Values)
            {
                // Values that are null or whose name has no column are skipped, so a setpoint with
                // extra values leaves those cells blank.
                if (value != null && dataGridView.Columns.Contains(value.Name))
                {
                    int columnIndex = dataGridView.Columns[value.Name].Index;
                    UserTable.Rows[rowIndex + 2].Cells[columnIndex + 1].OriginalText =
                        Core.Conversion.FloatingPoint.ConvertDoubleToString(value.Value) + value.Unit;
                }
            }
        }

        /// <summary>
        /// Rewrites the time column from each row's setpoint. It stops at the first empty time
        /// cell, which assumes filled rows are contiguous from the top.
        /// </summary>
        public void TimeFormatChanged()
        {
            for (int rowIndex = 0; rowIndex < dataGridView.Rows.Count; rowIndex++)
            {
                if (UserTable.Rows[rowIndex + 2].Cells[1].OriginalText == string.Empty)
                {
                    break;
                }
                UserTable.Rows[rowIndex + 2].Cells[1].OriginalText =
                    ((IPWSetpoint)dataGridView.Rows[rowIndex].Tag).FormatSpecificTime;
            }
        }

        /// <summary>
        /// Walks back from the last row while the row above has no Tag. With five rows and rows 0
        /// and 1 filled, it goes 4 → 3 → 2 and returns 2. The last row itself is never checked, and
        /// with no rows filled the result is 0.
        /// </summary>
        private int GetFirstEmptyRowIndex()
        {
            var rowIndex = TableRowCount - 1;
            for (; rowIndex > 0 && dataGridView.Rows[rowIndex - 1].Tag == null; rowIndex--) ;
            return rowIndex;
        }

        private void AddSetpoint(IPWSetpoint setpoint)
        {
            Common.ExtensionMethods.UIInvokers.InvokeOnUI(this, () =>
            {
                if (!IsInitialized)
                {
                    Initialize(setpoint);
                }

                var rowIndex = GetFirstEmptyRowIndex();
                FillRow(rowIndex, setpoint);

                // increment row count only if this is filling last row
                if (rowIndex == (TableRowCount - 1))
                {
                    TableRowCount++;
                }

                var displayedRowCount = dataGridView.DisplayedRowCount(false);
                // Scrolls so that the new row and the row after it are visible. For row 10 with
                // five rows displayed, 10 + 1 − 5 + 1 = 7, so rows 7 to 11 show. The Min keeps the
                // index inside the row count.
                var idealFirstDisplayedRowIndex = Math.Max(0, rowIndex + 1 - displayedRowCount + (displayedRowCount > 0 ? 1 : 0));
                var correctFirstDisplayedRowIndex = Math.Min(idealFirstDisplayedRowIndex, TableRowCount - 1);
                dataGridView.FirstDisplayedScrollingRowIndex = correctFirstDisplayedRowIndex;
            });
        }

        private void AddSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            Common.ExtensionMethods.UIInvokers.InvokeOnUI(this, () =>
            {
                var firstRowIndex = GetFirstEmptyRowIndex();
                // Grows the table to hold every new row plus one spare empty row. For example,
                // with the first empty row 2 and three setpoints, the table gets six rows: rows 2
                // to 4 are filled and row 5 stays empty.
                if (TableRowCount < (firstRowIndex + 1 + setpoints.Count))
                {
                    TableRowCount = firstRowIndex + 1 + setpoints.Count;
                }
                var rowIndex = firstRowIndex;

                if (!IsInitialized)
                {
                    // Columns come from the first setpoint, so the list must hold at least one
                    // setpoint when the table is not yet initialized.
                    Initialize(setpoints[0]);
                }

                foreach (var setpoint in setpoints)
                {
                    FillRow(rowIndex, setpoint);
                    rowIndex++;
                }

                var displayedRowCount = dataGridView.DisplayedRowCount(false);
                // Same scrolling rule as for a single setpoint, applied to the last filled row,
                // firstRowIndex + count − 1.
                var idealFirstDisplayedRowIndex = Math.Max(0, firstRowIndex + setpoints.Count - displayedRowCount + (displayedRowCount > 0 ? 1 : 0));
                var correctFirstDisplayedRowIndex = Math.Min(idealFirstDisplayedRowIndex, TableRowCount - 1);
                dataGridView.FirstDisplayedScrollingRowIndex = correctFirstDisplayedRowIndex;
            });
        }

        private void RemoveSetpoint(IPWSetpoint setpoint)
        {
            Common.ExtensionMethods.UIInvokers.InvokeOnUI(this, () =>
            {
                for (int rowIndex = 0; rowIndex < dataGridView.RowCount; rowIndex++)
                {
                    DataGridViewRow row = dataGridView.Rows[rowIndex];
                    // Setpoints are matched by reference, not by value. Only the first matching
                    // row is removed, and the rows below it move up.
                    if (row != null && row.Tag == setpoint)
                    {
                        UserTable.RemoveRow(rowIndex + 2);
                        row.Tag = null;
                        TableRowCount--;
                        break;
                    }
                }
            });
        }

        private void RemoveAllSetpoints()
        {
            Common.ExtensionMethods.UIInvokers.InvokeOnUI(this, () =>
            {
                ClearResults();
            });
        }

        #region Implementation of IPWSetpointProcessor

        void IPWSetpointProcessor.AddSetpoint(IPWSetpoint setpoint)
        {
            AddSetpoint(setpoint);
        }

        void IPWSetpointProcessor.AddSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            AddSetpoints(setpoints);
        }

        void IPWSetpointProcessor.RemoveSetpoint(IPWSetpoint setpoint)
        {
            RemoveSetpoint(setpoint);
        }

        void IPWSetpointProcessor.RemoveSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            // Each removal is dispatched through InvokeOnUI separately.
            foreach (var setpoint in setpoints)
            {
                RemoveSetpoint(setpoint);
            }
        }

        void IPWSetpointProcessor.RemoveAllSetpoints()
        {
            // Returns to MinimumRowCount rows and clears the initialized flag, but keeps the
            // remembered column widths.
            RemoveAllSetpoints();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EfficiencyTable
            // 
            this.Name = "EfficiencyTable";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
