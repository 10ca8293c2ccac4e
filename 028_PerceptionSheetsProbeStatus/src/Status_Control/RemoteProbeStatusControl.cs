/*
 * Shows a read-only grid of the mainframes, recorders and channels of one linked control group,
 * each mainframe followed by its recorders and each recorder by its channels. SetLinkedGroup
 * subscribes to the group's recorder events, and any add or remove rebuilds every row on the UI
 * thread. The temperature and optical power units are static, so all instances share them, and
 * changing one redraws this control's channel rows. Rows are unsubscribed and disposed whenever
 * they are cleared, including on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Sheets.ProbeStatus.Properties;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    /// <summary>
    /// The status grid of the Probe Status sheet: a row per mainframe, per recorder and per channel of
    /// the linked group. The channel rows follow their channel's status events and format their cells
    /// in the units chosen here; the unit choice is shared by all grids (the rows read it statically).
    /// The receiver and satellite SFP details are the advanced status columns.
    /// </summary>
    class RemoteProbeStatusControl : UserControl
    {
        /// <summary>
        /// Shared by every instance; Celsius and dBm apply until a unit setter is called, and a
        /// change made through one grid affects all of them.
        /// </summary>
        private static TemperatureUnit s_TemperatureUnit = TemperatureUnit.Celsius;
        private static OpticalPowerUnit s_OpticalPowerUnit = OpticalPowerUnit.dBm;

        private DataGridView m_Grid;
        /// <summary>
        /// The group whose recorder events are subscribed; null when none is linked, and then the
        /// grid has no rows.
        /// </summary>
        private CtrlGroup m_LinkedGroup;

        /// <summary>
        /// Internal so code elsewhere in the assembly can reach each column directly; the advanced
        /// ones are also listed in m_AdvancedColumns.
        /// </summary>
        internal DataGridViewTextBoxColumn dgvcSatSerial;
        internal DataGridViewTextBoxColumn dgvcSatLinkStatus;
        internal DataGridViewTextBoxColumn dgvcSatLinkQual;
        internal DataGridViewTextBoxColumn dgvcSatLinkCableLen;
        internal DataGridViewTextBoxColumn dgvcSatTemp;
        internal DataGridViewTextBoxColumn dgvcSatPowerStatus;
        internal DataGridViewTextBoxColumn dgvcGenericSfpStatus;
        internal DataGridViewTextBoxColumn dgvcRecSfpStatus;
        internal DataGridViewTextBoxColumn dgvcRecSfpManufacturer;
        internal DataGridViewTextBoxColumn dgvcRecSfpSerial;
        internal DataGridViewTextBoxColumn dgvcRecSfpTxPower;
        internal DataGridViewTextBoxColumn dgvcRecSfpRxPower;
        internal DataGridViewTextBoxColumn dgvcSatSfpStatus;
        internal DataGridViewTextBoxColumn dgvcSatSfpManufacturer;
        internal DataGridViewTextBoxColumn dgvcSatSfpSerial;
        internal DataGridViewTextBoxColumn dgvcSatSfpTxPower;
        internal DataGridViewTextBoxColumn dgvcSatSfpRxPower;
        internal DataGridViewTextBoxColumn dgvcChLinkStatus;
        internal DataGridViewTextBoxColumn dgvcChSerial;
        internal DataGridViewTextBoxColumn dgvcChCompanion;
        internal DataGridViewTextBoxColumn dgvcChTemp;
        internal DataGridViewTextBoxColumn dgvcChPowerStatus;
        internal DataGridViewTextBoxColumn dgvcChCTPowerStatus;

        /// <summary>
        /// Holds only the columns added with advanced set to true; ShowAdvancedStatusItems toggles
        /// exactly these.
        /// </summary>
        private readonly List<DataGridViewColumn> m_AdvancedColumns = new List<DataGridViewColumn>();

        public RemoteProbeStatusControl()
        {
            m_Grid = new DataGridView();
            m_Grid.Name = "m_Grid";
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.AllowUserToDeleteRows = false;
            // The grid only displays status: users can neither edit cells nor add or delete rows.
            m_Grid.ReadOnly = true;
            m_Grid.RowHeadersWidth = 220;
            // AllCells sizes each column to its widest cell, header included, so the width follows
            // the current values.
            m_Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            // Columns appear in the order they are added here; the last argument decides whether a
            // column is hidden with the advanced items.
            dgvcSatSerial = AddColumn("dgvcSatSerial", Resources.IDS_SAT_SERIAL_HEADER, Resources.IDS_SAT_SERIAL_TT, false);
            dgvcSatLinkStatus = AddColumn("dgvcSatLinkStatus", Resources.IDS_SAT_LINK_STAT_HEADER, Resources.IDS_SAT_LINK_STAT_TT, false);
            dgvcSatLinkQual = AddColumn("dgvcSatLinkQual", Resources.IDS_SAT_LINK_QUAL_HEADER, Resources.IDS_SAT_LINK_QUAL_TT, false);
            dgvcSatLinkCableLen = AddColumn("dgvcSatLinkCableLen", Resources.IDS_SAT_CABLE_LENGTH_HEADER, Resources.IDS_SAT_CABLE_LENGTH_TT, false);
            dgvcSatTemp = AddColumn("dgvcSatTemp", Resources.IDS_SAT_TEMP_HEADER, Resources.IDS_SAT_TEMP_TT, false);
            dgvcSatPowerStatus = AddColumn("dgvcSatPowerStatus", Resources.IDS_SAT_POWER_STAT_HEADER, Resources.IDS_SAT_POWER_STAT_TT, false);
            dgvcGenericSfpStatus = AddColumn("dgvcGenericSfpStatus", Resources.IDS_GEN_SFP_STATUS_HEADER, Resources.IDS_GEN_SFP_STATUS_TT, false);
            dgvcRecSfpStatus = AddColumn("dgvcRecSfpStatus", Resources.IDS_REC_SFP_STATUS_HEADER, Resources.IDS_REC_SFP_STATUS_TT, true);
            dgvcRecSfpManufacturer = AddColumn("dgvcRecSfpManufacturer", Resources.IDS_REC_SFP_MANUFACTURER_HEADER, Resources.IDS_REC_SFP_MANUFACTURER_TT, true);
            dgvcRecSfpSerial = AddColumn("dgvcRecSfpSerial", Resources.IDS_REC_SFP_SERIAL_HEADER, Resources.IDS_REC_SFP_SERIAL_TT, true);
            dgvcRecSfpTxPower = AddColumn("dgvcRecSfpTxPower", Resources.IDS_REC_SFP_TXPOWER_HEADER, Resources.IDS_REC_SFP_TXPOWER_TT, true);
            dgvcRecSfpRxPower = AddColumn("dgvcRecSfpRxPower", Resources.IDS_REC_SFP_RXPOWER_HEADER, Resources.IDS_REC_SFP_RXPOWER_TT, true);
            dgvcSatSfpStatus = AddColumn("dgvcSatSfpStatus", Resources.IDS_SAT_SFP_STATUS_HEADER, Resources.IDS_SAT_SFP_STATUS_TT, true);
            dgvcSatSfpManufacturer = AddColumn("dgvcSatSfpManufacturer", Resources.IDS_SAT_SFP_MANUFACTURER_HEADER, Resources.IDS_SAT_SFP_MANUFACTURER_TT, true);
            dgvcSatSfpSerial = AddColumn("dgvcSatSfpSerial", Resources.IDS_SAT_SFP_SERIAL_HEADER, Resources.IDS_SAT_SFP_SERIAL_TT, true);
            dgvcSatSfpTxPower = AddColumn("dgvcSatSfpTxPower", Resources.IDS_SAT_SFP_TXPOWER_HEADER, Resources.IDS_SAT_SFP_TXPOWER_TT, true);
            dgvcSatSfpRxPower = AddColumn("dgvcSatSfpRxPower", Resources.IDS_SAT_SFP_RXPOWER_HEADER, Resources.IDS_SAT_SFP_RXPOWER_TT, true);
            dgvcChLinkStatus = AddColumn("dgvcChLinkStatus", Resources.IDS_CH_LINK_STAT_HEADER, Resources.IDS_CH_LINK_STAT_TT, false);
            dgvcChSerial = AddColumn("dgvcChSerial", Resources.IDS_CH_SERIAL_HEADER, Resources.IDS_CH_SERIAL_TT, false);
            dgvcChCompanion = AddColumn("dgvcChCompanion", Resources.IDS_CH_COMPANION_HEADER, Resources.IDS_CH_COMPANION_TT, false);
            dgvcChTemp = AddColumn("dgvcChTemp", Resources.IDS_CH_TEMP_HEADER, Resources.IDS_CH_TEMP_TT, false);
            dgvcChPowerStatus = AddColumn("dgvcChPowerStatus", Resources.IDS_CH_POWER_STAT_HEADER, string.Empty, false);
            dgvcChCTPowerStatus = AddColumn("dgvcChCTPowerStatus", Resources.IDS_CH_CTPOWER_STAT_HEADER, Resources.IDS_CH_CTPOWER_STAT_TT, false);

            Controls.Add(m_Grid);
            // The advanced SFP columns start hidden until ShowAdvancedStatusItems(true) is called.
            ShowAdvancedStatusItems(false);
        }

        #region Units

        internal static TemperatureUnit TemperatureUnits
        {
            get { return s_TemperatureUnit; }
        }

        internal static OpticalPowerUnit OpticalPowerUnits
        {
            get { return s_OpticalPowerUnit; }
        }

        internal static string TemperatureSymbol
        {
            get
            {
                // Celsius and any unit not listed fall through to the degree Celsius symbol.
                switch (s_TemperatureUnit)
                {
                    case TemperatureUnit.Fahrenheit:
                        return "\u00B0F";
                    case TemperatureUnit.Kelvin:
                        return "K";
                }
                return "\u00B0C";
            }
        }

        internal static string OpticalPowerSymbol
        {
            get
            {
                // Any unit other than mW shows the dBm text.
                return s_OpticalPowerUnit == OpticalPowerUnit.mW ? Resources.IDS_OPTICALPOWERUNIT_MW : Resources.IDS_OPTICALPOWERUNIT_DBM;
            }
        }

        /// <summary>
        /// Only this control's rows are redrawn; other instances use the new unit the next time
        /// their own rows update.
        /// </summary>
        internal void SetTemperatureUnit(TemperatureUnit unit)
        {
            s_TemperatureUnit = unit;
            ForceUpdate();
        }

        internal void SetOpticalPowerUnit(OpticalPowerUnit unit)
        {
            s_OpticalPowerUnit = unit;
            ForceUpdate();
        }

        #endregion

        #region Rows

        /// <summary>
        /// Shows or hides the receiver and satellite SFP detail columns.
        /// </summary>
        internal void ShowAdvancedStatusItems(bool show)
        {
            foreach (DataGridViewColumn column in m_AdvancedColumns)
            {
                column.Visible = show;
            }
        }

        /// <summary>
        /// Reads every channel's status again and redraws the rows in the current units.
        /// </summary>
        internal void ForceUpdate()
        {
            // Only channel rows are refreshed; mainframe and recorder rows are not touched here.
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                DataGridViewStatusRow statusRow = row as DataGridViewStatusRow;
                if (statusRow != null && statusRow.HWType == DataGridViewStatusRow.RowType.Channel)
                {
                    statusRow.UpdateValues();
                }
            }
        }

        /// <summary>
        /// Shows the mainframes, recorders and channels of the group; the rows follow the recorders
        /// the group gains or loses.
        /// </summary>
        internal void SetLinkedGroup(CtrlGroup group)
        {
            // Unlinking first removes the previous group's handlers, so linking the same group
            // again does not subscribe twice; a null group leaves the grid empty.
            UnlinkGroup();
            m_LinkedGroup = group;
            if (m_LinkedGroup != null)
            {
                m_LinkedGroup.RecorderAdded += LinkedGroup_RecordersChanged;
                m_LinkedGroup.RecorderRemoved += LinkedGroup_RecordersChanged;
            }
            BuildRows();
        }

        /// <summary>
        /// InvokeRequired shows the event can arrive off the UI thread; BeginInvoke then queues the
        /// rebuild there without waiting. A disposed control ignores the event.
        /// </summary>
        private void LinkedGroup_RecordersChanged(object sender, CtrlRecorder recorder)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(BuildRows));
            else
                BuildRows();
        }

        /// <summary>
        /// Rebuilds from scratch. For recorders R1 and R3 on mainframe M1 and R2 on M2, in that
        /// order, the rows are M1, R1 and its channels, R3 and its channels, M2, R2 and its
        /// channels.
        /// </summary>
        private void BuildRows()
        {
            ClearRows();
            if (m_LinkedGroup == null)
                return;

            // Distinct mainframes, in the order their first recorder appears in the group.
            List<CtrlMainFrame> mainFrames = new List<CtrlMainFrame>();
            foreach (CtrlRecorder recorder in m_LinkedGroup.Recorders)
            {
                if (!mainFrames.Contains(recorder.MainFrame))
                    mainFrames.Add(recorder.MainFrame);
            }

            foreach (CtrlMainFrame mainFrame in mainFrames)
            {
                AddRow(new DataGridViewStatusRowMainframe(this, mainFrame));
                foreach (CtrlRecorder recorder in m_LinkedGroup.Recorders)
                {
                    if (recorder.MainFrame != mainFrame)
                        continue;
                    AddRow(new DataGridViewStatusRowRecorder(this, recorder));
                    foreach (CtrlChannel channel in recorder.Channels)
                    {
                        DataGridViewStatusRowChannel row = new DataGridViewStatusRowChannel(this, channel);
                        // Subscribed before the row is hooked and filled, so any
                        // ChannelEnabledChanged raised from then on reaches
                        // Row_ChannelEnabledChanged.
                        row.ChannelEnabledChanged += Row_ChannelEnabledChanged;
                        AddRow(row);
                        // Hooked and filled only after AddRow, so the first values go into cells
                        // that CreateCells has already built, and the row is already among those
                        // ForceUpdate walks.
                        row.HookChannel();
                        row.UpdateValues();
                    }
                }
            }
        }

        private void AddRow(DataGridViewStatusRow row)
        {
            // Cells are created against this grid's columns before the row is added, so every row
            // has a cell for each column, hidden ones included.
            row.CreateCells(m_Grid);
            m_Grid.Rows.Add(row);
        }

        /// <summary>
        /// A channel that does not sample is shown greyed.
        /// </summary>
        private void Row_ChannelEnabledChanged(DataGridViewStatusRow source, bool enabled)
        {
            // Only the text colour changes; the row keeps showing its values.
            source.DefaultCellStyle.ForeColor = enabled ? SystemColors.ControlText : SystemColors.GrayText;
        }

        /// <summary>
        /// Rows are copied out first because after Clear they can no longer be reached through
        /// m_Grid.Rows, yet each still needs its handler removed and Dispose called.
        /// </summary>
        private void ClearRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in m_Grid.Rows)
                rows.Add(row);
            m_Grid.Rows.Clear();
            foreach (DataGridViewRow row in rows)
            {
                DataGridViewStatusRow statusRow = row as DataGridViewStatusRow;
                if (statusRow != null)
                    statusRow.ChannelEnabledChanged -= Row_ChannelEnabledChanged;
                row.Dispose();
            }
        }

        /// <summary>
        /// Returns the column so the constructor can keep it in its field; NotSortable keeps users
        /// from reordering the mainframe, recorder and channel rows.
        /// </summary>
        private DataGridViewTextBoxColumn AddColumn(string name, string header, string toolTip, bool advanced)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = header;
            column.ToolTipText = toolTip;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_Grid.Columns.Add(column);
            if (advanced)
                m_AdvancedColumns.Add(column);
            return column;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unlinked before the rows are cleared, so no recorder event can start a rebuild
                // while they are being torn down.
                UnlinkGroup();
                ClearRows();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing when no group is linked, so both SetLinkedGroup and Dispose can call it in
        /// any state.
        /// </summary>
        private void UnlinkGroup()
        {
            if (m_LinkedGroup != null)
            {
                m_LinkedGroup.RecorderAdded -= LinkedGroup_RecordersChanged;
                m_LinkedGroup.RecorderRemoved -= LinkedGroup_RecordersChanged;
                m_LinkedGroup = null;
            }
        }

        #endregion
    }
}
