/*
 * A WinForms grid where each row is one phase, with a current-channel and a voltage-channel combo
 * cell. The phase count defaults to 4. It is taken from the measurement method when that method
 * can change phases, and updated when the method raises a PhaseCount change. PositionLabels
 * rebuilds the rows to match the count, and SetConfigSetup then fills each row's cells with the
 * channel at the same index from the setup. When the grid shows a combo editor, it is hooked into
 * the base selection handling, which asks GetPhaseFromControl and GetTypeFromControl for the row
 * and column of the selected cell.
 */
using Perception.Core;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Interfaces;
using System.ComponentModel;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
    internal class NPhaseMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        /// <summary>
        /// This default of 4 is kept when the measurement method does not implement
        /// IPWPhaseChangingMeasurementMethod, and by the parameterless constructor.
        /// </summary>
        private int _nPhaseCount = 4;

        /// <summary>
        /// Only the other constructor calls InitializeComponent, so after this one the grid and
        /// tooltip fields stay null.
        /// </summary>
        public NPhaseMM_UserControl()
        {
        }

        public NPhaseMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            // The phase count is read before the grid is built, so the PositionLabels call further
            // down creates the right number of rows.
            IPWPhaseChangingMeasurementMethod _mm_Method = measurementMethod as IPWPhaseChangingMeasurementMethod;
            if (_mm_Method != null)
                _nPhaseCount = _mm_Method.PhaseCount;

            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            SetMeasurementMethod(measurementMethod);
            // Rows must exist before SetConfigSetup, which returns early when the grid has fewer
            // rows than _nPhaseCount.
            PositionLabels();
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            HookUI();
            toolTip1.SetToolTip(gridPhases, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            Disposed += OnDisposed;
        }

        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(() =>
            {
                if (gridPhases == null) return;
                if (gridPhases.Columns == null || gridPhases.Columns.Count < 3) return;
                if (gridPhases.Rows == null || gridPhases.Rows.Count < _nPhaseCount) return;

                // Each list is indexed by phase: element i fills row i. A null config setup leaves
                // both lists null, so every cell is cleared and left empty.
                IReadOnlyList<IPWChannel> currentChans = configSetup?.GetChannels(PWChannelType.Current, true);
                IReadOnlyList<IPWChannel> voltageChans = configSetup?.GetChannels(PWChannelType.Voltage, true);

                for (int i = 0; i < _nPhaseCount; i++)
                {
                    DataGridViewComboBoxCell currentCell = (DataGridViewComboBoxCell)gridPhases.Rows[i].Cells[1];
                    // Each cell is cleared and then given at most one item, the channel already
                    // assigned to that phase, which is selected as its value. For example, with 4
                    // phases and 3 current channels, the fourth row's current cell stays empty.
                    currentCell.Items.Clear();

                    if (currentChans != null && i < currentChans.Count && currentChans[i] != null)
                    {
                        currentCell.Items.Add(new ChannelSelectionItem(currentChans[i]));
                        currentCell.Value = currentCell.Items[0];
                    }

                    DataGridViewComboBoxCell voltageCell = (DataGridViewComboBoxCell)gridPhases.Rows[i].Cells[2];
                    voltageCell.Items.Clear();
                    if (voltageChans != null && i < voltageChans.Count && voltageChans[i] != null)
                    {
                        voltageCell.Items.Add(new ChannelSelectionItem(voltageChans[i]));
                        voltageCell.Value = voltageCell.Items[0];
                    }
                }
            });
        }

        protected override void PositionLabels()
        {
            // When the count already matches, the existing rows and their selections are kept.
            // Otherwise every row is recreated with phase numbers 1 to N and empty channel cells.
            if (_nPhaseCount == gridPhases.Rows.Count) return;

            gridPhases.Rows.Clear();

            for (int i = 0; i < _nPhaseCount; i++) gridPhases.Rows.Add(new object[] {i + 1, string.Empty, string.Empty});
        }

        /// <summary>
        /// The phase is the 1-based row index of the first selected cell. It falls back to 1 when
        /// the control is not a grid combo editor or nothing is selected.
        /// </summary>
        protected override int GetPhaseFromControl(object control)
        {
            DataGridViewComboBoxEditingControl comboBox = control as DataGridViewComboBoxEditingControl;

            DataGridView gridContainingComboBox = comboBox?.EditingControlDataGridView;

            if (gridContainingComboBox?.SelectedCells != null && gridContainingComboBox.SelectedCells.Count > 0)
                return gridContainingComboBox.SelectedCells[0].RowIndex + 1;
            return 1;
        }

        protected override PWChannelType GetTypeFromControl(object control)
        {
            DataGridViewComboBoxEditingControl comboBox = control as DataGridViewComboBoxEditingControl;

            DataGridView gridContainingComboBox = comboBox?.EditingControlDataGridView;

            if (gridContainingComboBox?.SelectedCells != null && gridContainingComboBox.SelectedCells.Count > 0)
            {
                // Column 1 holds current channels, column 2 holds voltage channels, and the
                // phase-number column yields None. Current is the fallback when no grid selection
                // is available.
                if (gridContainingComboBox.SelectedCells[0].ColumnIndex == 1) return PWChannelType.Current;
                else if (gridContainingComboBox.SelectedCells[0].ColumnIndex == 2) return PWChannelType.Voltage;
                return PWChannelType.None;
            }
            return PWChannelType.Current;
        }

        private void HookUI()
        {
            gridPhases.EditingControlShowing += OnGridPhases_EditingControlShowing;
            gridPhases.DataError += OnGridPhases_DataError;
        }

        private void UnhookUI()
        {
            gridPhases.EditingControlShowing -= OnGridPhases_EditingControlShowing;
            gridPhases.DataError -= OnGridPhases_DataError;
        }

        private void OnGridPhases_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only the two channel columns get selection handling, because the phase column has no
            // combo editor.
            if ((gridPhases.CurrentCell.ColumnIndex == 1) || (gridPhases.CurrentCell.ColumnIndex == 2))
            {
                DataGridViewComboBoxEditingControl comboBox = e.Control as DataGridViewComboBoxEditingControl;

                // The grid reuses the same editing control for later edits, so unhooking first
                // keeps the handler from being attached twice.
                UnhookComboBox(comboBox);
                HookComboBox(comboBox);
            }
        }

        /// <summary>
        /// Handling DataError stops the grid from showing its default error dialog. Errors, such as
        /// a cell value that is not in its item list, are ignored.
        /// </summary>
        private void OnGridPhases_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
           
        }

        protected override void NotifyMeasurementMethodProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This only updates _nPhaseCount. The grid rows change when PositionLabels next runs
            // and sees the new count.
            if (e.PropertyName == "PhaseCount")
            {
                IPWPhaseChangingMeasurementMethod _mm_Method = this.MeasurementMethod as IPWPhaseChangingMeasurementMethod;

                if (_mm_Method != null)
                    _nPhaseCount = _mm_Method.PhaseCount;
            }

            base.NotifyMeasurementMethodProperty_PropertyChanged(sender, e);
        }

        /// <summary>
        /// This removes the grid event handlers that HookUI attached in the constructor.
        /// </summary>
        private void OnDisposed(object sender, System.EventArgs e)
        {
            UnhookUI();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NPhaseMM_UserControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gridPhases = new System.Windows.Forms.DataGridView();
            this.colPhase = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrentChannel = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colVoltageChannel = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridPhases)).BeginInit();
            this.SuspendLayout();
            // 
            // gridPhases
            // 
            this.gridPhases.AllowUserToAddRows = false;
            this.gridPhases.AllowUserToDeleteRows = false;
            this.gridPhases.AllowUserToResizeColumns = false;
            this.gridPhases.AllowUserToResizeRows = false;
            this.gridPhases.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.gridPhases.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridPhases.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPhase,
            this.colCurrentChannel,
            this.colVoltageChannel});
            resources.ApplyResources(this.gridPhases, "gridPhases");
            this.gridPhases.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.gridPhases.MultiSelect = false;
            this.gridPhases.Name = "gridPhases";
            this.gridPhases.RowHeadersVisible = false;
            this.gridPhases.ShowEditingIcon = false;
            // 
            // colPhase
            // 
            this.colPhase.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colPhase, "colPhase");
            this.colPhase.Name = "colPhase";
            this.colPhase.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colCurrentChannel
            // 
            this.colCurrentChannel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Gray;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.White;
            this.colCurrentChannel.DefaultCellStyle = dataGridViewCellStyle1;
            this.colCurrentChannel.FillWeight = 50F;
            resources.ApplyResources(this.colCurrentChannel, "colCurrentChannel");
            this.colCurrentChannel.Name = "colCurrentChannel";
            this.colCurrentChannel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colVoltageChannel
            // 
            this.colVoltageChannel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Gray;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            this.colVoltageChannel.DefaultCellStyle = dataGridViewCellStyle2;
            this.colVoltageChannel.FillWeight = 50F;
            resources.ApplyResources(this.colVoltageChannel, "colVoltageChannel");
            this.colVoltageChannel.Name = "colVoltageChannel";
            this.colVoltageChannel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // NPhaseMM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.gridPhases);
            this.Name = "NPhaseMM_UserControl";
            ((System.ComponentModel.ISupportInitialize)(this.gridPhases)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;
        private DataGridView gridPhases;
        private DataGridViewTextBoxColumn colPhase;
        private DataGridViewComboBoxColumn colCurrentChannel;
        private DataGridViewComboBoxColumn colVoltageChannel;
        #endregion
    }
}
