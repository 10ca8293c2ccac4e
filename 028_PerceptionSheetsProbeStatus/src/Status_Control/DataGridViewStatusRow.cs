/*
 * Shows the live state of one remote probe channel as a row in a DataGridView. Channel events and
 * the UpdateValues poll feed values into a nested RemoteProbeData store, which holds them under a
 * lock and raises DataChanged. The row then moves onto the grid's UI thread and rewrites its link,
 * temperature, power, SFP and channel-info cells, finding each cell by a column name taken from
 * the parent RemoteProbeStatusControl. The store filters what it hands out by the last
 * power-control status, so an offline or disabled channel shows default placeholders instead of
 * stored readings. HookChannel must run after m_Channel is set for events to arrive, and Dispose
 * unhooks everything so late events are ignored.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Perception.ILO.Engine;
using Perception.Win32;
using Perception.Core.Conversion;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    /// <summary>
    /// Base for the status rows; derived rows can override UpdateChannelHeader to redraw their own
    /// header cells when hardware summary settings change.
    /// </summary>
    abstract class DataGridViewStatusRow : DataGridViewRow
    {
        #region Enumerators

        /// <summary>
        /// Kind of hardware a row stands for; HWType exposes the value held in m_Type, which this
        /// class only reads.
        /// </summary>
        internal enum RowType
        {
            Mainframe,
            Recorder,
            Channel
        }

        #endregion

        #region Objects

        /// <summary>
        /// Channel whose events and polled values feed this row. This class assigns it only in
        /// Clone and Dispose, so it must be set before HookChannel or UpdateValues have anything to
        /// work with.
        /// </summary>
        protected CtrlChannel m_Channel;
        protected RowType m_Type;
        /// <summary>
        /// Owning control; its dgvc column objects supply the names used to look up every cell this
        /// row writes.
        /// </summary>
        protected RemoteProbeStatusControl _parent;
        /// <summary>
        /// Dispose sets m_bDisposing for the span of teardown and m_bDisposed when done; every
        /// handler checks both, so events racing with disposal return early.
        /// </summary>
        private bool m_bDisposed;
        private bool m_bDisposing;

        /// <summary>
        /// Per-row value store. The constructor subscribes to its DataChanged, and Dispose
        /// unsubscribes and drops it, after which the handlers see null and return.
        /// </summary>
        protected RemoteProbeData m_ChannelData = new RemoteProbeData();

        #endregion

        #region Construction

        /// <summary>
        /// Chains with a null parent; a row built this way needs _parent before any UI update,
        /// because every cell lookup dereferences it.
        /// </summary>
        public DataGridViewStatusRow()
            : this(null)
        { }

        public DataGridViewStatusRow(RemoteProbeStatusControl parent)
        {
            this._parent = parent;
            // Subscribing here means every store update from this point on drives the UI refresh,
            // even before HookChannel is called.
            m_ChannelData.DataChanged +=
                new RemoteProbeData.DataChangedDelegate(m_ChannelData_DataChanged);
        }

        public RowType HWType { get { return this.m_Type; } }

        /// <summary>
        /// Copies only the channel and parent references. The clone keeps the fresh RemoteProbeData
        /// from its own field initializer, and it receives no channel events until HookChannel runs
        /// on it.
        /// </summary>
        public override object Clone()
        {
            DataGridViewStatusRow clone = base.Clone() as DataGridViewStatusRow;
            clone.m_Channel = m_Channel;
            clone._parent = _parent;
            return clone;
        }

        #endregion

        #region Destruction

        protected bool IsDisposed { get { return m_bDisposed; } }
        protected bool Disposing { get { return m_bDisposing; } }

        /// <summary>
        /// Runs once: a second call returns at the first check. Managed teardown unhooks the
        /// channel first, so the channel stops holding delegates to this row; an event already in
        /// flight is caught by the handlers' disposal and null checks. Removing a newly built
        /// delegate works because delegates with the same target and method compare equal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed) { return; }
            m_bDisposing = true;

            if (disposing)
            {
                UnhookChannel();

                if (m_ChannelData != null)
                {
                    m_ChannelData.DataChanged -=
                        new RemoteProbeData.DataChangedDelegate(m_ChannelData_DataChanged);
                }

                m_Channel = null;
                m_ChannelData = null;
            }

            base.Dispose(disposing);
            m_bDisposed = true;
            m_bDisposing = false;
        }

        #endregion

        #region Scanning

        /// <summary>
        /// Subscribes the row to the nine channel events. Calling UnhookChannel first keeps
        /// repeated calls from adding duplicate handlers, which would apply every update twice.
        /// With no channel the row stays detached. UnhookChannel only detaches from the channel
        /// m_Channel names now, so the old channel must be unhooked before m_Channel is replaced.
        /// </summary>
        internal void HookChannel()
        {
            UnhookChannel();
            if (m_Channel == null)
            {
                return;
            }

            m_Channel.LinkStatusChanged +=
                new CtrlChannel.LinkStatusChangedDelegate(m_Channel_LinkStatusChanged);
            m_Channel.TemperatureStatusChanged +=
                new CtrlChannel.TemperatureStatusChangedDelegate(m_Channel_TemperatureStatusChanged);
            m_Channel.SignalConditionerCommonSettingsChanged +=
                new CtrlChannel.SignalConditionerCommonSettingsChangedDelegate(m_Channel_SignalConditionerCommonSettingsChanged);
            m_Channel.PowerStatusChanged +=
                new CtrlChannel.PowerStatusChangedDelegate(m_Channel_PowerStatusChanged);
            m_Channel.ReceiverSfpStatusChanged +=
                new CtrlChannel.ReceiverSfpStatusChangedDelegate(m_Channel_ReceiverSfpStatusChanged);
            m_Channel.SatelliteStatusChanged +=
                new CtrlChannel.SatelliteStatusChangedDelegate(m_Channel_SatelliteStatusChanged);
            m_Channel.PowerControlSettingsChanged +=
                new CtrlChannel.PowerControlSettingsChangedDelegate(m_Channel_PowerControlSettingsChanged);
            m_Channel.InfoSettingsChanged +=
                new CtrlChannel.InfoSettingsChangedDelegate(m_Channel_InfoSettingsChanged);
            m_Channel.SatelliteChannelInfoChanged +=
                new CtrlChannel.SatelliteChannelInfoChangedDelegate(m_Channel_SatelliteChannelInfoChanged);
        }

        /// <summary>
        /// Mirror of HookChannel, removing the same nine handlers; a null channel returns at once.
        /// Called by HookChannel and by Dispose.
        /// </summary>
        internal void UnhookChannel()
        {
            if (m_Channel == null)
            {
                return;
            }

            m_Channel.LinkStatusChanged -=
                new CtrlChannel.LinkStatusChangedDelegate(m_Channel_LinkStatusChanged);
            m_Channel.TemperatureStatusChanged -=
                new CtrlChannel.TemperatureStatusChangedDelegate(m_Channel_TemperatureStatusChanged);
            m_Channel.SignalConditionerCommonSettingsChanged -=
                new CtrlChannel.SignalConditionerCommonSettingsChangedDelegate(m_Channel_SignalConditionerCommonSettingsChanged);
            m_Channel.PowerStatusChanged -=
                new CtrlChannel.PowerStatusChangedDelegate(m_Channel_PowerStatusChanged);
            m_Channel.ReceiverSfpStatusChanged -=
                new CtrlChannel.ReceiverSfpStatusChangedDelegate(m_Channel_ReceiverSfpStatusChanged);
            m_Channel.SatelliteStatusChanged -=
                new CtrlChannel.SatelliteStatusChangedDelegate(m_Channel_SatelliteStatusChanged);
            m_Channel.PowerControlSettingsChanged -=
                new CtrlChannel.PowerControlSettingsChangedDelegate(m_Channel_PowerControlSettingsChanged);
            m_Channel.InfoSettingsChanged -=
                new CtrlChannel.InfoSettingsChangedDelegate(m_Channel_InfoSettingsChanged);
            m_Channel.SatelliteChannelInfoChanged -=
                new CtrlChannel.SatelliteChannelInfoChangedDelegate(m_Channel_SatelliteChannelInfoChanged);
        }

        /// <summary>
        /// Single refresh point for all cells, called whenever the store raises DataChanged. Store
        /// updates come from channel event threads, so off the UI thread the method re-posts itself
        /// with BeginInvoke and returns. The posted call checks disposal and the grid again, since
        /// the row may be removed before it runs. On the UI thread it rewrites every cell group in
        /// one pass, whichever value changed.
        /// </summary>
        protected void m_ChannelData_DataChanged()
        {
            try
            {
                if (IsDisposed || Disposing || this.DataGridView == null)
                {
                    return;
                }
                if (DataGridView.InvokeRequired)
                {
                    DataGridView.BeginInvoke((MethodInvoker)m_ChannelData_DataChanged);
                }
                else
                {
                    // Each UpdateUI_ method reads through the store's filtered getters, so an
                    // offline channel renders as placeholders here.
                    UpdateUI_LinkStatus();
                    UpdateUI_Temperature();
                    UpdateUI_PowerStatus();
                    UpdateUI_ReceiverSfpStatus();
                    UpdateUI_SatelliteSfpStatus();
                    UpdateUI_GeneralSfpStatus();
                    UpdateUI_ChannelInfo();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through the assertion library and not rethrown, so the
                // exception does not reach the code that raised DataChanged. The extra assertion
                // records whether the row was still attached to a grid.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                try { percLib32.PERC_ASSERT_ERROR((this.DataGridView != null), ""); }
                catch (Exception exInner) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exInner); }
            }
        }

        /// <summary>
        /// Only the serial is taken from an info change, and only when Mask has the Serial bit;
        /// type, physical name and software version are ignored. UpdateSerial raises DataChanged
        /// only if the serial differs.
        /// </summary>
        void m_Channel_InfoSettingsChanged(object sender,
            CtrlChannelInfoSettingItem Mask, string Type, string PhysicalName, string Serial, string SoftwareVersion)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            if ((Mask & CtrlChannelInfoSettingItem.Serial) == CtrlChannelInfoSettingItem.Serial)
            {
                m_ChannelData.UpdateSerial(Serial);
            }
        }

        /// <summary>
        /// Stores the power-control status only when Mask has the PowerStatus bit. This value gates
        /// all the store's filtered getters, so a change here can blank or restore the whole row at
        /// the next refresh.
        /// </summary>
        void m_Channel_PowerControlSettingsChanged(object sender,
            CtrlChannelPowerControlSettingItem Mask, bool AmplifierPowerEnabled, bool AmplifierOutEnabled, CtrlChPowerStatus Status)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            if ((Mask & CtrlChannelPowerControlSettingItem.PowerStatus) == CtrlChannelPowerControlSettingItem.PowerStatus)
            {
                m_ChannelData.UpdatePowerControlStatus(Status);
            }
        }

        /// <summary>
        /// Wraps the three link values into one LinkStatus record so the store swaps them as a unit
        /// under its lock.
        /// </summary>
        private void m_Channel_LinkStatusChanged(object sender, CtrlLinkStatus Status, double Quality, double CableLength)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            m_ChannelData.UpdateLinkStatus(new LinkStatus(Status, Quality, CableLength));
        }

        /// <summary>
        /// The amplifier reading is stored as given; GetTemperature treats it as Celsius when
        /// converting for display.
        /// </summary>
        private void m_Channel_TemperatureStatusChanged(object sender, double Amplifier)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            m_ChannelData.UpdateTemperatureStatus(new TemperatureStatus(Amplifier));
        }

        /// <summary>
        /// All five values go into one readonly PowerStatus; UpdateUI_PowerStatus displays only its
        /// powerStatus field.
        /// </summary>
        private void m_Channel_PowerStatusChanged(object sender,
            CtrlPowerStatus PowerStatus, CtrlBatExternalPowerStatus ExternalPowerStatus,
            CtrlBatPowerSource PowerSource, int RemainingCapacityPercentage, int RemainTimeSeconds)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            m_ChannelData.UpdatePowerStatus(new PowerStatus(PowerStatus, ExternalPowerStatus, PowerSource, RemainingCapacityPercentage, RemainTimeSeconds));
        }

        /// <summary>
        /// Builds the receiver-side SfpStatus, with powers in watts as the SfpStatus constructor
        /// notes; the store replaces the record whole.
        /// </summary>
        private void m_Channel_ReceiverSfpStatusChanged(object sender,
            CtrlSfpStatus Status, string strManufacturer, string strType, string strSerial,
            double dSfpTemperature, double dTxPower, double dRxPower, double dSupplyVoltage, double dWavelength)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            m_ChannelData.UpdateReceiverSfpStatus(new SfpStatus(Status, strManufacturer, strType, strSerial,
                dSfpTemperature, dTxPower, dRxPower, dSupplyVoltage, dWavelength));
        }

        /// <summary>
        /// The satellite SFP record and the satellite serial are stored by two separate calls, so
        /// outside UpdateValues this can raise DataChanged twice, each causing a full refresh. The
        /// serial call fires only when the value changed.
        /// </summary>
        private void m_Channel_SatelliteStatusChanged(object sender,
            CtrlSfpStatus sfpStatus, string sfpManufacturer, string sfpType, string sfpSerial,
            double sfpTemperature, double sfpTxPower, double sfpRxPower, double sfpSupplyVoltage, double sfpWavelength, string serial)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            m_ChannelData.UpdateSatelliteSfpStatus(
                new SfpStatus(sfpStatus, sfpManufacturer, sfpType, sfpSerial, sfpTemperature,
                    sfpTxPower, sfpRxPower, sfpSupplyVoltage, sfpWavelength));
            m_ChannelData.UpdateSatelliteSerial(serial);
        }

        private void m_Channel_SatelliteChannelInfoChanged(object sender,
            CtrlLinkStatus LinkStatus, double LinkQuality, CtrlPowerStatus PowerStatus, double Temperature, string Serial, string CompanionSerial, CtrlCTPowerStatus CTPowerStatus)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            // Stores the channel-level summary that UpdateUI_ChannelInfo renders; the record is
            // replaced whole and always notifies unless suppressed.
            m_ChannelData.UpdateChannelInfo(new ChannelInfo(LinkStatus, LinkQuality, PowerStatus, Temperature, Serial, CompanionSerial, CTPowerStatus));
        }

        /// <summary>
        /// Only the status field matters here, and the store's filtering never changes it. Any
        /// status other than NotAvailable, NotSupported included, counts as available.
        /// </summary>
        internal bool GetReceiverSfpAvailable()
        {
            SfpStatus receiverSfpStatus = m_ChannelData.GetReceiverSfpStatus_Unfiltered();

            if (receiverSfpStatus.status == CtrlSfpStatus.NotAvailable)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same test as GetReceiverSfpAvailable, on the satellite-side record.
        /// </summary>
        internal bool GetSatelliteSfpAvailable()
        {
            SfpStatus SatelliteSfpStatus = m_ChannelData.GetSatelliteSfpStatus_Unfiltered();

            if (SatelliteSfpStatus.status == CtrlSfpStatus.NotAvailable)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes only Mask and SamplingEnabled on to the UI thread; the mode, name, colors and
        /// notes are dropped. BeginInvoke posts the call, so UpdateSignalConditionerCommonSettings
        /// checks disposal again when it runs.
        /// </summary>
        private void m_Channel_SignalConditionerCommonSettingsChanged(object sender,
            CtrlChannelSettingItem Mask, CtrlChannelSignalConditionerMode Mode, bool StorageEnabled,
            string Name, uint PrimaryColor, uint SecondaryColor,
            string UserNote1, string UserNote2, string UserNote3, string UserNote4, bool SamplingEnabled)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null || this.DataGridView == null) { return; }

            if (DataGridView.InvokeRequired)
            {
                // A typed Action lets BeginInvoke pass both arguments to the posted call.
                Action<CtrlChannelSettingItem, bool> func = UpdateSignalConditionerCommonSettings;
                DataGridView.BeginInvoke(func, Mask, SamplingEnabled);
            }
            else
            {
                UpdateSignalConditionerCommonSettings(Mask, SamplingEnabled);
            }
        }

        /// <summary>
        /// Acts on two mask bits independently: HWSummary asks the derived row to redraw its
        /// header, and SamplingEnabled raises ChannelEnabledChanged with the new flag. A mask with
        /// neither bit does nothing.
        /// </summary>
        void UpdateSignalConditionerCommonSettings(CtrlChannelSettingItem Mask, bool SamplingEnabled)
        {
            if (IsDisposed || Disposing || this.m_ChannelData == null) { return; }

            if ((Mask & CtrlChannelSettingItem.HWSummary) == CtrlChannelSettingItem.HWSummary)
            {
                UpdateChannelHeader();
            }
            if ((Mask & CtrlChannelSettingItem.SamplingEnabled) == CtrlChannelSettingItem.SamplingEnabled)
            {
                ChannelEnabled(SamplingEnabled);
            }
        }

        /// <summary>
        /// Receiver SFP columns. The status cell is always written. The detail cells show data only
        /// while a module is present and fall back to placeholders otherwise, so values from a
        /// removed module do not stay on screen. When power is not enabled, the filtered getter
        /// sets TX and RX power to NaN, and GetFormmattedOpticalPower turns NaN into the
        /// placeholder.
        /// </summary>
        private void UpdateUI_ReceiverSfpStatus()
        {
            SfpStatus receiverSfpStatus = m_ChannelData.GetReceiverSfpStatus();

            // Rows without cells are skipped, since looking up a column name in an empty cell
            // collection would throw.
            if (Cells.Count > 0)
            {
                Cells[_parent.dgvcRecSfpStatus.Name].Value = GetSfpStatus(receiverSfpStatus.status);
                if (receiverSfpStatus.status != CtrlSfpStatus.NotAvailable)
                {
                    Cells[_parent.dgvcRecSfpManufacturer.Name].Value = GetString(receiverSfpStatus.strManufacturer);
                    Cells[_parent.dgvcRecSfpSerial.Name].Value = GetString(receiverSfpStatus.strSerial);
                    Cells[_parent.dgvcRecSfpTxPower.Name].Value = GetFormmattedOpticalPower(receiverSfpStatus.dTxPower);
                    Cells[_parent.dgvcRecSfpRxPower.Name].Value = GetFormmattedOpticalPower(receiverSfpStatus.dRxPower);
                }
                else
                {
                    Cells[_parent.dgvcRecSfpManufacturer.Name].Value = FloatingPoint.InvalidValue;
                    Cells[_parent.dgvcRecSfpSerial.Name].Value = FloatingPoint.InvalidValue;
                    Cells[_parent.dgvcRecSfpTxPower.Name].Value = FloatingPoint.InvalidValue;
                    Cells[_parent.dgvcRecSfpRxPower.Name].Value = FloatingPoint.InvalidValue;
                }
            }
        }

        /// <summary>
        /// Same layout and rules as the receiver columns, fed from the satellite-side record.
        /// </summary>
        private void UpdateUI_SatelliteSfpStatus()
        {
            SfpStatus satSfpStatus = m_ChannelData.GetSatelliteSfpStatus();

            if (Cells.Count > 0)
            {
                Cells[_parent.dgvcSatSfpStatus.Name].Value = GetSfpStatus(satSfpStatus.status);

                if (satSfpStatus.status != CtrlSfpStatus.NotAvailable)
                {
                    Cells[_parent.dgvcSatSfpManufacturer.Name].Value = GetString(satSfpStatus.strManufacturer);
                    Cells[_parent.dgvcSatSfpSerial.Name].Value = GetString(satSfpStatus.strSerial);
                    Cells[_parent.dgvcSatSfpTxPower.Name].Value = GetFormmattedOpticalPower(satSfpStatus.dTxPower);
                    Cells[_parent.dgvcSatSfpRxPower.Name].Value = GetFormmattedOpticalPower(satSfpStatus.dRxPower);
                }
                else
                {
                    Cells[_parent.dgvcSatSfpManufacturer.Name].Value = FloatingPoint.InvalidValue;
                    Cells[_parent.dgvcSatSfpSerial.Name].Value = FloatingPoint.InvalidValue;
                    Cells[_parent.dgvcSatSfpTxPower.Name].Value = FloatingPoint.InvalidValue;
                    Cells[_parent.dgvcSatSfpRxPower.Name].Value = FloatingPoint.InvalidValue;
                }
            }
        }

        /// <summary>
        /// Combines both SFP records into one summary cell through GetWorstCaseStatus. Only the
        /// status fields are used, so power filtering has no effect here.
        /// </summary>
        private void UpdateUI_GeneralSfpStatus()
        {
            SfpStatus satSfpStatus = m_ChannelData.GetSatelliteSfpStatus();
            SfpStatus receiverSfpStatus = m_ChannelData.GetReceiverSfpStatus();
            CtrlSfpStatus sfpStatus = GetWorstCaseStatus(satSfpStatus, receiverSfpStatus);

            if (Cells.Count > 0)
            {
                Cells[_parent.dgvcGenericSfpStatus.Name].Value = GetSfpStatus(sfpStatus);
            }
        }

        /// <summary>
        /// Ranks the two statuses with NotSupported worst, then NotAvailable, then LineOk. A null
        /// side defers to the other, and two nulls give NotSupported. The store's fields start as
        /// non-null defaults, so a null appears here only if a null record was stored.
        /// </summary>
        private CtrlSfpStatus GetWorstCaseStatus(SfpStatus sfpSatelliteStatus, SfpStatus sfpReceiverStatus)
        {
            if (sfpSatelliteStatus == null && sfpReceiverStatus == null)
            {
                return CtrlSfpStatus.NotSupported;
            }
            else if (sfpSatelliteStatus == null && sfpReceiverStatus != null)
            {
                return sfpReceiverStatus.status;
            }
            else if (sfpSatelliteStatus != null && sfpReceiverStatus == null)
            {
               return sfpSatelliteStatus.status;
            }
            else
            {
                CtrlSfpStatus soliteStatus = sfpSatelliteStatus.status;
                CtrlSfpStatus recStatus = sfpReceiverStatus.status;
                // Matching statuses need no ranking.
                if(soliteStatus == recStatus)
                {
                    return soliteStatus;
                }
                else
                {
                    // Satellite NotSupported wins outright. Satellite NotAvailable yields
                    // NotSupported only if the receiver reports it, otherwise NotAvailable; for
                    // example, satellite NotAvailable with receiver LineOk gives NotAvailable.
                    // Satellite LineOk yields the receiver's status, so receiver NotAvailable
                    // gives NotAvailable.
                    if(soliteStatus == CtrlSfpStatus.NotSupported)
                    {
                        return CtrlSfpStatus.NotSupported;
                    }
                    else if (soliteStatus == CtrlSfpStatus.NotAvailable)
                    {
                        if (recStatus == CtrlSfpStatus.NotSupported)
                        {
                            return CtrlSfpStatus.NotSupported;
                        }
                        else
                        {
                            return CtrlSfpStatus.NotAvailable;
                        }
                    }
                    else if(soliteStatus==CtrlSfpStatus.LineOk)
                    {
                        if (recStatus != CtrlSfpStatus.LineOk)
                        {
                            return recStatus;
                        }
                        else
                        {
                            return CtrlSfpStatus.LineOk;
                        }
                    }
                    // Any other satellite status value ends here and reports LineOk.
                    return CtrlSfpStatus.LineOk;
                }
                
            }           
        }
        /// <summary>
        /// Satellite link columns: status text, quality, cable length and satellite serial. When
        /// the channel is not online, the store returns a default LinkStatus (Offline, NaN quality
        /// and length) and an empty serial, so these cells show Offline and placeholders.
        /// </summary>
        private void UpdateUI_LinkStatus()
        {
            try{
                LinkStatus satelliteLinkStatus = m_ChannelData.GetLinkStatus();

                string strStatus = "";
                // A status outside the four cases leaves the text empty.
                switch (satelliteLinkStatus.status)
                {
                    case CtrlLinkStatus.Unknown:
                        strStatus = FloatingPoint.InvalidValue;
                        break;
                    case CtrlLinkStatus.Offline:
                        strStatus = Properties.Resources.IDS_LINKSTATUS_OFFLINE;
                        break;
                    case CtrlLinkStatus.Bad:
                        strStatus = Properties.Resources.IDS_LINKSTATUS_BAD;
                        break;
                    case CtrlLinkStatus.Good:
                        strStatus = Properties.Resources.IDS_LINKSTATUS_OK;
                        break;
                }
                this.Cells[_parent.dgvcSatLinkStatus.Name].Value = strStatus;

                strStatus = FloatingPoint.InvalidValue;
                if (!double.IsNaN(satelliteLinkStatus.quality))
                {
                    // Quality is shown in exponent form with one decimal; under an English culture
                    // 0.000123 gives 1.2E-004.
                    strStatus = string.Format("{0:E1}", satelliteLinkStatus.quality);
                }
                this.Cells[_parent.dgvcSatLinkQual.Name].Value = strStatus;

                strStatus = FloatingPoint.InvalidValue;
                if (!double.IsNaN(satelliteLinkStatus.cableLength))
                {
                    // Convert.ToInt32 rounds to the nearest whole metre, ties to even: 12.7 gives
                    // 13 m and 12.5 gives 12 m. An infinite or out-of-range length throws
                    // OverflowException, which the catch below reports.
                    int meters = Convert.ToInt32(satelliteLinkStatus.cableLength);
                    strStatus = string.Format("{0} m", meters);
                }
                this.Cells[_parent.dgvcSatLinkCableLen.Name].Value = strStatus;

                // GetString maps the empty string returned for an offline channel, or a null
                // serial, to the placeholder.
                strStatus = GetString(m_ChannelData.GetSatelliteSerial());
                this.Cells[_parent.dgvcSatSerial.Name].Value = strStatus;
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }            
        }

        /// <summary>
        /// When the channel is offline, the filtered getter returns PowerStatus defaults, with
        /// Unknown as the status, and GetPowerStatus renders that as the placeholder.
        /// </summary>
        private void UpdateUI_PowerStatus()
        {
            PowerStatus powerStatus = m_ChannelData.GetPowerStatus();

            if (Cells.Count > 0)
            {
                Cells[_parent.dgvcSatPowerStatus.Name].Value = GetPowerStatus(powerStatus.powerStatus);
            }
        }

        /// <summary>
        /// Amplifier temperature cell, converted to the control's selected unit and shown with one
        /// decimal; for example, 25.34 C in Fahrenheit gives 77.6 followed by the unit symbol.
        /// </summary>
        private void UpdateUI_Temperature()
        {
            TemperatureStatus temperatureStatus = m_ChannelData.GetTemperatureStatus();

            string value = FloatingPoint.InvalidValue;
            if (!double.IsNaN(temperatureStatus.amplifier))
            {
                value =
                    string.Format("{0} {1}", GetTemperature(temperatureStatus.amplifier).ToString("#.0"), RemoteProbeStatusControl.TemperatureSymbol);
            }

            if (Cells.Count > 0)
            {
                Cells[_parent.dgvcSatTemp.Name].Value = value;
            }
        }

        /// <summary>
        /// Channel-level columns. Serial and companion serial appear only while the channel link is
        /// Good, so neither is shown beside a Bad or Offline link. Temperature, power and CT power
        /// follow their own NaN and enum checks. An offline channel gets a default ChannelInfo,
        /// which reads Offline, NaN, Unknown and CTUnknown.
        /// </summary>
        private void UpdateUI_ChannelInfo()
        {
            try
            {
                ChannelInfo channelInfo = m_ChannelData.GetChannelInfo();

                string strStatus = "";
                // Same status-to-text mapping as the satellite link cell; an unlisted status
                // leaves the text empty.
                switch (channelInfo.linkStatus)
                {
                    case CtrlLinkStatus.Unknown:
                        strStatus = FloatingPoint.InvalidValue;
                        break;
                    case CtrlLinkStatus.Offline:
                        strStatus = Properties.Resources.IDS_LINKSTATUS_OFFLINE;
                        break;
                    case CtrlLinkStatus.Bad:
                        strStatus = Properties.Resources.IDS_LINKSTATUS_BAD;
                        break;
                    case CtrlLinkStatus.Good:
                        strStatus = Properties.Resources.IDS_LINKSTATUS_OK;
                        break;
                }
                this.Cells[_parent.dgvcChLinkStatus.Name].Value = strStatus;

                strStatus = FloatingPoint.InvalidValue;
                if (channelInfo.linkStatus == CtrlLinkStatus.Good)
                {
                    strStatus = channelInfo.serial;
                }
                this.Cells[_parent.dgvcChSerial.Name].Value = strStatus;

                strStatus = FloatingPoint.InvalidValue;
                if (channelInfo.linkStatus == CtrlLinkStatus.Good)
                {
                    strStatus = channelInfo.companionSerial;
                }
                this.Cells[_parent.dgvcChCompanion.Name].Value = strStatus;

                strStatus = FloatingPoint.InvalidValue;
                if (!double.IsNaN(channelInfo.temperature))
                {
                    strStatus = String.Format
                    (
                        "{0} {1}",
                        GetTemperature(channelInfo.temperature).ToString("#.0"),
                        RemoteProbeStatusControl.TemperatureSymbol
                    );
                }
                if (Cells.Count > 0)
                {
                    Cells[_parent.dgvcChTemp.Name].Value = strStatus;
                }

                this.Cells[_parent.dgvcChPowerStatus.Name].Value = GetPowerStatus(channelInfo.powerStatus);
                this.Cells[_parent.dgvcChCTPowerStatus.Name].Value = GetCTPowerStatus(channelInfo.CTPowerStatus);

            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Treats the input as metres: multiplying by 1e9 and printing with no decimals turns
        /// 1.31e-6 into 1310 nm. NaN gives the placeholder.
        /// </summary>
        object GetFormattedWavelength(double dWavelength)
        {
            string strStatus = FloatingPoint.InvalidValue;
            if (!double.IsNaN(dWavelength))
            {
                double dValue = dWavelength * 1e9;
                strStatus = string.Format("{0:F0} nm", dValue);
            }
            return strStatus;
        }

        /// <summary>
        /// Null or empty text becomes the placeholder, so every text cell uses the same marker for
        /// missing data.
        /// </summary>
        string GetString(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return FloatingPoint.InvalidValue;
            }
            return strValue;
        }

        /// <summary>
        /// Maps module states to resource strings, with NotAvailable read as not present; any
        /// unlisted status keeps the placeholder.
        /// </summary>
        object GetSfpStatus(CtrlSfpStatus sfpStatus)
        {
            string strStatus = FloatingPoint.InvalidValue;
            switch (sfpStatus)
            {
                case CtrlSfpStatus.NotAvailable:
                    strStatus = Properties.Resources.IDS_SFP_NOTPRESENT;
                    break;
                case CtrlSfpStatus.NotSupported:
                    strStatus = Properties.Resources.IDS_SFP_NOTSUPPORTED;
                    break;
                case CtrlSfpStatus.LineOk:
                    strStatus = Properties.Resources.IDS_SFP_PRESENT;
                    break;
            }
            return strStatus;
        }

        /// <summary>
        /// Converts to the selected unit and prints one fixed decimal; for example, 25 C in
        /// Fahrenheit gives 77.0 with the symbol. NaN gives the placeholder.
        /// </summary>
        object GetFormattedTemperature(double dTemperature)
        {
            string strStatus = FloatingPoint.InvalidValue;
            if (!double.IsNaN(dTemperature))
            {
                strStatus = string.Format("{0:F1} {1}", GetTemperature(dTemperature), RemoteProbeStatusControl.TemperatureSymbol);
            }
            return strStatus;
        }

        /// <summary>
        /// Three fixed decimals with a V suffix, so 3.3 gives 3.300 V; NaN gives the placeholder.
        /// </summary>
        object GetFormattedVoltage(double dVoltage)
        {
            string strStatus = FloatingPoint.InvalidValue;
            if (!double.IsNaN(dVoltage))
            {
                strStatus = string.Format("{0:F3} V", dVoltage);
            }
            return strStatus;
        }

        /// <summary>
        /// Raises ChannelEnabledChanged on the calling thread; the null check skips it when nobody
        /// is subscribed.
        /// </summary>
        protected void ChannelEnabled(bool Enabled)
        {
            if (ChannelEnabledChanged != null)
            {
                ChannelEnabledChanged(this, Enabled);
            }
        }

        /// <summary>
        /// Hook for derived rows, called when the HWSummary settings change; empty here, so base
        /// rows ignore it.
        /// </summary>
        protected virtual void UpdateChannelHeader()
        { }

        #endregion

        #region Update

        /// <summary>
        /// Reads every value from the channel through its getters instead of waiting for events.
        /// Returns without effect when there is no channel or it is disposed. The reads happen
        /// outside the store's lock; only the writes are grouped.
        /// </summary>
        internal void UpdateValues()
        {
            if ((m_Channel == null) || (m_Channel.IsDisposed))
            {
                if (m_Channel == null) { return; }
                if (m_Channel.IsDisposed) { return; }
            }

            CtrlLinkStatus Status;
            double Quality;
            double CableLength;
            m_Channel.GetLinkStatus(out Status, out Quality, out CableLength);

            CtrlSfpStatus receiverStatus; double receiverdSfpTemperature, receiverdTxPower, receiverdRxPower, receiverSupplyVoltage, receiverdWavelength; string receiverManufacturer, receiverType, receiverSerial;
            m_Channel.GetReceiverSfpStatus(out receiverStatus, out receiverManufacturer, out receiverType, out receiverSerial, out receiverdSfpTemperature, out receiverdTxPower, out receiverdRxPower, out receiverSupplyVoltage, out receiverdWavelength);

            CtrlSfpStatus satelliteStatus; double satelliteSfpTemperature, satelliteTxPower, satelliteRxPower, satelliteSupplyVoltage, satelliteWavelength; string satelliteSerial; string satelliteManufacturer; string satelliteType; string liteSerial;
            m_Channel.GetSatelliteStatus(out satelliteStatus, out satelliteManufacturer, out satelliteType, out satelliteSerial, out satelliteSfpTemperature, out satelliteTxPower, out satelliteRxPower, out satelliteSupplyVoltage, out satelliteWavelength, out liteSerial);

            double Amplifier;
            m_Channel.GetTemperatureStatus(out Amplifier);

            CtrlChannelSignalConditionerMode Mode = CtrlChannelSignalConditionerMode.RTC10;
            bool StorageEnabled, SamplingEnabled;
            string Name, UserNote1, UserNote2, UserNote3, UserNote4;
            uint PrimaryColor, SecondaryColor;
            // Only the HWSummary item is requested; the SamplingEnabled value from this call is
            // passed on after the store update.
            m_Channel.GetSignalConditionerCommonSettings(CtrlChannelSettingItem.HWSummary, out Mode, out StorageEnabled, out Name, out PrimaryColor, out SecondaryColor,
                out UserNote1, out UserNote2, out UserNote3, out UserNote4, out SamplingEnabled);

            CtrlBatAgeStatus BatAgeStatus1;
            int FullCycles1;
            CtrlBatChargeStatus ChargeStatus1;
            double CurrentCapacity1, FullLearnedCapacity1, DesignCapacity1, Voltage1;
            int CurrentCycle1;
            m_Channel.GetBatteryStatus(
                1,
                out BatAgeStatus1,
                out FullCycles1,
                out ChargeStatus1,
                out CurrentCapacity1,
                out FullLearnedCapacity1,
                out DesignCapacity1,
                out Voltage1,
                out CurrentCycle1);

            CtrlBatAgeStatus BatAgeStatus2;
            int FullCycles2;
            CtrlBatChargeStatus ChargeStatus2;
            double CurrentCapacity2, FullLearnedCapacity2, DesignCapacity2, Voltage2;
            int CurrentCycle2;
            m_Channel.GetBatteryStatus(
                2,
                out BatAgeStatus2,
                out FullCycles2,
                out ChargeStatus2,
                out CurrentCapacity2,
                out FullLearnedCapacity2,
                out DesignCapacity2,
                out Voltage2,
                out CurrentCycle2);

            CtrlPowerStatus PowerStatus;
            CtrlBatExternalPowerStatus ExternalPowerStatus;
            CtrlBatPowerSource PowerSource;
            int RemainingCapacityPercentage;
            int RemainTimeSeconds;
            m_Channel.GetPowerStatus(
                out PowerStatus,
                out ExternalPowerStatus,
                out PowerSource,
                out RemainingCapacityPercentage,
                out RemainTimeSeconds);

            CtrlChPowerStatus sStatus;
            bool bAmplifierPower;
            bool bAmplifierOut;
            // Requests just the PowerStatus item; sStatus is the value that gates the store's
            // filtered getters.
            m_Channel.GetPowerControlSettings(CtrlChannelPowerControlSettingItem.PowerStatus, out bAmplifierPower, out bAmplifierOut, out sStatus);

            CtrlLinkStatus channelLinkStatus;
            double channelLinkQuality;
            CtrlPowerStatus channelPowerStatus;
            double channelTemperature;
            string channelSerial; string channelCompanionSerial;
            CtrlCTPowerStatus channelCTPowerStatus;

            m_Channel.GetSatelliteChannelInfo(out channelLinkStatus, out channelLinkQuality, out channelPowerStatus, out channelTemperature,
                    out channelSerial, out channelCompanionSerial, out channelCTPowerStatus);


            // The suppressor stops each of the eight updates from raising DataChanged on its own.
            // Disposing it at the end of the block lowers the counter and raises a single
            // DataChanged, so the UI redraws once from a consistent set that already includes the
            // power-control status.
            using (m_ChannelData.SuppressEvents)
            {
                m_ChannelData.UpdatePowerControlStatus(sStatus);
                m_ChannelData.UpdateLinkStatus(new LinkStatus(Status, Quality, CableLength));
                m_ChannelData.UpdateTemperatureStatus(new TemperatureStatus(Amplifier));
                m_ChannelData.UpdatePowerStatus(new PowerStatus(PowerStatus, ExternalPowerStatus, PowerSource, RemainingCapacityPercentage, RemainTimeSeconds));
                m_ChannelData.UpdateReceiverSfpStatus(new SfpStatus(receiverStatus, receiverManufacturer, receiverType, receiverSerial, receiverdSfpTemperature, receiverdTxPower, receiverdRxPower, receiverSupplyVoltage, receiverdWavelength));
                m_ChannelData.UpdateSatelliteSfpStatus(new SfpStatus(satelliteStatus, satelliteManufacturer, satelliteType, satelliteSerial, satelliteSfpTemperature, satelliteTxPower, satelliteRxPower, satelliteSupplyVoltage, satelliteWavelength));
                m_ChannelData.UpdateSatelliteSerial(liteSerial);
                m_ChannelData.UpdateChannelInfo(new ChannelInfo(channelLinkStatus, channelLinkQuality, channelPowerStatus, channelTemperature, channelSerial, channelCompanionSerial, channelCTPowerStatus));

            }

            // Called directly, without the InvokeRequired check the event path uses, so
            // UpdateChannelHeader overrides and ChannelEnabledChanged listeners run on the thread
            // that called UpdateValues. With the mask set to HWSummary alone, the SamplingEnabled
            // branch runs only if the HWSummary flag value includes the bits of SamplingEnabled.
            UpdateSignalConditionerCommonSettings(CtrlChannelSettingItem.HWSummary, SamplingEnabled);
        }

        /// <summary>
        /// Converts a Celsius reading to the control's display unit: 25 C gives 77 F or 298.15 K.
        /// Celsius, and any unlisted unit, return the input unchanged.
        /// </summary>
        double GetTemperature(double dTemperature)
        {
            double dRetTemp = dTemperature;
            switch (RemoteProbeStatusControl.TemperatureUnits)
            {
                case TemperatureUnit.Fahrenheit:
                    {
                        dRetTemp = (dTemperature * (9.0d / 5.0d)) + 32.0d;
                        break;
                    }
                case TemperatureUnit.Kelvin:
                    {
                        dRetTemp = dTemperature + 273.15d;
                        break;
                    }
                case TemperatureUnit.Celsius:
                    {
                        break;
                    }
            }
            return dRetTemp;
        }

        /// <summary>
        /// The input is in watts and is first scaled to milliwatts; for dBm the result is 10 times
        /// log10 of the milliwatt value. For example, 0.0005 W is 0.5 mW, about -3.01 dBm, and
        /// 0.001 W is 0 dBm. Math.Log10 of zero is negative infinity, and of a negative number is
        /// NaN. Unlisted units return milliwatts.
        /// </summary>
        double GetOpticalPower(double dPowerInWatt)
        {
            double dPowerInmW = dPowerInWatt * 1000.0d;

            switch (RemoteProbeStatusControl.OpticalPowerUnits)
            {
                case OpticalPowerUnit.dBm:
                    {
                        return 10.0d * Math.Log10(dPowerInmW);
                    }
                case OpticalPowerUnit.mW:
                    {
                        return dPowerInmW;
                    }
            }
            return dPowerInmW;
        }

        /// <summary>
        /// Format paired with GetOpticalPower: two decimals for dBm and four for mW, so 0.5 mW
        /// prints as 0.5000; the second slot takes the unit symbol.
        /// </summary>
        string GetOpticalPowerFormatString()
        {
            switch (RemoteProbeStatusControl.OpticalPowerUnits)
            {
                case OpticalPowerUnit.dBm:
                    {
                        return "{0:F2} {1}";
                    }
                case OpticalPowerUnit.mW:
                    {
                        return "{0:F4} {1}";
                    }
            }
            return "{0:F2} {1}";
        }

        /// <summary>
        /// NaN, including the NaN the filtered SFP getters put in place of TX and RX power, becomes
        /// the placeholder. Other values go through unit conversion and then the unit's format
        /// string.
        /// </summary>
        object GetFormmattedOpticalPower(double dValue)
        {
            string strValue = FloatingPoint.InvalidValue;
            if (!Double.IsNaN(dValue))
            {
                double dOpticalPower = GetOpticalPower(dValue);
                strValue = string.Format(GetOpticalPowerFormatString(),
                    dOpticalPower, RemoteProbeStatusControl.OpticalPowerSymbol);
            }
            return strValue;
        }

        /// <summary>
        /// Unknown and unlisted values keep the placeholder; Low and Okay get resource strings.
        /// </summary>
        private string GetPowerStatus(CtrlPowerStatus PowerStatus)
        {
            string strPowerStatus = FloatingPoint.InvalidValue;
            switch (PowerStatus)
            {
                case CtrlPowerStatus.Unknown:
                    break;
                case CtrlPowerStatus.Low:
                    strPowerStatus = Properties.Resources.IDS_CHANNEL_POWERSTATUS_LOW;
                    break;
                case CtrlPowerStatus.Okay:
                    strPowerStatus = Properties.Resources.IDS_CHANNEL_POWERSTATUS_OK;
                    break;
            }

            return strPowerStatus;
        }

        /// <summary>
        /// CTUnknown and unlisted values give the placeholder; CTOk and CTnotOk get resource
        /// strings.
        /// </summary>
        private string GetCTPowerStatus(CtrlCTPowerStatus CTPowerStatus)
        {
            string strCTPowerStatus = FloatingPoint.InvalidValue;
            switch (CTPowerStatus)
            {
                case CtrlCTPowerStatus.CTOk:
                    strCTPowerStatus = Properties.Resources.IDS_CHANNEL_CTPOWERSTATUS_OK;
                    break;
                case CtrlCTPowerStatus.CTnotOk:
                    strCTPowerStatus = Properties.Resources.IDS_CHANNEL_CTPOWERSTATUS_NOK;
                    break;
                case CtrlCTPowerStatus.CTUnknown:
                    strCTPowerStatus = FloatingPoint.InvalidValue;
                    break;
            }

            return strCTPowerStatus;
        }
        #endregion

        #region Helper Classes

        /// <summary>
        /// Raised by ChannelEnabled with the row and the new sampling flag.
        /// </summary>
        internal delegate void ChannelEnabledHandler(DataGridViewStatusRow source, bool enabled);
        internal event ChannelEnabledHandler ChannelEnabledChanged;

        /// <summary>
        /// Store shared by the channel event threads and the UI thread. Every field is read and
        /// written under m_Lock. The code here replaces stored records whole and never edits them,
        /// so a getter can hand out the stored reference. The last power-control status decides
        /// what getters return: IsOnline gates link, power, temperature, satellite serial and
        /// channel info, while IsPowerEnabled gates only the SFP power readings.
        /// </summary>
        internal class RemoteProbeData
        {
            private object m_Lock = new object();

            private LinkStatus _linkStatus =
                new LinkStatus();

            private PowerStatus _powerStatus =
                new PowerStatus();

            private SfpStatus _receiverSfpStatus =
                new SfpStatus();

            private SfpStatus _satelliteSfpStatus =
                new SfpStatus();

            private TemperatureStatus _temperatureStatus =
                new TemperatureStatus();

            /// <summary>
            /// Starts as DataCollectorOffline, so every filtered getter returns defaults until the
            /// first UpdatePowerControlStatus.
            /// </summary>
            private CtrlChPowerStatus powerStatus = CtrlChPowerStatus.DataCollectorOffline;

            /// <summary>
            /// Set by UpdateSerial; a changed value raises DataChanged.
            /// </summary>
            private string serial;

            private string _satelliteSerial;

            private ChannelInfo channelInfo = new ChannelInfo();

            internal RemoteProbeData()
            {
            }

            internal LinkStatus GetLinkStatus()
            {
                lock (this.m_Lock)
                {
                    // Not online means DataCollectorOffline, DisabledOnInstall or
                    // Online_PowerDisabled. A new default is returned and the stored reading is
                    // kept, ready for when the channel is online again.
                    if (!IsOnline(powerStatus))
                    { return new LinkStatus(); }

                    return _linkStatus;
                }
            }

            internal PowerStatus GetPowerStatus()
            {
                lock (this.m_Lock)
                {
                    if (!IsOnline(powerStatus))
                    { return new PowerStatus(); }

                    return _powerStatus;
                }
            }

            /// <summary>
            /// Skips the online check and returns the stored record as is.
            /// </summary>
            internal PowerStatus GetPowerStatus_Unfiltered()
            {
                lock (this.m_Lock)
                {
                    return _powerStatus;
                }
            }

            /// <summary>
            /// Unlike the online-gated getters, this keeps status, manufacturer and serial in the
            /// Online_PowerDisabled state, and blanks TX and RX power only when the data collector
            /// is offline or the channel is disabled on install. The stored record is cloned before
            /// its two writable power fields are set to NaN, so the real readings stay in the
            /// store.
            /// </summary>
            internal SfpStatus GetReceiverSfpStatus()
            {
                lock (this.m_Lock)
                {
                    if (!IsPowerEnabled(this.powerStatus))
                    {
                        SfpStatus filtered = this._receiverSfpStatus.Clone();
                        filtered.dTxPower = double.NaN;
                        filtered.dRxPower = double.NaN;
                        return filtered;
                    }
                    return _receiverSfpStatus;
                }
            }

            internal SfpStatus GetReceiverSfpStatus_Unfiltered()
            {
                lock (this.m_Lock)
                {
                    return _receiverSfpStatus;
                }
            }

            /// <summary>
            /// Same filtering as the receiver getter, applied to the satellite record.
            /// </summary>
            internal SfpStatus GetSatelliteSfpStatus()
            {
                lock (this.m_Lock)
                {
                    if (!IsPowerEnabled(this.powerStatus))
                    {
                        SfpStatus filtered = this._satelliteSfpStatus.Clone();
                        filtered.dTxPower = double.NaN;
                        filtered.dRxPower = double.NaN;
                        return filtered;
                    }
                    return _satelliteSfpStatus;
                }
            }

            internal SfpStatus GetSatelliteSfpStatus_Unfiltered()
            {
                lock (this.m_Lock)
                {
                    return _satelliteSfpStatus;
                }
            }

            internal TemperatureStatus GetTemperatureStatus()
            {
                lock (this.m_Lock)
                {
                    if (!IsOnline(powerStatus))
                    { return new TemperatureStatus(); }

                    return _temperatureStatus;
                }
            }

            /// <summary>
            /// Returns an empty string, not null, when offline; GetString turns both into the
            /// placeholder.
            /// </summary>
            internal string GetSatelliteSerial()
            {
                lock (this.m_Lock)
                {
                    if (!IsOnline(this.powerStatus))
                    {
                        return string.Empty;
                    }
                    return _satelliteSerial;
                }
            }

            internal ChannelInfo GetChannelInfo()
            {
                lock (m_Lock)
                {
                    if (!IsOnline(this.powerStatus))
                    { return new ChannelInfo(); }

                    return channelInfo;
                }
            }

            private object _dataChangedLock = new object();

            internal delegate void DataChangedDelegate();
            internal event DataChangedDelegate DataChanged;

            /// <summary>
            /// Number of live EventSuppressor objects; DataChanged is held while it is above zero.
            /// Interlocked keeps concurrent increments and decrements from losing counts.
            /// </summary>
            int lockCount = 0;

            /// <summary>
            /// Called only by the EventSuppressor constructor; each call must be matched by one
            /// Unlock.
            /// </summary>
            void Lock()
            {
                Interlocked.Increment(ref lockCount);
            }

            /// <summary>
            /// Each release tries to fire, but FireDataChanged fires only once the count is back to
            /// zero, so with nested suppressors only the outermost release notifies. It fires even
            /// if no update happened inside the block.
            /// </summary>
            void Unlock()
            {
                Interlocked.Decrement(ref lockCount);

                FireDataChanged();
            }

            /// <summary>
            /// Called from each update while m_Lock is held, so listeners run inside the lock. C#
            /// locks are re-entrant, which lets a listener on the same thread call the getters.
            /// </summary>
            void FireDataChanged()
            {
                if (lockCount == 0 && DataChanged != null) 
                { 
                    DataChanged(); 
                }
            }

            /// <summary>
            /// Each read creates a new suppressor and raises the count, so it must be read once per
            /// using block and disposed exactly once.
            /// </summary>
            internal IDisposable SuppressEvents { 
                get { 
                    return new EventSuppressor(this); 
                } 
            }

            /// <summary>
            /// Ties the suppression count to a using scope: the constructor counts up, and Dispose
            /// counts down and may fire.
            /// </summary>
            private class EventSuppressor : IDisposable
            {
                private RemoteProbeData owner;

                internal EventSuppressor(
                    RemoteProbeData owner
                    )
                {
                    this.owner = owner;
                    this.owner.Lock();
                }

                public void Dispose()
                {
                    this.owner.Unlock();
                }
            }

            /// <summary>
            /// Replaces the whole record and notifies unless suppressed; unlike the serial setters,
            /// it fires even when the new value equals the old one.
            /// </summary>
            internal void UpdateLinkStatus(
                LinkStatus status
                )
            {
                lock (m_Lock)
                {
                    _linkStatus = status;
                    FireDataChanged();
                }
            }

            internal void UpdatePowerStatus(
                PowerStatus powerStatus)
            {
                lock (m_Lock)
                {
                    _powerStatus = powerStatus;
                    FireDataChanged();
                }
            }

            internal void UpdateReceiverSfpStatus(
                SfpStatus sfpStatus
                )
            {
                lock (m_Lock)
                {
                    _receiverSfpStatus = sfpStatus;
                    FireDataChanged();
                }
            }

            internal void UpdateSatelliteSfpStatus(
                SfpStatus sfpStatus
                )
            {
                lock (m_Lock)
                {
                    _satelliteSfpStatus = sfpStatus;
                    FireDataChanged();
                }
            }

            /// <summary>
            /// Strings compare by value, so repeating the same serial raises no event.
            /// </summary>
            internal void UpdateSatelliteSerial(string serial)
            {
                lock (m_Lock)
                {
                    if (_satelliteSerial != serial)
                    {
                        _satelliteSerial = serial;
                        FireDataChanged();
                    }
                }
            }

            internal void UpdateTemperatureStatus(
                TemperatureStatus temperatureStatus
                )
            {
                lock (m_Lock)
                {
                    _temperatureStatus = temperatureStatus;
                    FireDataChanged();
                }
            }

            /// <summary>
            /// A change here flips what every filtered getter returns; it notifies on every call,
            /// even with an unchanged value, unless suppressed.
            /// </summary>
            internal void UpdatePowerControlStatus(
                CtrlChPowerStatus status
                )
            {
                lock (m_Lock)
                {
                    powerStatus = status;
                    FireDataChanged();
                }
            }

            internal void UpdateSerial(
                string serial)
            {
                lock (m_Lock)
                {
                    if (this.serial != serial)
                    {
                        this.serial = serial;
                        FireDataChanged();
                    }
                }
            }

            internal void UpdateChannelInfo(
                ChannelInfo channelInfo)
            {
                lock (m_Lock)
                {
                    this.channelInfo = channelInfo;
                    FireDataChanged();
                }
            }

            /// <summary>
            /// Online means any status except DataCollectorOffline, DisabledOnInstall and
            /// Online_PowerDisabled.
            /// </summary>
            private bool IsOnline(CtrlChPowerStatus status)
            {
                switch (status)
                {
                    case CtrlChPowerStatus.DataCollectorOffline:
                    case CtrlChPowerStatus.DisabledOnInstall:
                        return false;
                }
                return status != CtrlChPowerStatus.Online_PowerDisabled;
            }

            /// <summary>
            /// Looser than IsOnline: Online_PowerDisabled still counts as power enabled, so SFP
            /// power readings stay visible in that state while link and temperature do not.
            /// </summary>
            private bool IsPowerEnabled(CtrlChPowerStatus status)
            {
                return status != CtrlChPowerStatus.DataCollectorOffline
                    && status != CtrlChPowerStatus.DisabledOnInstall;
            }
        }

        /// <summary>
        /// Readonly link snapshot. The default means no link: Offline with NaN quality and length,
        /// which the UI renders as Offline and placeholders.
        /// </summary>
        internal class LinkStatus
        {
            internal readonly double cableLength;
            internal readonly double quality;
            internal readonly CtrlLinkStatus status;

            public LinkStatus()
            {
                this.status = CtrlLinkStatus.Offline;
                this.cableLength = double.NaN;
                this.quality = double.NaN;
            }

            public LinkStatus(
                CtrlLinkStatus status,
                double quality,
                double cableLength
                )
            {
                this.status = status;
                this.quality = quality;
                this.cableLength = cableLength;
            }
        }

        /// <summary>
        /// The default holds NaN, which UpdateUI_Temperature shows as the placeholder.
        /// </summary>
        internal class TemperatureStatus
        {
            internal readonly double amplifier;

            public TemperatureStatus()
            {
                this.amplifier = double.NaN;
            }

            public TemperatureStatus(
                double amplifier
                )
            {
                this.amplifier = amplifier;
            }
        }

        /// <summary>
        /// The default is all Unknown, with zero capacity and remaining time.
        /// </summary>
        internal class PowerStatus
        {
            internal readonly CtrlBatExternalPowerStatus externalPowerStatus;
            internal readonly CtrlBatPowerSource powerSource;
            internal readonly CtrlPowerStatus powerStatus;
            internal readonly int remainingCapacityPercentage;
            internal readonly int remainTimeSeconds;

            public PowerStatus()
            {
                this.powerSource = CtrlBatPowerSource.Unknown;
                this.powerStatus = CtrlPowerStatus.Unknown;
                this.externalPowerStatus = CtrlBatExternalPowerStatus.Unknown;
                this.remainingCapacityPercentage = 0;
                this.remainTimeSeconds = 0;
            }

            public PowerStatus(
                CtrlPowerStatus powerStatus,
                CtrlBatExternalPowerStatus externalPowerStatus,
                CtrlBatPowerSource powerSource,
                int remainingCapacityPercentage,
                int remainTimeSeconds)
            {
                this.powerStatus = powerStatus;
                this.externalPowerStatus = externalPowerStatus;
                this.powerSource = powerSource;
                this.remainingCapacityPercentage = remainingCapacityPercentage;
                this.remainTimeSeconds = remainTimeSeconds;
            }
        }

        /// <summary>
        /// SFP module snapshot. Everything is readonly except dTxPower and dRxPower, which the
        /// store's filtered getters overwrite with NaN on a clone. The default constructor sets
        /// only status to NotAvailable, leaving numbers at 0.0 and strings null. The UpdateUI
        /// methods never display those, because NotAvailable switches the detail cells to
        /// placeholders.
        /// </summary>
        internal class SfpStatus
        {
            internal double dTxPower, dRxPower;
            internal readonly double dSfpTemperature;
            internal readonly double dSupplyVoltage;
            internal readonly double dWavelength;
            internal readonly CtrlSfpStatus status;
            internal readonly string strManufacturer;
            internal readonly string strSerial;
            internal readonly string strType;

            public SfpStatus()
            {
                status = CtrlSfpStatus.NotAvailable;
            }

            /// <summary>
            /// Copies every field into a new record, so a filtered getter can change the copy's
            /// power fields without touching the stored one.
            /// </summary>
            public SfpStatus Clone()
            {
                return
                    new SfpStatus(
                        this.status,
                        this.strManufacturer,
                        this.strType,
                        this.strSerial,
                        this.dSfpTemperature,
                        this.dTxPower,
                        this.dRxPower,
                        this.dSupplyVoltage,
                        this.dWavelength);
            }

            public SfpStatus(
                CtrlSfpStatus status,
                string strManufacturer,
                string strType,
                string strSerial,
                double dSfpTemperature, // C
                double dTxPower, // W
                double dRxPower, // W
                double dSupplyVoltage,  // V
                double dWavelength
                )
            {
                this.status = status;
                this.strManufacturer = strManufacturer;
                this.strType = strType;
                this.strSerial = strSerial;
                this.dSfpTemperature = dSfpTemperature;
                this.dTxPower = dTxPower;
                this.dRxPower = dRxPower;
                this.dSupplyVoltage = dSupplyVoltage;
                this.dWavelength = dWavelength;
            }
        }

        /// <summary>
        /// Channel-level snapshot. Its fields are writable, but the store replaces the object
        /// whole. The default reads Offline, NaN, Unknown and CTUnknown, with null serials.
        /// </summary>
        internal class ChannelInfo
        {
            internal CtrlLinkStatus linkStatus;
            internal double linkQuality;
            internal CtrlPowerStatus powerStatus;
            internal double temperature;
            internal string serial;
            internal string companionSerial;
            internal CtrlCTPowerStatus CTPowerStatus;

            public ChannelInfo()
            {
                this.linkStatus = CtrlLinkStatus.Offline;
                this.linkQuality = double.NaN;
                this.powerStatus = CtrlPowerStatus.Unknown;
                this.temperature = double.NaN;
                this.CTPowerStatus = CtrlCTPowerStatus.CTUnknown;
            }

            /// <summary>
            /// Copies every field into a new ChannelInfo; the serial strings are shared between the
            /// two objects.
            /// </summary>
            public ChannelInfo Clone()
            {
                return
                    new ChannelInfo(
                        this.linkStatus,
                        this.linkQuality,
                        this.powerStatus,
                        this.temperature,
                        this.serial,
                        this.companionSerial,
                        this.CTPowerStatus);
            }

            public ChannelInfo(
                CtrlLinkStatus linkStatus,
                double linkQuality,
                CtrlPowerStatus powerStatus,
                double temperature,
                string serial,
                string companionSerial,
                CtrlCTPowerStatus CTPowerStatus)
            {
                this.linkStatus = linkStatus;
                this.linkQuality = linkQuality;
                this.powerStatus = powerStatus;
                this.temperature = temperature;
                this.serial = serial;
                this.companionSerial = companionSerial;
                this.CTPowerStatus = CTPowerStatus;
            }
        }

        #endregion
    }
}
