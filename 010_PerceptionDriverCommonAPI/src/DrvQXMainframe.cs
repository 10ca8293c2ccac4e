/*
 * Connects to a networked measurement mainframe and keeps its timing and network settings in step
 * with the host's settings model. ConnectInternal retries the link through the scanned-mainframe
 * object, builds one recorder per device connector, and then starts a stopwatch-driven monitor.
 * PollInternal uses that monitor to re-read sync status and PTP settings about every five seconds
 * and to fan slow updates out to the recorders. Writes to network settings set a flag that stops
 * this monitoring and makes DisconnectInternal wait for the unit to come back with new parameters.
 * m_PollLock guards the monitor state, the recorder list copies and connect/disconnect
 * registration. Firmware loading runs under a process-wide lock and waits on a callback event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Perception.Win32;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PerceptionDriver;
using Perception.Driver;
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Driver.CommonAPI.Enums;

namespace Perception.Driver.CommonAPI
{
    public abstract class DrvQXMainframe : DrvMainframe, IDrvCtrlIdentification, IImageLoader
    {

        /// <summary>
        /// Static, so every instance in the process shares it: two mainframes cannot run
        /// LoadModuleUpdater at the same time.
        /// </summary>
        private static object _upgraderlock = new object();
        /// <summary>
        /// Spacing in milliseconds between connection attempts in ConnectToMainframe. An attempt
        /// starts once elapsed time reaches CONNECT_INTERVAL times the attempt count.
        /// </summary>
        private const int CONNECT_INTERVAL = 3000;
        /// <summary>
        /// Holds the XML passed to ConnectInternal, saved only after the link is up.
        /// DisconnectInternal parses it again and refuses to clean up if that parse fails.
        /// </summary>
        private string m_strConnectionParameters = string.Empty;
        /// <summary>
        /// Tracks whether the LED identification is running, so that StartIdentification and
        /// StopIdentification only call the scanned mainframe on a real state change.
        /// </summary>
        private bool m_bIdentificationStarted = false;
        /// <summary>
        /// Set as soon as a name, DHCP, IP address, subnet mask or gateway write succeeds, and never cleared in
        /// this class. While it is set, PTP polling, sync-status reads and PTP updates are skipped.
        /// Disconnect then waits for the unit to reappear instead of disconnecting normally.
        /// </summary>
        private bool m_bNetworkSettingsAreChanged = false;

        /// <summary>
        /// Read-only view of the network-change flag. Nothing in this class clears the flag, so
        /// once it is true it stays true for the life of the instance.
        /// </summary>
        public bool NetworkSettingsAreChanged
        {
            get
            {
                return m_bNetworkSettingsAreChanged;
            }
        }
        /// <summary>
        /// True while periodic PTP and sync polling is active. It is read and written only under
        /// m_PollLock.
        /// </summary>
        private bool m_bPTPAndTimeSyncMonitoringEnabled = false;
        /// <summary>
        /// Measures the time since the last poll. StartPTPAndTimeSyncMonitoring creates a new one
        /// each time monitoring starts, and TimeToCheckPTPAndTimeSyncStatus restarts it each time
        /// it grants a poll.
        /// </summary>
        private Stopwatch m_PTPAndTimeSyncStatusTimer;
        /// <summary>
        /// Minimum milliseconds between two polls. With 5000, a PollInternal call at 4999 ms does
        /// nothing and one at 5000 ms polls and resets the clock.
        /// </summary>
        private const int PTP_AND_TIME_SYNC_UPDATE_INTERVAL = 5000;
        /// <summary>
        /// PreLoad resets this to true. Code outside this class reads and writes it through
        /// ShowSampleRateChangedMessage.
        /// </summary>
        private bool m_bShowSampleRateChangedMessage = true;
        /// <summary>
        /// While true, CheckAndReportPTPConflict returns at once. WriteMasterTmbSettings (on a
        /// sync-source write) and ResolveAndReportPTPConflict clear it, so the next check reports
        /// again.
        /// </summary>
        private bool m_bPTPConflictReported = false;
        /// <summary>
        /// Guards the monitoring flag and stopwatch, the QXDevice snapshot in GetSyncStatus, the
        /// recorder-list copy in PollInternal, and Register/UnregisterConnected.
        /// </summary>
        private object m_PollLock = new object();

        /// <summary>
        /// Auto-reset event set by finishedUpdateSystemCallback. LoadModuleUpdater waits on it for
        /// the end of a firmware update.
        /// </summary>
        private AutoResetEvent m_UpdateEvent = new AutoResetEvent(false);

        /// <summary>
        /// The scanned-mainframe object used for connect, disconnect, identification and capability
        /// queries. After a network change or firmware update, the reappeared instance returned by
        /// the configuration monitor replaces it.
        /// </summary>
        private DrvQXScannedMF m_DrvCommonScannedMF;

        /// <summary>
        /// Together with m_LastSyncStatus, lets UpdateTimeSyncStatus skip firing when the sync
        /// status has not changed since the last event. Before the first event is fired, any status
        /// is sent.
        /// </summary>
        private bool m_SyncStatusEventFired;
        private ulong m_LastSyncStatus;
        /// <summary>
        /// Largest absolute PTP master offset, in nanoseconds, that GetSyncStatus still counts as
        /// synced. An offset of -900 is synced; 900.5 is not.
        /// </summary>
        private const double PTP_OFFSET_LIMIT_NS = 900d;
        /// <summary>
        /// Raw sync-status codes. GetPlazaSyncSourceStatusFromQuantumX and
        /// GetRecordingWriterSyncSourceStatusFromQuantumX map 0 and 1 to unsynced and OK.
        /// </summary>
        private const int SYNCED = 1;
        private const int NOTSYNCED = 0;

        /// <summary>
        /// Keeps its own typed reference to the scanned mainframe next to the base copy, so that
        /// device-specific members such as MACaddress and PTPCapability can be reached.
        /// </summary>
        public DrvQXMainframe(ConfigurationMonitorBase monBase, DrvQXScannedMF mf)
            : base(monBase, mf)
        {
            m_DrvCommonScannedMF = mf;
        }

        /// <summary>
        /// Returns the connection parameters held by the base. An empty or null value only triggers
        /// an error assertion and is still handed back.
        /// </summary>
        public override void GetCommunicationAddress(out string bstrAddress)
        {
            percLib32.PERC_ASSERT((m_ConnectParameters != null && m_ConnectParameters.Length > 0), "Unable to return a valid communication address!", percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            bstrAddress = m_ConnectParameters;
        }

        /// <summary>
        /// Fills the fields that come from the base class, then overwrites IPv6, delay method,
        /// grandmaster MAC and role with values read from the device's PTP time source. Status
        /// outputs are left as the base set them.
        /// </summary>
        protected override void ReadPTPSettings(ref bool SlaveOnly, ref int SlaveOnlyStatus,
            ref int Domain, ref int DomainStatus, ref int Accuracy, ref int AccuracyStatus,
            ref int SyncInterval, ref int SyncIntervalStatus, ref bool IPV6, ref int IPV6Status,
            ref PlazaPtpRole ptpRole, ref int ptpRoleStatus, ref string MacAddress, ref int MacAddressStatus,
            ref PlazaPtpMethod ptpMethod, ref int ptpMethodStatus, ref bool AccurateClockRequired, ref int AccurateClockRequiredStatus,
            ref int MasterClockClass, ref int MasterClockClassStatus,
            ref PlazaPtpAccurateClockStatus AccurateClockStatus, ref int AccurateClockStatusStatus)
        {
            base.ReadPTPSettings(
                ref SlaveOnly, ref SlaveOnlyStatus,
                ref Domain, ref DomainStatus,
                ref Accuracy, ref AccuracyStatus,
                ref SyncInterval, ref SyncIntervalStatus,
                ref IPV6, ref IPV6Status,
                ref ptpRole, ref ptpRoleStatus,
                ref MacAddress, ref MacAddressStatus,
                ref ptpMethod, ref ptpMethodStatus,
                ref AccurateClockRequired, ref AccurateClockRequiredStatus,
                ref MasterClockClass, ref MasterClockClassStatus,
                ref AccurateClockStatus, ref AccurateClockStatusStatus);

            MasterClockClass = -1;   // There is no relevant use for this. Setting to a Negative value since 0 is a valid value based on interface document.
            try
            {
                // When the device is on a non-PTP time source, the method returns here, and
                // everything except MasterClockClass keeps the base values.
                IPtpTimeSource qxPtpTimeSource = Device.TimeSource as IPtpTimeSource;
                if (qxPtpTimeSource == null)
                {
                    // Nothing to return, but also no reason to throw exception
                    return;
                }

                percLib32.PERC_ASSERT_ERROR(qxPtpTimeSource != null, "");
                // Only UDP over IPv6 counts as IPv6; any other transport mode reports false.
                IPV6 = (qxPtpTimeSource.TransportMode == ETransportMode.UdpIpV6);
                ptpMethod = ConvertQxPTPDelayMechanismToPlazaPtpMethod(qxPtpTimeSource.DelayMechanism);

                IPtpTimeSourceQuality qxPtpTimeSourceQuality;
                double offset;
                // The offset returned alongside the quality is not used here; GetSyncStatus parses
                // the offset text separately.
                Device.getPtpTimeSourceQuality(out offset, out qxPtpTimeSourceQuality);
                percLib32.PERC_ASSERT_ERROR(qxPtpTimeSourceQuality != null, "");
                if (qxPtpTimeSourceQuality != null)
                {
                    // The grandmaster ID is passed through ConvertGrandMasterIdToMacAddress, which
                    // only reformats IDs that split into three dot-separated parts.
                    MacAddress = ConvertGrandMasterIdToMacAddress(qxPtpTimeSourceQuality.GrandmasterID);
                    // Slave sync mode maps to the slave role and multi-device sync maps to master.
                    // Every other mode is reported as internal.
                    if (qxPtpTimeSourceQuality.PtpSyncMode == EPtpSyncModeType.Slave)
                    {
                        ptpRole = PlazaPtpRole.PlazaPtpRoleSlave;
                    }
                    else if (qxPtpTimeSourceQuality.PtpSyncMode == EPtpSyncModeType.MultiDeviceSync)
                    {
                        ptpRole = PlazaPtpRole.PlazaPtpRoleMaster;
                    }
                    else
                    {
                        ptpRole = PlazaPtpRole.PlazaPtpRoleInternal;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any device exception is logged through the assertion helper and swallowed. The
                // ref outputs keep whatever was assigned before the failure.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Maps device delay mechanisms onto host PTP methods. P2P gives peer delay, E2E gives
        /// multicast and IEEE_AS gives asymmetric.
        /// </summary>
        private PlazaPtpMethod ConvertQxPTPDelayMechanismToPlazaPtpMethod(EDelayMechanism delayMechanism)
        {
            switch (delayMechanism)
            {
                case EDelayMechanism.P2P:
                    return PlazaPtpMethod.PlazaPtpMethodPeerDelayMechanism;
                case EDelayMechanism.E2E:
                    return PlazaPtpMethod.PlazaPtpMethodMultiCastMode;
                case EDelayMechanism.IEEE_AS:
                    return PlazaPtpMethod.PlazaPtpMethodAsymmetricMode;
            }
            // Any mechanism not in the switch falls through to the error method rather than
            // throwing.
            return PlazaPtpMethod.PlazaPtpMethodError;
        }

        /// <summary>
        /// Turns a three-part dotted grandmaster ID into a dash-separated upper-case MAC by
        /// dropping the middle part. For example, "a1b2c3.1234.d4e5f6" becomes "a1b2c3d4e5f6" and
        /// then "A1-B2-C3-D4-E5-F6". Null, empty and other shapes are returned unchanged.
        /// </summary>
        private string ConvertGrandMasterIdToMacAddress(string grandmasterID)
        {
            if (string.IsNullOrEmpty(grandmasterID))
            {
                return grandmasterID;
            }

            string convertedMacAddress = string.Empty;
            string [] splittedByDots = grandmasterID.Split('.');
            // YES! 3 is a valid number of splits for the string, because there is no reason to split the OUI.
            if (splittedByDots.Length == 3)
            {
                // Joins the first and last parts. A twelve-character result is expected but only
                // asserted; a different length still goes through the dash insertion.
                convertedMacAddress = splittedByDots[0] + splittedByDots[2];
                percLib32.PERC_ASSERT_ERROR(convertedMacAddress.Length == 12, "");
                // Dashes are inserted from the right (10, 8, 6, 4, 2) so that each insert leaves
                // the earlier positions still pointing at the original character boundaries.
                convertedMacAddress = convertedMacAddress.Insert(10, "-");
                convertedMacAddress = convertedMacAddress.Insert(8, "-");
                convertedMacAddress = convertedMacAddress.Insert(6, "-");
                convertedMacAddress = convertedMacAddress.Insert(4, "-");
                convertedMacAddress = convertedMacAddress.Insert(2, "-");
                convertedMacAddress = convertedMacAddress.ToUpper();
            }
            else
            {
                // We should not attempt to convert always.
                return grandmasterID;
            }
            return convertedMacAddress;
        }

        /// <summary>
        /// Battery auto-power and auto-charge are always reported off, with no conflicts; the
        /// device is not queried.
        /// </summary>
        protected override void ReadBatteryPowerSettings(ref bool AutoPowerEnabled,
            ref int AutoPowerEnabledConflict, ref bool AutoChargeEnabled,
            ref int AutoChargeEnabledConflict)
        {
            AutoPowerEnabled = false;
            AutoPowerEnabledConflict = 0;
            AutoChargeEnabled = false;
            AutoChargeEnabledConflict = 0;
        }

        /// <summary>
        /// The name comes from the device. Year and day of year are taken from the host's current
        /// UTC clock, not from the device.
        /// </summary>
        protected override void ReadCommonSettings(ref string Name, ref int NameConflict, ref int Year, ref int YearConflict,
                ref int Day, ref int DayConflict, ref double Time, ref int TimeConflict, ref string Password,
                ref int PasswordConflict)
        {
            Name = Device.Name;
            NameConflict = 0;
            DateTime dt = new DateTime();
            dt = DateTime.UtcNow;
            Year = dt.Year;
            YearConflict = 0;
            Day = dt.DayOfYear;
            DayConflict = 0;
            // Time is always reported as 0.0.
            Time = 0.0; // Used only for PDA. Not used by QX
            TimeConflict = 0;
            // The password is a fixed literal returned with no conflict; it is not read from the
            // device.
            Password = "Genesis";
            PasswordConflict = 0;
            return;
        }

        /// <summary>
        /// The base class stores the incoming values. This override sends nothing to the device for
        /// name, date or time.
        /// </summary>
        protected override void WriteCommonSettings(PlazaMfCommonSettingItem Mask, ref string Name, ref int NameConflict, ref int Year, ref int YearConflict, ref int Day, ref int DayConflict, ref double Time, ref int TimeConflict, ref string Password, ref int PasswordConflict)
        {
            base.WriteCommonSettings(Mask, ref Name, ref NameConflict, ref Year, ref YearConflict, ref Day, ref DayConflict, ref Time, ref TimeConflict, ref Password, ref PasswordConflict);

            MaskBitSet((int)Mask, (int)PlazaMfCommonSettingItem.PlazaMfCommonSettingName);

            if (!MaskBitSet((int)Mask, (int)PlazaMfCommonSettingItem.PlazaMfCommonSettingDate) &&
                !MaskBitSet((int)Mask, (int)PlazaMfCommonSettingItem.PlazaMfCommonSettingTime) &&
                !MaskBitSet((int)Mask, (int)PlazaMfCommonSettingItem.PlazaMfCommonSettingComputerTimeReference))
            {
                MaskBitSet((int)Mask, (int)PlazaMfCommonSettingItem.PlazaMfCommonSettingComputerTime);
            }
        }

        /// <summary>
        /// Returns fixed external-clock values with no conflicts: unit name "Clocks", unit scale 1,
        /// clock scale 1, offset 0 and a zero debounce filter. ClockSelect is ignored.
        /// </summary>
        protected override void ReadExtClockSettings(PlazaExtClockSelect ClockSelect,
            ref string UnitsName, ref int UnitsNameConflict, ref double UnitsScaling,
            ref int UnitsScalingConflict, ref double ClockScaling, ref int ClockScalingConflict,
            ref double ClockOffset, ref int ClockOffsetConflict,
            ref PlazaExtClockDeBounceFilterTime ClockDeBounceFilterTime,
            ref int ClockDeBounceFilterTimeConflict)
        {
            UnitsName = "Clocks";
            UnitsNameConflict = 0;
            UnitsScaling = 1.0;
            UnitsScalingConflict = 0;
            ClockScaling = 1.0;
            ClockScalingConflict = 0;
            ClockOffset = 0.0;
            ClockOffsetConflict = 0;
            ClockDeBounceFilterTime = PlazaExtClockDeBounceFilterTime.PlazaExtClockDeBounceFilter0s;
            ClockDeBounceFilterTimeConflict = 0;
        }

        /// <summary>
        /// Reads identity fields straight from the device. Each conflict value is reported as zero.
        /// </summary>
        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            PhysicalName = Device.Name;
            PhysicalNameConflict = 0;
            // Drops the first six characters of the device serial number. A serial shorter than
            // six characters makes Substring throw ArgumentOutOfRangeException.
            SerialNumber = Device.SerialNumber.Substring(6);
            SerialNumberConflict = 0;
            Type = Device.ModuleType;
            TypeConflict = 0;
            SoftwareVersion = Device.FirmwareVersion;
            SoftwareVersionConflict = 0;
        }

        /// <summary>
        /// After the base class records the values, a change of sync source is also applied to the
        /// device. No other bit in the mask reaches the device here.
        /// </summary>
        protected override void WriteMasterTmbSettings(PlazaMasterTmbSettingsItem Mask, ref PlazaMasterTmbMode Mode, ref int ModeConflict, ref PlazaMasterTmbSyncSource SyncSource, ref int SyncSourceConflict, ref PlazaMasterTmbSyncStatus SyncStatus, ref int SyncStatusConflict, ref PlazaMasterSlaveMode MasterSlaveMode, ref int MasterSlaveModeConflict)
        {
            base.WriteMasterTmbSettings(Mask, ref Mode, ref ModeConflict, ref SyncSource, ref SyncSourceConflict, ref SyncStatus, ref SyncStatusConflict, ref MasterSlaveMode, ref MasterSlaveModeConflict);
            
            if ((Mask & PlazaMasterTmbSettingsItem.PlazaMasterTmbSettingSyncSource) == PlazaMasterTmbSettingsItem.PlazaMasterTmbSettingSyncSource)
            {
                // Clears the reported flag before switching sources, so that a conflict under the
                // new source is reported again by the next CheckAndReportPTPConflict.
                m_bPTPConflictReported = false;
                try
                {
                    SetupQXSyncSource(ref SyncSource);
                }
                catch (Exception e)
                {
                    // A failing device switch is logged and swallowed. The caller still sees the
                    // requested SyncSource in its ref argument.
                    Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                }
            }
        }

        /// <summary>
        /// Pushes the chosen sync source to the device. PTP gets a new source with IPv4 transport
        /// and E2E delay; Auto gets an auto source. Any other source value changes nothing on the
        /// device but can still start monitoring.
        /// </summary>
        private void SetupQXSyncSource(ref PlazaMasterTmbSyncSource SyncSource)
        {
            if (SyncSource == PlazaMasterTmbSyncSource.PlazaMasterTmbPTP)
            {
                IPtpTimeSource ptpTimeSource = new WPtpTimeSource();
                ptpTimeSource.TransportMode = ETransportMode.UdpIpV4;
                ptpTimeSource.DelayMechanism = EDelayMechanism.E2E;
                // The source is assigned and then committed with assignTimeSource. It is then read
                // back, so that the checks below test what the device actually holds.
                Device.TimeSource = ptpTimeSource;
                Device.assignTimeSource();
                ptpTimeSource = Device.TimeSource as WPtpTimeSource;
                // Runs before the null check on the read-back source. UpdatePTPSettings reads
                // through Device itself and logs and swallows its own exceptions.
                UpdatePTPSettings();
                percLib32.PERC_ASSERT_ERROR(ptpTimeSource != null, "Unable to collect a timesource from QX system with ID: " + UUID.ToString());
                if (ptpTimeSource == null)
                {
                    return;
                }
                // These only assert; a device that ignored the IPv4/E2E request keeps its
                // settings, and execution continues.
                percLib32.PERC_ASSERT(this.IsPtpTransportValid(ptpTimeSource.TransportMode), string.Format("IPv4 was not set for PTP!, UUID: {0}", UUID), percLib32.PercSeverity.PERC_SEVERITY_ERROR);
                percLib32.PERC_ASSERT(this.IsPtpDelayValid(ptpTimeSource.DelayMechanism), string.Format("E2E delay mechanism was not set for PTP!, UUID: {0}", UUID), percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }
            else if (SyncSource == PlazaMasterTmbSyncSource.PlazaMasterTmbAuto)
            {
                IAutoTimeSource autoTimeSource = new WAutoTimeSource();
                Device.TimeSource = autoTimeSource;
                Device.assignTimeSource();
                autoTimeSource = Device.TimeSource as WAutoTimeSource;
                percLib32.PERC_ASSERT_ERROR(autoTimeSource != null, "Unable to collect a timesource from QX system with ID: " + UUID.ToString());
                if (autoTimeSource == null)
                {
                    return;
                }
            }

            // Monitoring restarts only while no network write has happened, because after such a
            // write the unit may disappear from the network.
            if (!m_bNetworkSettingsAreChanged)
            {
                StartPTPAndTimeSyncMonitoring();
            }
        }

        /// <summary>
        /// Idempotent: a second call while monitoring is on keeps the existing stopwatch. On a
        /// fresh start the stopwatch begins at zero, so the first poll comes at least five seconds
        /// later.
        /// </summary>
        private void StartPTPAndTimeSyncMonitoring()
        {
            lock (m_PollLock)
            {
                if (m_bPTPAndTimeSyncMonitoringEnabled)
                {
                    return;
                }
                m_bPTPAndTimeSyncMonitoringEnabled = true;
                m_PTPAndTimeSyncStatusTimer = Stopwatch.StartNew();
            }
        }
        /// <summary>
        /// Stops the stopwatch but keeps the object. Because the enabled flag is false,
        /// TimeToCheckPTPAndTimeSyncStatus returns false until a new start replaces the stopwatch.
        /// </summary>
        private void StopPTPAndTimeSyncMonitoring()
        {
            lock (m_PollLock)
            {
                m_bPTPAndTimeSyncMonitoringEnabled = false;
                if (m_PTPAndTimeSyncStatusTimer != null)
                {
                    m_PTPAndTimeSyncStatusTimer.Stop();
                }
            }
        }

        /// <summary>
        /// A property with a side effect. When it returns true, it has already restarted the
        /// stopwatch, so each caller that gets true claims one poll slot. Two quick reads return
        /// true at most once per interval.
        /// </summary>
        private bool TimeToCheckPTPAndTimeSyncStatus
        {
            get
            {
                lock (m_PollLock)
                {
                    if (Device == null)
                    {
                        return false;
                    }

                    //Determine whether we do updating
                    if (!m_bPTPAndTimeSyncMonitoringEnabled)
                    {
                        return false;
                    }

                    //Determine whether need to poll
                    if (m_PTPAndTimeSyncStatusTimer == null)
                    {
                        return false;
                    }

                    if (m_PTPAndTimeSyncStatusTimer.ElapsedMilliseconds < PTP_AND_TIME_SYNC_UPDATE_INTERVAL)
                    {
                        return false;
                    }

                    // The restart happens inside the lock, so two pollers cannot both see the
                    // elapsed interval.
                    m_PTPAndTimeSyncStatusTimer.Restart();
                }

                return true;
            }
        }

        /// <summary>
        /// this method works only on IPtpTimeSource.
        /// </summary>
        private void UpdatePTPSettings()
        {
            // With no device, the host model is set to free-run, PTP and unsynced through
            // SetMasterTmbSettings, and no PTP read is tried.
            if (Device == null)
            {
                SetMasterTmbSettings(2, PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun, PlazaMasterTmbSyncSource.PlazaMasterTmbPTP, PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusUnsynced, PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster);
                return;
            }

            // After a network write, the device may be restarting, so PTP reads are skipped
            // altogether.
            if (m_bNetworkSettingsAreChanged)
            {
                return;
            }

            // The locals are seeded with defaults because ReadPTPSettings takes every value by
            // ref. Any field it leaves alone is compared with these seeds.
            PlazaPtpRole ptpRole = PlazaPtpRole.PlazaPtpRoleInternal;
            string MacAddress = string.Empty;
            int MasterClockClass = 0;

            int SlaveOnlyStatus = 0, DomainStatus = 0, AccuracyStatus = 0, SyncIntervalStatus = 0, IPV6Status = 0, MacAddressStatus = 0, ptpRoleStatus = 0, ptpMethodStatus = 0,
                AccurateClockRequiredStatus = 0, AccurateClockStatusStatus = 0, MasterClockClassStatus = 0;
            int SyncInterval = 0, Domain = 0, Accuracy = 0;
            bool IPV6 = false, SlaveOnly = false, AccurateClockRequired = false;
            PlazaPtpMethod ptpMethod = PlazaPtpMethod.PlazaPtpMethodAsymmetricMode;
            PlazaPtpAccurateClockStatus AccurateClockStatus = PlazaPtpAccurateClockStatus.PlazaPtpAccurateClockStatusInternalClockInSlave;

            try
            {
                // This calls this class's override, so the values seen here already include the
                // device-derived role, method, MAC and IPv6 values.
                ReadPTPSettings(ref SlaveOnly, ref SlaveOnlyStatus, ref Domain, ref DomainStatus, ref Accuracy, ref AccuracyStatus,
                    ref SyncInterval, ref SyncIntervalStatus, ref IPV6, ref IPV6Status, ref ptpRole, ref ptpRoleStatus,
                    ref MacAddress, ref MacAddressStatus, ref ptpMethod, ref ptpMethodStatus, ref AccurateClockRequired,
                    ref AccurateClockRequiredStatus, ref MasterClockClass, ref MasterClockClassStatus,
                    ref AccurateClockStatus, ref AccurateClockStatusStatus);

                // Builds a bitmask of changed PTP items. HavePTPSettingsChanged returns the
                // unchanged value only if no tracked setting reports a difference.
                int conflictingMask = HavePTPSettingsChanged(SlaveOnly, SlaveOnlyStatus, Domain, DomainStatus, Accuracy, AccuracyStatus, SyncInterval, SyncIntervalStatus, IPV6,
                    IPV6Status, ptpRole, ptpRoleStatus, MacAddress, MacAddressStatus, ptpMethod, ptpMethodStatus, AccurateClockRequired, AccurateClockRequiredStatus,
                    MasterClockClass, MasterClockClassStatus, AccurateClockStatus, AccurateClockStatusStatus);

                CheckAndReportPTPConflict(); // No need to report uncorrectable conflict if there is no conflict.
                if (conflictingMask != (int)PlazaMfPTPSettingItem.PlazaMfPTPUnchanged)
                {
                    // Task is used to avoid deadlock when Driver.cs is picking up eventsink object which is passed through to us
                    Task.Factory.StartNew(() =>
                    {
                        // The lambda captures the locals read above, so the settings that are
                        // applied are the snapshot from this poll, even if the device changes
                        // before the task runs.
                        this.SetPTPSettingsEx(conflictingMask, SlaveOnly, Domain, Accuracy, SyncInterval, IPV6, ptpRole, MacAddress, ptpMethod, AccurateClockRequired, MasterClockClass, AccurateClockStatus);
                    });
                }
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// ORs each tracked PTP setting's HasChanged result onto the unchanged value, giving a
        /// combined mask of changed items. The m_PTP_* trackers are fields of the base class.
        /// </summary>
        private int HavePTPSettingsChanged(bool SlaveOnly, int SlaveOnlyStatus, int Domain, int DomainStatus, int Accuracy, int AccuracyStatus,
                    int SyncInterval, int SyncIntervalStatus, bool IPV6, int IPV6Status, PlazaPtpRole ptpRole, int ptpRoleStatus,
                    string MacAddress, int MacAddressStatus, PlazaPtpMethod ptpMethod, int ptpMethodStatus, bool AccurateClockRequired, int AccurateClockRequiredStatus,
                    int MasterClockClass, int MasterClockClassStatus, PlazaPtpAccurateClockStatus AccurateClockStatus, int AccurateClockStatusStatus)
        {
            int conflictingMask = (int)PlazaMfPTPSettingItem.PlazaMfPTPUnchanged;
            conflictingMask |= m_PTP_SlaveOnly.HasChanged(SlaveOnly, SlaveOnlyStatus);
            conflictingMask |= m_PTP_Domain.HasChanged(Domain, DomainStatus);
            conflictingMask |= m_PTP_Accuracy.HasChanged(Accuracy, AccuracyStatus);
            conflictingMask |= m_PTP_SyncInterval.HasChanged(SyncInterval, SyncIntervalStatus);
            conflictingMask |= m_PTP_IPV6.HasChanged(IPV6, IPV6Status);
            conflictingMask |= m_PTP_Role.HasChanged(ptpRole, ptpRoleStatus);
            conflictingMask |= m_PTP_MacAddress.HasChanged(MacAddress, MacAddressStatus);
            conflictingMask |= m_PTP_Method.HasChanged(ptpMethod, ptpMethodStatus);
            conflictingMask |= m_PTP_AccurateClockRequired.HasChanged(AccurateClockRequired, AccurateClockRequiredStatus);
            conflictingMask |= m_PTP_MasterClockClass.HasChanged(MasterClockClass, MasterClockClassStatus);
            conflictingMask |= m_PTP_AccurateClockStatus.HasChanged(AccurateClockStatus, AccurateClockStatusStatus);

            return conflictingMask;
        }

        /// <summary>
        /// Mode is always free-run and master/slave mode is always master. Sync source and its
        /// conflict come from the device's current time source; sync status comes from
        /// GetSyncStatus.
        /// </summary>
        protected override void ReadMasterTmbSettings(
            ref PlazaMasterTmbMode Mode, ref int ModeConflict,
            ref PlazaMasterTmbSyncSource SyncSource, ref int SyncSourceConflict,
            ref PlazaMasterTmbSyncStatus SyncStatus, ref int SyncStatusConflict,
            ref PlazaMasterSlaveMode MasterSlaveMode, ref int MasterSlaveModeConflict)
        {
            Mode = PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun;
            ModeConflict = 0;
            try
            {
                ITimeSource currentTimeSource = Device.TimeSource;

                // With no time source, SyncSource and its conflict keep the caller's ref values.
                if (currentTimeSource != null)
                {
                    SyncSource = GetPlazaSyncSourceFromQuantumX(currentTimeSource);
                    SyncSourceConflict = GetSyncSourceConflictFromQuantumX(currentTimeSource);
                }
            }
            catch (Exception e)
            {
                // Device failures are logged and swallowed. Execution continues to the sync-status
                // read below.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            bool syncStatusAvailable = false;
            ulong quantumXSyncStatus = GetSyncStatus(out syncStatusAvailable); // Use the old method to get syncstatus to enforce use of ptp sync method
            if (!syncStatusAvailable)
            {
                SyncStatus = PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusUnsynced;
            }
            else
            {
                //Transformation from driver sync status to plaza sync status
                SyncStatus = GetPlazaSyncSourceStatusFromQuantumX(quantumXSyncStatus);
            }
            SyncStatusConflict = 0;
            MasterSlaveMode = PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster;
            MasterSlaveModeConflict = 0;
        }
		
		
        /// <summary>
        /// Returns 1 (synced) or 0 and reports whether that value is real. The status is
        /// unavailable (0, false) with no device, after a network write, when PTP quality is
        /// missing, or when the offset text cannot be parsed. A non-PTP source is always reported
        /// as available and synced.
        /// </summary>
        private ulong GetSyncStatus(out bool syncStatusAvailable)
        {
            syncStatusAvailable = false;

            ulong quantumXSyncStatus = 0;
            IQXDevice qxDevice = null;
            lock (m_PollLock)
            {
                // Only the device reference is taken under the lock; the device calls below run
                // outside it.
                qxDevice = QXDevice; //Availability of syncstatus depends on sync source 
            }
            if (qxDevice == null)
            {
                return quantumXSyncStatus;
            }
            if (m_bNetworkSettingsAreChanged) // No reason to check PTP status when network settings have been changed.
            {
                return quantumXSyncStatus;
            }

            // Auto and other non-PTP sources have no offset to judge, so they count as synced;
            // this is the value UpdateTimeSyncStatus and recordings will see.
            if (qxDevice.TimeSource as IPtpTimeSource == null)
            {
                syncStatusAvailable = true;
                return 1;
            }
            double masterOffset;
            IPtpTimeSourceQuality ptpQuality;
            qxDevice.getPtpTimeSourceQuality(out masterOffset, out ptpQuality);

            percLib32.PERC_ASSERT_ERROR(ptpQuality != null, "Unable to collect ptpQuality.");
            if (ptpQuality == null)
            {
                return quantumXSyncStatus;
            }

            double dMasterOffset = Double.NaN;
            // The device's offset text is parsed with the invariant culture, independent of the
            // host number format.
            if (!Double.TryParse(ptpQuality.MasterOffset, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMasterOffset))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG("Parsing of ptpQuality.MasterOffset failed: " + ptpQuality.MasterOffset);
                return quantumXSyncStatus;
            }

            var timeSource = qxDevice.TimeSource;
            percLib32.PERC_ASSERT_ERROR((qxDevice.TimeSource as IPtpTimeSource) != null, "Attempting to get PTP syncstatus while not in PTP mode");
            //Available
            syncStatusAvailable = true;
            if (Math.Abs(dMasterOffset) <= PTP_OFFSET_LIMIT_NS)
            {
                quantumXSyncStatus = (ulong)SYNCED;
            }
            return quantumXSyncStatus;
        }

        /// <summary>
        /// Polls the sync status and fires a master-timebase change event carrying the new status,
        /// but only when it differs from the last one fired. Each fired status is also written into
        /// the recording.
        /// </summary>
        private void UpdateTimeSyncStatus()
        {
            bool syncStatusAvailable = false;
            ulong quantumXSyncStatus = GetSyncStatus(out syncStatusAvailable);

            if (syncStatusAvailable)
            {
                // Deduplication: with the previous event reporting 1, another 1 does nothing, and
                // a 0 fires and updates m_LastSyncStatus. An unavailable status never fires and
                // never changes the stored value.
                if (m_SyncStatusEventFired && quantumXSyncStatus == m_LastSyncStatus)
                {
                    return;
                }
                m_LastSyncStatus = quantumXSyncStatus;
                PlazaMasterTmbSyncStatus plazaSyncStatus = GetPlazaSyncSourceStatusFromQuantumX(quantumXSyncStatus);
                // Apart from the new sync status, the other fields are the values already stored
                // in the base class's master-timebase trackers, so the event repeats them
                // unchanged.
                this.FireMasterTmbSettingsChanged(
                    4, // Since 4 is sync status, mask it as such, since the udpate happened by polling in base class
                    m_MasterTmbMode.Value,
                    m_MasterTmbMode.Conflict,
                    m_MasterTmbSyncSource.Value,
                    m_MasterTmbSyncSource.Conflict,
                    plazaSyncStatus,
                    m_MasterTmbSyncStatus.Conflict,
                    m_MasterTmbMasterSlaveMode.Value,
                    m_MasterTmbMasterSlaveMode.Conflict
                    );
                m_SyncStatusEventFired = true;

                this.WriteTimeSyncStatusIntoRecording(plazaSyncStatus);
            }
        }
        /// <summary>
        /// Maps raw status 0 to unsynced and 1 to OK. Anything else is asserted and also reported
        /// as unsynced.
        /// </summary>
        private PlazaMasterTmbSyncStatus GetPlazaSyncSourceStatusFromQuantumX(ulong syncstatus)
        {
            // Not comparing enums to tidy up warnings at compiletime
            if (syncstatus == 0) // eNotsynced
            {
                return PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusUnsynced;
            }
            else if (syncstatus == 1) // eSynced
            {
                return PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusOK;
            }

            percLib32.PERC_ASSERT_FAILURE_MSG("GetPlazaSyncSourceStatusFromQuantumX:: Encountered an unexpected syncstatus");
            return PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusUnsynced;
        }

        /// <summary>
        /// Same raw mapping for the recording writer. An unexpected value is asserted but reported
        /// as OK here, unlike the host-side mapper, which reports unsynced.
        /// </summary>
        private PNRFRecordingWriter.RWSyncStatus GetRecordingWriterSyncSourceStatusFromQuantumX(ulong syncstatus)
        {
            if (syncstatus == 0) // eNotsynced
            {
                return PNRFRecordingWriter.RWSyncStatus.rwEcrpSyncStatusUnsynced;
            }
            else if (syncstatus == 1) // eSynced
            {
                return PNRFRecordingWriter.RWSyncStatus.rwEcrpSyncStatusOK;
            }
            percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("GetRecordingWriterSyncSourceStatusFromQuantumX:: Encountered an unexpected syncstatus {0}", syncstatus));
            return PNRFRecordingWriter.RWSyncStatus.rwEcrpSyncStatusOK;
        }

        /// <summary>
        /// Only a PTP time source can yield a conflict; any other source reports the unchanged
        /// (no-conflict) value.
        /// </summary>
        private int GetSyncSourceConflictFromQuantumX(ITimeSource timeSource)
        {
            int conflictmask = (int)PlazaMfMasterTmbSettingsItem.PlazaMfMasterTmbUnchanged;

            if (timeSource is IPtpTimeSource)
            {
                return GetPtpSettingConflict();
            }

            return conflictmask;
        }

        /// <summary>
        /// Reports a sync-role conflict when the device is on PTP and its sync mode is multi-device
        /// sync; otherwise no conflict. The quality value fetched here is not inspected.
        /// </summary>
        private int GetPtpSettingConflict()
        {
            if (Device.TimeSource is IPtpTimeSource)
            {
                IPtpTimeSourceQuality ptpQuality;
                double offset;
                Device.getPtpTimeSourceQuality(out offset, out ptpQuality);
                if (QXDevice.SyncMode == ESyncModeType.MultiDeviceSync)
                {
                    return (int)PlazaMfMasterTmbSettingsItem.PlazaMasterTmbSyncRole;
                }
            }
            return (int)PlazaMfMasterTmbSettingsItem.PlazaMfMasterTmbUnchanged;
        }

        /// <summary>
        /// Auto is checked before PTP; a source that is neither is reported as background.
        /// </summary>
        private PlazaMasterTmbSyncSource GetPlazaSyncSourceFromQuantumX(ITimeSource timeSource)
        {
            if (timeSource is IAutoTimeSource)
            {
                return PlazaMasterTmbSyncSource.PlazaMasterTmbAuto;
            }
            else if (timeSource is IPtpTimeSource)
            {
                return PlazaMasterTmbSyncSource.PlazaMasterTmbPTP;
            }
            return PlazaMasterTmbSyncSource.PlazaMasterTmbBackground;
        }

        /// <summary>
        /// Maps host sync-source choices onto the two device source types: both PTP entries become
        /// PTP, and background, internal, auto and external become AUTO. A value outside the switch
        /// is asserted and also returns AUTO.
        /// </summary>
        private TimeSourceTypes SetQuantumXTimeSource(ref PlazaMasterTmbSyncSource SyncSource)
        {
            switch (SyncSource)
            {
                case PlazaMasterTmbSyncSource.PlazaMasterTmbPTP:
                case PlazaMasterTmbSyncSource.PlazaMasterTmbPTPMaster:
                    return TimeSourceTypes.PTP;
                case PlazaMasterTmbSyncSource.PlazaMasterTmbBackground:
                case PlazaMasterTmbSyncSource.PlazaMasterTmbInternal:
                case PlazaMasterTmbSyncSource.PlazaMasterTmbAuto:
                case PlazaMasterTmbSyncSource.PlazaMasterTmbExternal:
                    return TimeSourceTypes.AUTO;
            } // Switch

            percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("Item {0} is not handled in timesyncsource conversion switch", SyncSource.ToString()));
            return TimeSourceTypes.AUTO;
        }

        /// <summary>
        /// Every value comes straight from the device, and every conflict is reported as zero.
        /// </summary>
        protected override void ReadNetworkSettings(ref string NetworkName, ref int NetworkNameConflict,
            ref bool UseDHCP, ref int UseDHCPConflict, ref string IpAddress,
            ref int IpAddressConflict, ref string IpMask, ref int IpMaskConflict,
            ref string DefaultGateway, ref int DefaultGatewayConflict,
            ref string MacAddress, ref int MacAddressConflict)
        {
            NetworkName = Device.Name;
            NetworkNameConflict = 0;

            UseDHCP = Device.UsesDHCP;
            UseDHCPConflict = 0;

            IpAddress = Device.IpAddress;
            IpAddressConflict = 0;

            IpMask = Device.SubNetMask;
            IpMaskConflict = 0;

            DefaultGateway = Device.GateWay;
            DefaultGatewayConflict = 0;

            MacAddress = Device.MacAddress;
            MacAddressConflict = 0;
            return;
        }

        /// <summary>
        /// The base stores the values first. Then the environment's changeIpAdress call gets the
        /// DHCP, IP and mask values no matter which mask bits are set. After that, each masked item
        /// is written to the device separately.
        /// </summary>
        protected override void WriteNetworkSettings(PlazaNetworkSettingsItem Mask, ref string NetworkName, ref int NetworkNameConflict, ref bool UseDHCP, ref int UseDHCPConflict, ref string IpAddress, ref int IpAddressConflict, ref string IpMask, ref int IpMaskConflict, ref string DefaultGateway, ref int DefaultGatewayConflict, ref string MacAddress, ref int MacAddressConflict)
        {
			base.WriteNetworkSettings(Mask, ref NetworkName, ref NetworkNameConflict, ref UseDHCP, ref UseDHCPConflict, ref IpAddress, ref IpAddressConflict, ref IpMask, ref IpMaskConflict, ref DefaultGateway, ref DefaultGatewayConflict, ref MacAddress, ref MacAddressConflict);
			
            WCommonApiFactory.Instance.CommonApiEnvironment.changeIpAdress(
            Device,
            UseDHCP,
            IpAddress,
            IpMask
            );

            // Each write follows the same pattern: on success the network-change flag is set, and
            // on an exception the ref value is reset to what the device reports, so the caller
            // sees the real state.
            if ((Mask & PlazaNetworkSettingsItem.PlazaNetSettingName) == PlazaNetworkSettingsItem.PlazaNetSettingName)
            {
                try
                {
                    Device.Name = NetworkName;
                    m_bNetworkSettingsAreChanged = true;
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    NetworkName = Device.Name;
                }
            }

            if ((Mask & PlazaNetworkSettingsItem.PlazaNetSettingDHCPEnable) == PlazaNetworkSettingsItem.PlazaNetSettingDHCPEnable)
            {
                try
                {
                    Device.UsesDHCP = UseDHCP;
                    m_bNetworkSettingsAreChanged = true;

                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    UseDHCP = Device.UsesDHCP;
                }
            }

            if ((Mask & PlazaNetworkSettingsItem.PlazaNetSettingIPAddress) == PlazaNetworkSettingsItem.PlazaNetSettingIPAddress)
            {
                try
                {
                    // Like the name, DHCP, mask and gateway writes, a successful IP write sets
                    // m_bNetworkSettingsAreChanged.
                    Device.IpAddress = IpAddress;
                    m_bNetworkSettingsAreChanged = true;
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    IpAddress = Device.IpAddress;
                }
            }

            if ((Mask & PlazaNetworkSettingsItem.PlazaNetSettingsIpMask) == PlazaNetworkSettingsItem.PlazaNetSettingsIpMask)
            {
                try
                {
                    Device.SubNetMask = IpMask;
                    m_bNetworkSettingsAreChanged = true;
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    IpMask = Device.SubNetMask;
                }
            }

            if ((Mask & PlazaNetworkSettingsItem.PlazaNetSettingDefaultGateway) == PlazaNetworkSettingsItem.PlazaNetSettingDefaultGateway)
            {
                try
                {
                    Device.GateWay = DefaultGateway;
                    m_bNetworkSettingsAreChanged = true;

                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    DefaultGateway = Device.GateWay;
                }
            }

            // Once any write succeeded, periodic PTP and sync polling stops, because the unit is
            // expected to drop off the network.
            if (m_bNetworkSettingsAreChanged)
            {
                StopPTPAndTimeSyncMonitoring();
            }

            //Read MAC address, which is requested from mainframe.
            MacAddress = m_DrvCommonScannedMF.MACaddress;
        }

        /// <summary>
        /// Top-dead-center is always reported as disabled: pulse 0, no qualifier and no conflicts.
        /// </summary>
        protected override void ReadTopDeadCenterSettings(ref bool Enable, ref int EnableConflict, ref int PulseSelect, ref int PulseSelectConflict, ref bool UseQualifier, ref int UseQualifierConflict)
        {
            Enable = false;
            EnableConflict = 0;

            PulseSelect = 0;
            PulseSelectConflict = 0;

            UseQualifier = false;
            UseQualifierConflict = 0;

            return;
        }

        /// <summary>
        /// Runs on the base class's poll cycle, but does real work only when the five-second gate
        /// opens. Sync status is updated before the PTP settings, and then every recorder gets its
        /// slow update.
        /// </summary>
        protected override void PollInternal()
        {
            if (TimeToCheckPTPAndTimeSyncStatus)
            {
                try
                {
                    this.UpdateTimeSyncStatus();
                    this.UpdatePTPSettings();
                }
                catch (Exception e)
                {
                    Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                }

                //Do (slow) updates for all recorders
                List<IDrvCtrlRecorder> recs = null;
                // The recorder list is copied under the lock and iterated outside it, so
                // SlowUpdatePoll calls never hold m_PollLock and disconnect can clear the list
                // meanwhile.
                lock (m_PollLock)
                {
                    recs = new List<IDrvCtrlRecorder>(m_Recorders);
                }
                foreach (IDrvCtrlRecorder rec in recs)
                {
                    ((DrvQXRecorder)rec).SlowUpdatePoll();
                }
            }
        }

        /// <summary>
        /// When the status cannot be read (no device, after a network write, or bad PTP data),
        /// recordings are marked OK instead of unsynced.
        /// </summary>
        protected override PNRFRecordingWriter.RWSyncStatus GetSyncStatusForRecording()
        {
            //Except from connecting the syncstatus must be obtained
            bool syncStatusAvailable;
            var syncStat = GetSyncStatus(out syncStatusAvailable);

            return syncStatusAvailable ? GetRecordingWriterSyncSourceStatusFromQuantumX(syncStat) : PNRFRecordingWriter.RWSyncStatus.rwEcrpSyncStatusOK;
        }

        /// <summary>
        /// The base Device viewed as the device interface that exposes sync mode and connectors. It
        /// is null when Device does not implement that interface.
        /// </summary>
        internal virtual IQXDevice QXDevice
        {
            get
            {
                return Device as IQXDevice;
            }
        }

        /// <summary>
        /// Only the computer-interface connection type is accepted. The steps are: parse and check
        /// the XML address, connect with a 60-second retry loop, verify the hardware and timebase
        /// support, check the time source, stop acquisition, build one recorder per connector, load
        /// defaults and start monitoring.
        /// </summary>
        protected override bool ConnectInternal(PlazaConnectionType ConnectionType, string Parameters, string UserName, string WorkstationName, string Password)
        {
            if (ConnectionType != PlazaConnectionType.PlazaConnectionTypeComputerInterface)
            {
                logConnection("Incorrect connection type, cannot connect via " + ConnectionType.ToString());
                return false;
            }
            
            // A network write in an earlier session leaves the flag set for good, so a reused
            // instance would skip PTP polling; this asserts that it is a fresh instance.
            percLib32.PERC_ASSERT_ERROR(!m_bNetworkSettingsAreChanged, "The network settings cannot be changed when connecting to the mainframe. Make sure the instance is not reused from a previous session");

            string xmlIPAddress;
            string xmlUUID;
            if (!XMLHelper.GetAddressFromXML(Parameters, out xmlIPAddress, out xmlUUID))
            {
                percLib32.PERC_LOG(String.Format("*** Invalid XML: {0} ***", Parameters), percLib32.PercLogCategory.user2);
                return false;
            }

            // A mismatched UUID or IP only raises an error assertion; the connection still goes
            // ahead with the scanned mainframe's address.
            percLib32.PERC_ASSERT(xmlUUID == UUID, String.Format("Unexpected UUID in XML: {0}, expected: {1}", Parameters, UUID), percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            percLib32.PERC_ASSERT(xmlIPAddress == IPAddress, String.Format("Unexpected IP address in XML: {0}, expected: {1}", Parameters, IPAddress), percLib32.PercSeverity.PERC_SEVERITY_ERROR);

            try
            {
                if (!ConnectToMainframe(60000))
                {
                    percLib32.PERC_LOG(String.Format("*** Timeout. Unable to connect to QX device! UUID: {0}, IPAddress: {1}, Subnet: {2}, PortNr: {3} ***", UUID, IPAddress, SubNetMask, IPPort), percLib32.PercLogCategory.user2);
                    // A timeout is turned into a COMException, which the catch below rethrows
                    // unchanged.
                    throw new COMException(String.Format("Failure to connect to device! Device UUID: {0}, IPAddr: {1}, Subnet: {2}, Port: {3}", UUID, IPAddress, SubNetMask, IPPort));
                }

                // Saved only after the link is up, so DisconnectInternal parses the parameters of
                // a session that actually connected.
                m_strConnectionParameters = Parameters;

                // Fails when the scanned mainframe is missing or not marked as supported.
                if (!EnsureBHardware())
                {
                    throw new COMException(String.Format("This unit is not a B hardware type unit! Device UUID: {0}", UUID), -2130481116);
                }

                if (m_DrvCommonScannedMF.DecimalTimebaseCapability == SupportedFlag.NotSupported)
                {
                    throw new COMException(String.Format("Unable to set device to decimal samplerate domain! Device UUID: {0}", UUID), -2130481117);
                }

                EnsureTimeSourceSetupIsCorrect();

                try
                {
                    // Stopping acquisition is best effort; any exception is dropped so that a
                    // stale acquisition state does not block the connect.
                    WCommonApiFactory.Instance.CommonApiEnvironment.StopDaq();
                }
                catch { }

                int numRecorders = GetNumberOfRecorders();

                // A device with zero connectors is rejected. In that case the connection made
                // above is not disconnected here.
                if (numRecorders == 0)
                {
                    throw new COMException(String.Format("No recorders found for device! Device UUID: {0}", UUID), -2130481116);
                }

                for (int connIndex = 0; connIndex < numRecorders; connIndex++)
                {
                    // CreateRecorder results that are not DrvQXRecorder are skipped, so the
                    // recorder count can be smaller than the connector count.
                    DrvQXRecorder rec = CreateRecorder(this, connIndex) as DrvQXRecorder;
                    if (rec != null)
                    {
                        m_Recorders.Add(rec);
                    }
                }

                // Defaults are loaded before monitoring starts, so the first poll compares PTP
                // settings against the loaded defaults.
                base.InitDefaultSettings();
                StartPTPAndTimeSyncMonitoring();
            }
            catch (COMException)
            {
                // COMExceptions keep their specific HRESULTs. Every other exception is logged and
                // replaced by a generic COMException.
                throw;
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                throw new COMException(String.Format("Unexpected failure while connecting to device! Device UUID: {0}", UUID));
            }

            return true;
        }

        /// <summary>
        /// Reports a time source with a PTP transport or delay other than IPv4/E2E, or one that is
        /// neither PTP nor auto, as not supported in the host model. It never changes the device.
        /// Exceptions are logged and swallowed, so the connect goes on.
        /// </summary>
        private void EnsureTimeSourceSetupIsCorrect()
        {
            try
            {
                logConnection("Checking time source setup");
                if (Device.TimeSource == null)
                {
                    Win32.percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("EnsureTimeSourceSetupIsCorrect: Unable to collect timesource information from device with ID {0}", UUID));
                    return;
                }

                if (Device.TimeSource is WPtpTimeSource)
                {
                    WPtpTimeSource ptp = (WPtpTimeSource)Device.TimeSource;
                    if (!this.IsPtpTransportValid(ptp.TransportMode) || !this.IsPtpDelayValid(ptp.DelayMechanism))
                    {
                        // Only return our current state, make no attempts to correct to software settings. The device will keep state until someone changes it manually - as it should.
                        this.SetMasterTmbSettings(2, PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun, PlazaMasterTmbSyncSource.PlazaMasterTmbPTP, PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusNotSupported, PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster);
                    }
                }
                else if (!(Device.TimeSource is WAutoTimeSource))
                {
                    this.SetMasterTmbSettings(2, PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun, PlazaMasterTmbSyncSource.PlazaMasterTmbAuto, PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusNotSupported, PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster);
                    percLib32.PERC_ASSERT_ERROR(Device.TimeSource is WAutoTimeSource, String.Format("Unexpected time source for device: {0}. Only Auto and PTP are expected.", UUID));
                }
                logConnection("Done checking time source setup");
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        private bool IsPtpTransportValid(ETransportMode currentTransportMode)
        {
            // The only accepted PTP transport is UDP over IPv4, the one SetupQXSyncSource sets.
            return (currentTransportMode == ETransportMode.UdpIpV4);
        }

        private bool IsPtpDelayValid(EDelayMechanism currentDelayMechanism)
        {
            // The only accepted delay mechanism is E2E, again matching what SetupQXSyncSource
            // sets.
            return (currentDelayMechanism == EDelayMechanism.E2E);
        }

        /// <summary>
        /// The device's connector count, or 0 without a device. ConnectInternal treats 0 as a
        /// failed connect.
        /// </summary>
        protected override int GetNumberOfRecorders()
        {
            percLib32.PERC_ASSERT_ERROR(Device != null, "");

            if (Device == null)
            {
                return 0;
            }

            return Device.ConnectorCount;
        }

        /// <summary>
        /// The scanned mainframe's Supported flag decides; a missing scanned mainframe counts as
        /// unsupported.
        /// </summary>
        protected virtual bool EnsureBHardware()
        {
            if (m_DrvCommonScannedMF == null)
            {
                return false;
            } //If QX-Framework is unable to recognize device
            return m_DrvCommonScannedMF.Supported;
        }



        /// <summary>
        /// Retries until connected or timed out, and then registers the connection under the poll
        /// lock. With timeout 60000 and a three-second interval, attempts start at about 0, 3, 6 s
        /// and so on, with 1 s sleeps in between, so roughly twenty attempts fit.
        /// </summary>
        private bool ConnectToMainframe(long timeout)
        {
            logConnection(String.Format("Starting actual connection to mainframe {0} (UUID:{1}) at IP {2}",
                          m_DrvCommonScannedMF.Name, m_DrvCommonScannedMF.UUID, m_DrvCommonScannedMF.IPAddress));

            bool connected = false;

            // Identification is stopped first, so the unit is not blinking when the session
            // starts.
            StopIdentification();

            int loopCnt = 0;

            Stopwatch sw = Stopwatch.StartNew();

            while (!connected)
            {
                // Timeout reached?
                if (sw.ElapsedMilliseconds > timeout)
                {
                    logConnection("Connection TIMEOUT, stopping connection attempt");
                    break;
                }

                if (sw.ElapsedMilliseconds >= (CONNECT_INTERVAL * loopCnt))
                {
                    logConnection("Starting connection attempt " + loopCnt.ToString());
                    percLib32.PERC_ASSERT(m_DrvCommonScannedMF.IsConnectable, String.Format("QX: Mainframe {0} (UUID:{1}) at IP {2} reports itself as NOT connectable.",
                    m_DrvCommonScannedMF.Name, m_DrvCommonScannedMF.UUID, m_DrvCommonScannedMF.IPAddress), percLib32.PercSeverity.PERC_SEVERITY_ERROR);

                    connected = m_DrvCommonScannedMF.Connect();

                    if (!connected)
                    {
                        percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("QX: Connection to mainframe {0} (UUID:{1}) at IP {2} failed. reported type {3} and location {4}",
                            m_DrvCommonScannedMF.Name, m_DrvCommonScannedMF.UUID, m_DrvCommonScannedMF.IPAddress, m_DrvCommonScannedMF.ModuleType, m_DrvCommonScannedMF.Location));

                        logConnection("Connection failed, checking if IP settings are correct");
                        // A failed attempt with an invalid IP/subnet combination ends the retry
                        // loop at once with a COMException, which ConnectInternal passes on
                        // unchanged.
                        if (!CheckValidIPRange(IPAddress, SubNetMask))
                        {
                            throw new COMException(String.Format("Network conflict for device: {0}, IPAddr: {1}, Subnet: {2}", UUID, IPAddress, SubNetMask), -2130299382);
                        }
                        logConnection("Connection failed, retrying");
                    }
                    loopCnt++;
                }

                if (!connected)
                {
                    Thread.Sleep(1000);
                }
            }

            if (connected)
            {
                logConnection("Connection succesfull, registring mainframe ID");
                try
                {
                    // RegisterConnected runs under m_PollLock, so the poller cannot see a
                    // half-registered mainframe. Its failure is turned into a COMException that
                    // ends the connect.
                    lock (m_PollLock)
                    {
                        RegisterConnected();
                    }
                }
                catch (Exception ex)
                {
                    percLib32.PERC_LOG(String.Format("*** Read from QX device after connect failed! UUID: {0}, ex: {1} ***", UUID, ex.Message), percLib32.PercLogCategory.Error);
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    throw new COMException(String.Format("Unexpected failure while connecting to QX device. Device UUID {0}, ex: {1}", UUID, ex.Message));
                }
                logConnection("Connection succesfull, mainframe ID registered");
            }
            else
            {
                logConnection("Connection failed");
            }

            return connected;
        }

        /// <summary>
        /// Walks the recorders in list order and returns the first one that has an enabled channel,
        /// or null when none qualify.
        /// </summary>
        private DrvQXRecorder GetFirstEnabledRecorder()
        {
            foreach (IDrvCtrlRecorder rec in m_Recorders)
            {
                DrvQXRecorder qxRec = rec as DrvQXRecorder;
                if (qxRec != null && qxRec.HasEnabledChannel())
                {
                    return qxRec;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the parameters saved at connect. If they no longer parse as XML, it returns false
        /// before any recorder cleanup or unregistration.
        /// </summary>
        protected override bool DisconnectInternal()
        {
            StopIdentification();

            string xmlIPAddress;
            string xmlUUID;
            if (!XMLHelper.GetAddressFromXML(m_strConnectionParameters, out xmlIPAddress, out xmlUUID))
            {
                percLib32.PERC_LOG(String.Format("*** Invalid XML: {0} ***", m_strConnectionParameters), percLib32.PercLogCategory.user2);
                return false;
            }

            percLib32.PERC_ASSERT(xmlUUID == UUID, String.Format("Unexpected UUID in XML: {0}", m_strConnectionParameters), percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            percLib32.PERC_ASSERT(xmlIPAddress == IPAddress, String.Format("Unexpected IP address in XML: {0}", m_strConnectionParameters), percLib32.PercSeverity.PERC_SEVERITY_ERROR);

            // Recorder cleanup, list clearing and unregistration happen under m_PollLock, so
            // PollInternal's list copy sees either the full list or an empty one.
            lock (m_PollLock)
            {
                // remove all channels in this mainframe
                if (m_Recorders != null)
                {
                    foreach (IDrvCtrlRecorder rec in m_Recorders)
                    {
                        ((DrvQXRecorder)rec).CleanUp();
                    }
                    m_Recorders.RemoveRange(0, m_Recorders.Count);
                }

                UnregisterConnected();
            }

            try
            {
                StopPTPAndTimeSyncMonitoring();

                //If mainframe is not going to disappear from network - also in firmware update
                if (!m_bNetworkSettingsAreChanged)
                {
                    m_DrvCommonScannedMF.Disconnect();
                }
                else
                {
                    DrvCommonConfigurationMonitor monitor = m_ConfigMonitor as DrvCommonConfigurationMonitor;
                    percLib32.PERC_ASSERT(monitor != null, "Missing reference to DrvCommonConfigurationMonitor", percLib32.PercSeverity.PERC_SEVERITY_ERROR);

                    if (monitor != null)
                    {
                        //Reconnect to new mf (depends on m_Scope (Global or local) )
                        DrvQXScannedMF monitorParam = monitor.WaitForMainframeToComeOnlineAgain(UUID);
                        if (monitorParam != null)
                        {
                            // Set new mf
                            m_DrvCommonScannedMF = monitorParam;

                            // The connection XML is rebuilt from the reappeared mainframe, so that
                            // later address lookups and firmware loads use the new network
                            // identity.
                            m_ConnectParameters = m_DrvCommonScannedMF.GetConnectionXML(monitor.DriverID);

                            int defaultSampleRate = 100;
                            bool drvInternalUseOnly = true;

                            // Sends the new name, address XML, subnet and MAC to listeners, with a
                            // default sample rate of 100 and the internal-use flag set.
                            monitor.FireNetworkInformationChanged(monitorParam.Name, m_ConnectParameters, monitorParam.SubNetMask, monitorParam.MACaddress, defaultSampleRate, drvInternalUseOnly);
                        }
                        else
                        {
                            percLib32.PERC_LOG(String.Format("Device does not reappear after reboot on network settings change. UUID: {0}", UUID), percLib32.PercLogCategory.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                // Any failure while stopping or waiting makes the disconnect report false, even
                // though the recorders were already cleaned up.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counts the recorders built at connect, which can differ from NumberOfRecorders, because
        /// that one reads the device's connector list.
        /// </summary>
        public override int NumRecorders
        {
            get
            {
                return m_Recorders.Count;
            }
        }

        /// <summary>
        /// Recorder persistent defaults are applied before the base defaults. Then the device's
        /// sync source is forced to PTP if it is on anything else, and the change is announced with
        /// an event.
        /// </summary>
        public override void SetDefaultSettings(PlazaGuiMode GuiMode)
        {
            AssignDeviceDefaults();

            base.SetDefaultSettings(GuiMode);

            // Ensure default settings are also including timesource syncsource to avoid performing a change in clock
            PlazaMasterTmbMode MasterTmbMode = PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun;
            int MasterTmbModeConflict = 0;
            PlazaMasterTmbSyncSource MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbPTP;
            int MasterTmbSyncSourceConflict = 0;
            PlazaMasterTmbSyncStatus MasterTmbSyncStatus = PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusUnsynced;
            int MasterTmbSyncStatusConflict = 0;
            PlazaMasterSlaveMode MasterTmbMasterSlaveMode = PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster;
            int MasterTmbMasterSlaveModeConflict = 0;
            // The PTP seed is overwritten when the device has a time source, so the comparison
            // below tests the live device source.
            ReadMasterTmbSettings(
                ref MasterTmbMode, ref MasterTmbModeConflict,
                ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict,
                ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict,
                ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

            if (MasterTmbSyncSource != PlazaMasterTmbSyncSource.PlazaMasterTmbPTP)
            {
                PlazaMasterTmbSettingsItem mask = PlazaMasterTmbSettingsItem.PlazaMasterTmbUnchanged;
                mask = PlazaMasterTmbSettingsItem.PlazaMasterTmbSettingSyncSource;

                MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbPTP;

                // Goes through this class's WriteMasterTmbSettings, so the device gets a new PTP
                // source with IPv4/E2E and monitoring restarts.
                WriteMasterTmbSettings(mask, ref MasterTmbMode, ref MasterTmbModeConflict, ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict, ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict, ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

                FireMasterTmbSettingsChanged((int)mask,
                   MasterTmbMode,
                   MasterTmbModeConflict,
                   MasterTmbSyncSource,
                   MasterTmbSyncSourceConflict,
                   MasterTmbSyncStatus,
                   MasterTmbSyncStatusConflict,
                   MasterTmbMasterSlaveMode,
                   MasterTmbMasterSlaveModeConflict);
            }
        }

        /// <summary>
        /// Applies each recorder's persistent defaults. Every entry must be a DrvQXRecorder, or the
        /// cast throws.
        /// </summary>
        protected virtual void AssignDeviceDefaults()
        {
            foreach (IDrvCtrlRecorder rec in m_Recorders)
            {
                ((DrvQXRecorder)rec).SetPersistentDefaultSettings();
            }
        }

        /// <summary>
        /// Starts the LED identification once. Repeated calls do nothing while it runs, and a
        /// failing start leaves the flag false.
        /// </summary>
        public void StartIdentification()
        {
            try
            {
                if (!m_bIdentificationStarted)
                {
                    m_DrvCommonScannedMF.StartIdentification();
                    m_bIdentificationStarted = true;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Ends identification on the mainframe and on every recorder, then clears the flag. If any
        /// call throws, the flag stays set, so a later call tries again.
        /// </summary>
        public void StopIdentification()
        {
            try
            {
                if (m_bIdentificationStarted)
                {
                    m_DrvCommonScannedMF.EndIdentification();
                    foreach (IDrvCtrlRecorder rec in m_Recorders)
                    {
                        ((DrvQXRecorder)rec).StopIdentification();
                    }
                    m_bIdentificationStarted = false;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }


        #region IDrvIdentification
        /// <summary>
        /// Reflects only what StartIdentification and StopIdentification recorded, not a state read
        /// from the device.
        /// </summary>
        public bool IdentificationStarted
        {
            get
            {
                return m_bIdentificationStarted;
            }
        }

        public PlazaIdentificationMethod IdentificationSupported
        {
            get
            {
                return GetIdentificationSupported();
            }
        }

        /// <summary>
        /// Identification defaults to the LED method; subclasses can override.
        /// </summary>
        protected virtual PlazaIdentificationMethod GetIdentificationSupported()
        {
            return PlazaIdentificationMethod.PlazaIdentMethodLED;
        }
        #endregion IDrvIdentification

        #region IDrvCtrlMainframe
        /// <summary>
        /// Only PTP conflicts are handled here, whatever Category is passed.
        /// </summary>
        protected override void ResolveConflictsInternal(PlazaResolveCategory Category)
        {
            this.ResolveAndReportPTPConflict();
        }

        /// <summary>
        /// When the device is on a PTP source and has a sync-source conflict, the source is
        /// switched to auto, which is written to the device and announced. It then clears the
        /// reported flag in every case except a non-PTP source, where it returns early.
        /// </summary>
        private void ResolveAndReportPTPConflict()
        {
            PlazaMasterTmbMode MasterTmbMode = PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun;
            PlazaMasterTmbSyncSource MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbAuto;
            PlazaMasterTmbSyncStatus MasterTmbSyncStatus = PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusNotSupported;
            PlazaMasterSlaveMode MasterTmbMasterSlaveMode = PlazaMasterSlaveMode.PlazaMasterSlaveModeSlave;
            int MasterTmbModeConflict = 0;
            int MasterTmbSyncSourceConflict = 0;
            int MasterTmbSyncStatusConflict = 0;
            int MasterTmbMasterSlaveModeConflict = 0;

            // Reads the live values through this class's ReadMasterTmbSettings, so the conflict
            // tested below comes from GetPtpSettingConflict.
            this.ReadMasterTmbSettings(ref MasterTmbMode, ref MasterTmbModeConflict, ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict, ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict, ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

            if (MasterTmbSyncSource != PlazaMasterTmbSyncSource.PlazaMasterTmbPTP && MasterTmbSyncSource != PlazaMasterTmbSyncSource.PlazaMasterTmbPTPMaster)
            {
                // Only ptp related conflicts can and should be resolved
                return;
            }

            if (MasterTmbSyncSourceConflict != 0)
            {
                PlazaMasterTmbSettingsItem mask = PlazaMasterTmbSettingsItem.PlazaMasterTmbSettingSyncSource;
                MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbAuto;
                MasterTmbSyncSourceConflict = 0;
                this.WriteMasterTmbSettings(mask, ref MasterTmbMode, ref MasterTmbModeConflict, ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict, ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict, ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

                this.FireMasterTmbSettingsChanged((int)mask, MasterTmbMode, MasterTmbModeConflict, MasterTmbSyncSource, MasterTmbSyncSourceConflict, MasterTmbSyncStatus, MasterTmbSyncStatusConflict, MasterTmbMasterSlaveMode, MasterTmbMasterSlaveModeConflict);
            }

            m_bPTPConflictReported = false;
        }

        /// <summary>
        /// Compares the live sync-source conflict with the stored one and, when they differ, stores
        /// it, rewrites the sync source and fires an event. Nothing happens while a report is
        /// marked as already made.
        /// </summary>
        private void CheckAndReportPTPConflict()
        {
            if (m_bPTPConflictReported)
            {
                // No need to rexport it.
                return;
            }

            PlazaMasterTmbMode MasterTmbMode = PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun;
            PlazaMasterTmbSyncSource MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbAuto;
            PlazaMasterTmbSyncStatus MasterTmbSyncStatus = PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusNotSupported;
            PlazaMasterSlaveMode MasterTmbMasterSlaveMode = PlazaMasterSlaveMode.PlazaMasterSlaveModeSlave;
            int MasterTmbModeConflict = 0;
            int MasterTmbSyncSourceConflict = 0;
            int MasterTmbSyncStatusConflict = 0;
            int MasterTmbMasterSlaveModeConflict = 0;

            this.ReadMasterTmbSettings(ref MasterTmbMode, ref MasterTmbModeConflict, ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict, ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict, ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

            if (m_MasterTmbSyncSource.Conflict != MasterTmbSyncSourceConflict)
            {
                // Updating conflict and report SETTING conflict
                m_MasterTmbSyncSource.Conflict = MasterTmbSyncSourceConflict;
                // This should definitely only write masks for SyncSource, but we need to resolve whether base method should automatically do it at another location.
                // Currently doing this because base method will not change anything in TmbSettings if we write the mask, since it will search for a change that does not exist.
                PlazaMasterTmbSettingsItem mask = PlazaMasterTmbSettingsItem.PlazaMasterTmbSettingSyncSource;
                // The write uses the source just read, so on PTP the device gets its PTP source
                // set up again and the reported flag is cleared.
                WriteMasterTmbSettings(mask, ref MasterTmbMode, ref MasterTmbModeConflict, ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict, ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict, ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

                this.FireMasterTmbSettingsChanged((int)mask, MasterTmbMode, MasterTmbModeConflict, MasterTmbSyncSource, MasterTmbSyncSourceConflict, MasterTmbSyncStatus, MasterTmbSyncStatusConflict, MasterTmbMasterSlaveMode, MasterTmbMasterSlaveModeConflict);
            }
        }

        /// <summary>
        /// Each load starts with the sample-rate message enabled again.
        /// </summary>
        protected override void PreLoad()
        {
            base.PreLoad();
            m_bShowSampleRateChangedMessage = true;
        }

        internal bool ShowSampleRateChangedMessage
        {
            get
            {
                return m_bShowSampleRateChangedMessage;
            }
            set
            {
                m_bShowSampleRateChangedMessage = value;
            }
        }
        #endregion IDrvCtrlMainframe

        /// <summary>
        /// Without a device, the identifier is empty instead of the UUID.
        /// </summary>
        protected override string GetIdentifier()
        {
            if (Device == null)
            {
                return string.Empty;
            }
            return this.UUID;
        }

        /// <summary>
        /// Fills limits for the integer settings this mainframe knows about. The defaults are no
        /// usage, range 0..0, step 1 and no lists. The sync-source and PTP-role cases are delegated
        /// to helpers.
        /// </summary>
        protected override void GetIntegerCapabilities(Mainframe_IntCaps caps, out PlazaSettingUsage Usage, out int iLower,
           out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            iLower = 0;
            iUpper = 0;
            iStepSize = 1;
            iValueList = null;
            iValueUsageList = null;

            switch (caps)
            {
                // Read-only, with the single allowed value 1, marked as default.
                case Mainframe_IntCaps.INT_PDA_COM_MODE:
                    Usage = PlazaSettingUsage.PlazaUsageReadonly;
                    iLower = 1;
                    iUpper = 1;
                    iValueList = new int[1] { 1 };
                    iValueUsageList = new PlazaEntryEnabled[1] { PlazaEntryEnabled.PlazaEntryDefault };
                    break;

                case Mainframe_IntCaps.INT_UNIT_SYSTEM_ID:
                    Usage = PlazaSettingUsage.PlazaUsageReadonly;
                    iLower = 0;
                    iUpper = 0;
                    // A one-element array, so its only value is the default 0.
                    iValueList = new int[1];
                    iValueUsageList = new PlazaEntryEnabled[1] { PlazaEntryEnabled.PlazaEntryDefault };
                    break;

                case Mainframe_IntCaps.INT_MASTER_TMB_SYNC_SOURCE_CHANGED:
                    GetMasterTimeBase_SyncSourceCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
                    break;

                case Mainframe_IntCaps.INT_PTP_ROLE_CHANGED:
                    GetPTP_RoleCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
                    break;

                // A defined but unhandled capability keeps the no-usage defaults silently; only
                // values outside the enum are asserted.
                default:
                    if (!Enum.IsDefined(typeof(Mainframe_IntCaps), caps))
                    {
                        percLib32.PERC_ASSERT_FAILURE_MSG("Integer capability: " + caps.ToString() + " is not supported.");
                    }
                    break;
            }
        }

        /// <summary>
        /// No double capability is supported. Each one reports no usage and NaN limits, and only
        /// undefined enum values are asserted.
        /// </summary>
        protected override void GetDoubleCapabilities(Mainframe_DoubleCaps dblCaps, out PlazaSettingUsage Usage, out double dLower,
           out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            dLower = double.NaN;
            dUpper = double.NaN;
            dStepSize = double.NaN;
            dValueList = null;
            dValueUsageList = null;

            switch (dblCaps)
            {
                default:
                    if (!Enum.IsDefined(typeof(Mainframe_DoubleCaps), dblCaps))
                    {
                        percLib32.PERC_ASSERT_FAILURE_MSG("Double capability: " + dblCaps.ToString() + " is not supported.");
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps the base defaults except the sync source, which is always PTP.
        /// </summary>
        protected override void GetDefaultMasterTMBSettings(ref PlazaMasterTmbMode MasterTmbMode, ref int MasterTmbModeConflict, ref PlazaMasterTmbSyncSource MasterTmbSyncSource, ref int MasterTmbSyncSourceConflict, ref PlazaMasterTmbSyncStatus MasterTmbSyncStatus, ref int MasterTmbSyncStatusConflict, ref PlazaMasterSlaveMode MasterTmbMasterSlaveMode, ref int MasterTmbMasterSlaveModeConflict)
        {
            base.GetDefaultMasterTMBSettings(ref MasterTmbMode, ref MasterTmbModeConflict, ref MasterTmbSyncSource, ref MasterTmbSyncSourceConflict, ref MasterTmbSyncStatus, ref MasterTmbSyncStatusConflict, ref MasterTmbMasterSlaveMode, ref MasterTmbMasterSlaveModeConflict);

            // QX would ideally support auto as default, but since precise trigger when selecting free run
            // sets the clock back to PTP, it makes more sense to have PTP as default.
            MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbPTP;
        }

        /// <summary>
        /// The named text settings get a 1..256 length range with either write-only or read-only
        /// usage. The external-clock, workstation and user names keep no usage.
        /// </summary>
        protected override void GetStringCapabilities(Mainframe_StringCaps strCaps, out PlazaSettingUsage Usage,
            out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            iLower = 0;
            iUpper = 0;
            strValueList = null;
            strValueUsageList = null;

            switch (strCaps)
            {
                case Mainframe_StringCaps.STR_COMMON_NAME:
                    Usage = PlazaSettingUsage.PlazaUsageWriteonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_INFO_PHYS_NAME:
                    Usage = PlazaSettingUsage.PlazaUsageWriteonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_INFO_PRODUCT_TYPE:
                    Usage = PlazaSettingUsage.PlazaUsageWriteonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_INFO_SERIAL_NUMBER:
                    Usage = PlazaSettingUsage.PlazaUsageWriteonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_TOP_DEAD_CENTER_PULSE_SELECT:
                    Usage = PlazaSettingUsage.PlazaUsageReadonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_INFO_SOFTWARE_VERSION:
                    Usage = PlazaSettingUsage.PlazaUsageWriteonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_COMMON_PASSWORD:
                    Usage = PlazaSettingUsage.PlazaUsageReadonly;
                    iLower = 1;
                    iUpper = 256;
                    break;
                case Mainframe_StringCaps.STR_EXT_CLOCK_UNITS:
                case Mainframe_StringCaps.STR_EXT_CLOCK_SCALING:
                case Mainframe_StringCaps.STR_EXT_CLOCK_OFFSET:
                case Mainframe_StringCaps.STR_WORKSTATION_NAME:
                case Mainframe_StringCaps.STR_USER_NAME:
                    break;

                default:
                    if (!Enum.IsDefined(typeof(Mainframe_StringCaps), strCaps))
                    {
                        percLib32.PERC_ASSERT_FAILURE_MSG("String capability: " + strCaps.ToString() + " is not supported.");
                    }
                    break;
            }
        }


        /// <summary>
        /// Only the two top-dead-center flags get a usage; every other defined flag keeps no usage
        /// and no value lists.
        /// </summary>
        protected override void GetBooleanCapabilities(Mainframe_BooleanCaps boolCaps, out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;

            bValueList = null;
            bValueUsageList = null;

            switch (boolCaps)
            {
                case Mainframe_BooleanCaps.BOOL_TOP_DEAD_CENTER_PULSE_ENABLE:
                    Usage = PlazaSettingUsage.PlazaUsageWriteonly;
                    break;
                case Mainframe_BooleanCaps.BOOL_TOP_DEAD_CENTER_USE_QUALIFIER:
                    Usage = PlazaSettingUsage.PlazaUsageReadonly;
                    break;
                default:
                    if (!Enum.IsDefined(typeof(Mainframe_BooleanCaps), boolCaps))
                    {
                        percLib32.PERC_ASSERT_FAILURE_MSG("Boolean capability: " + boolCaps.ToString() + " is not supported.");
                    }
                    break;
            }
        }

        /// <summary>
        /// The PTP role is read-only over 0..2. All three roles are listed and marked as defaults.
        /// </summary>
        private void GetPTP_RoleCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly;
            iLower = 0;
            iUpper = 2;
            iStepSize = 1;
            iValueList = new int[] { (int)PlazaPtpRole.PlazaPtpRoleInternal, (int)PlazaPtpRole.PlazaPtpRoleSlave, (int)PlazaPtpRole.PlazaPtpRoleMaster };
            iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryDefault, PlazaEntryEnabled.PlazaEntryDefault, PlazaEntryEnabled.PlazaEntryDefault };
        }

        /// <summary>
        /// The setting is read-only only when IRIG, GPS and PTP are all disabled; since IRIG and
        /// GPS always are, this depends solely on PTP support.
        /// </summary>
        private void GetMasterTimeBase_SyncSourceCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            PlazaEntryEnabled IRIG_SyncSource_Capability = GetDeviceIRIG_SyncSource_Capability();
            PlazaEntryEnabled GPS_SyncSource_Capability = GetDeviceGPS_SyncSource_Capability();
            PlazaEntryEnabled PTP_SyncSource_Capability = GetDevicePTP_SyncSource_Capability();

            if (IRIG_SyncSource_Capability == PlazaEntryEnabled.PlazaEntryDisabled &&
                GPS_SyncSource_Capability == PlazaEntryEnabled.PlazaEntryDisabled &&
                PTP_SyncSource_Capability == PlazaEntryEnabled.PlazaEntryDisabled)
            {
                Usage = PlazaSettingUsage.PlazaUsageReadonly;
            }
            else
            {
                Usage = PlazaSettingUsage.PlazaUsageRW;
            }

            iStepSize = 1;

            iLower = 0;
            iUpper = 11;

            // Each position in the value list pairs with the same position in the usage list. The
            // third entry follows PTP support and the fifth is always enabled; the rest are always
            // disabled.
            iValueList = new int[6] { 0, 3, 9, 10, 11, 12 };
            iValueUsageList = new PlazaEntryEnabled[6] { 
                PlazaEntryEnabled.PlazaEntryDisabled, PlazaEntryEnabled.PlazaEntryDisabled,
                PTP_SyncSource_Capability,
                PlazaEntryEnabled.PlazaEntryDisabled,
                PlazaEntryEnabled.PlazaEntryEnabled,
                PlazaEntryEnabled.PlazaEntryDisabled };

            percLib32.PERC_ASSERT(iValueList.Length == iValueUsageList.Length, "Every item in the capabilitylist should contain an element in the usage list.", percLib32.PercSeverity.PERC_SEVERITY_ERROR);
        }

        private PlazaEntryEnabled GetDeviceGPS_SyncSource_Capability()
        {
            return PlazaEntryEnabled.PlazaEntryDisabled;
        }

        private PlazaEntryEnabled GetDeviceIRIG_SyncSource_Capability()
        {
            return PlazaEntryEnabled.PlazaEntryDisabled;
        }

        /// <summary>
        /// Enabled only when the scanned mainframe reports PTP as supported.
        /// </summary>
        private PlazaEntryEnabled GetDevicePTP_SyncSource_Capability()
        {
            if (this.PTPCapability == SupportedFlag.Supported)
            {
                return PlazaEntryEnabled.PlazaEntryEnabled;
            }
            return PlazaEntryEnabled.PlazaEntryDisabled;
        }
        /// <summary>
        /// Firmware loading sees this mainframe as one module of a fixed type name.
        /// </summary>
        public void GetMainframeInfo(out string MainframeType, out int ModuleCount)
        {
            MainframeType = "QuantumX";
            ModuleCount = 1;
        }

        /// <summary>
        /// Every module reports one image, whatever module number is asked for.
        /// </summary>
        public void GetModuleImageCount(int Module, out int ImageCount)
        {
            ImageCount = 1; //Support loading of cpu only
        }

        public void GetModuleInfo(int Module, int Image, out string SlotName, out string ModuleType, out string ImageName, out int Major, out int Minor, out int Build)
        {
            /* The interface apprently does not support multiple connectors for the device in the update process.
             * Thus the update process will only get the information about the device and not connectors, CPU is not a Id to identify a connector.  */
            SlotName = "A";
            ModuleType = "QuantumX";
            ImageName = "CPU";
            Major = 0;
            Minor = 0;
            Build = 0;


            // Version numbers stay 0.0.0 unless the configuration monitor is present and returns
            // the device firmware version. A failed request is logged with whatever values it
            // left.
            DrvCommonConfigurationMonitor monitor = m_ConfigMonitor as DrvCommonConfigurationMonitor;
            if (monitor != null)
            {
                if (!monitor.RequestFirmwareVersionDevice(m_ConnectParameters, out Major, out Minor, out Build))
                {
                    percLib32.PERC_LOG(String.Format("DrvCommonMainframe::GetModuleInfo RequestFirmwareVersionDevice failed, now returning Major({0}), Minor({1}) and Build({2})", Major, Minor, Build), percLib32.PercLogCategory.user2);
                }
            }
        }

        /// <summary>
        /// Runs the whole update synchronously under the static lock, so the call can block for
        /// more than ten minutes.
        /// </summary>
        public void LoadModuleImage(int nModule, int Image, int Major, int Minor, int Build, object ImageStream, out IImageLoaderProgress Progress)
        {
            //set to single threaded because we copy system methods deeply into the system process
            //and there can be no threads annoying us
            lock (_upgraderlock)
            {
                Progress = LoadModuleUpdater(ImageStream);
            }


        }


        /// <summary>
        /// Passed to the update helper. Setting the event releases the wait in LoadModuleUpdater.
        /// </summary>
        private void finishedUpdateSystemCallback()
        {
            m_UpdateEvent.Set();
        }
       
        /// <summary>
        /// Checks the connection XML, removes the driver and monitor from the poller, and starts
        /// the system update. It waits up to 600000 ms for the completion callback, and on success
        /// waits for the unit to reappear and adopts the new scanned mainframe and device. At the
        /// end, only the monitor is registered with the poller again.
        /// </summary>
        private IImageLoaderProgress LoadModuleUpdater(object ImageStream)
        {
            percLib32.PERC_LOG("DrvQXMainframe::Firmware upgrade for mainframe with connection params " + m_ConnectParameters, percLib32.PercLogCategory.user);

            // No path assigns this local, so LoadModuleImage always hands back null as Progress.
            IImageLoaderProgress progress = null;

            DrvCommonConfigurationMonitor monitor = m_ConfigMonitor as DrvCommonConfigurationMonitor;
            if (monitor == null)
            {
                return progress; //early exit
            }

            string IPAddress = string.Empty;
            string xmlUUID;
            if (!XMLHelper.GetAddressFromXML(m_ConnectParameters, out IPAddress, out xmlUUID))
            {
                percLib32.PERC_LOG(String.Format("*** Invalid XML: {0} ***", m_ConnectParameters), percLib32.PercLogCategory.user2);
                return progress; //early exit
            }

            percLib32.PERC_ASSERT(xmlUUID == UUID, String.Format("Unexpected UUID in XML: {0}", m_ConnectParameters), percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            percLib32.PERC_ASSERT(IPAddress == m_DrvCommonScannedMF.IPAddress, String.Format("Unexpected IP address in XML: {0}", m_ConnectParameters), percLib32.PercSeverity.PERC_SEVERITY_ERROR);

            // The name is read from the XML but is not used further here.
            string Name = XMLHelper.GetMainframeNameFromXML(m_ConnectParameters);

            DrvQXScannedMF mainframe = m_DrvCommonScannedMF;
            if (mainframe == null)
            {
                return progress; //early exit
            }


            //stop polling (enough time while restart)
            m_actionPoller.UnRegisterClient(this);
            m_actionPoller.UnRegisterClient(monitor);

            // When the helper refuses to start the update, no waiting happens and the monitor is
            // registered again straight away.
            if (UpdateHelper.Instance.UpdateSytem(mainframe, ImageStream, finishedUpdateSystemCallback))
            {
                //wait for event which should be fired max. 10 minutes after process start
                if (!m_UpdateEvent.WaitOne(10 * 60 * 1000))
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG("Update did not finished within 10 minutes");
                   
                }
                else
                {
                    System.Threading.Thread.Sleep(170000); //wait 2:50 min to be sure quantum x has restarted
                    // Blocks until the monitor finds the same UUID on the network again or gives
                    // up with null.
                    DrvQXScannedMF monitorParam = monitor.WaitForMainframeToComeOnlineAgain(this.UUID);
                    if (monitorParam != null)
                    {
                        // Set new mf
                        m_DrvCommonScannedMF = monitorParam;
                        // Both the typed and the base scanned-mainframe references are replaced,
                        // so that the capability properties and the base class see the restarted
                        // unit.
                        m_DrvScannedMF = monitorParam;

                        // Set new device (to be sure the device has new infomation eg. CPU infos)
                        SetDevice(monitorParam.Device);
                    }
                }
            }
            m_actionPoller.RegisterClient(monitor);
            return progress;
        }

        #region Public methods - available for easier access to key configurations
        /// <summary>
        /// The properties below read through to the current scanned mainframe. After a network
        /// change or firmware update they report the replacement object's values.
        /// </summary>
        public SupportedFlag DecimalTimebaseCapability
        {
            get
            {
                return m_DrvCommonScannedMF.DecimalTimebaseCapability;
            }
        }

        public SupportedFlag PTPCapability
        {
            get
            {
                return m_DrvCommonScannedMF.PTPCapability;
            }
        }

        public int NumberOfRecorders
        {
            get
            {
                // Counts the device's connectors through the scanned mainframe, not the recorders
                // that were created.
                return m_DrvCommonScannedMF.QXDevice.Connectors.Count;
            }
        }

        public string IPAddress
        {
            get
            {
                return m_DrvCommonScannedMF.IPAddress;
            }
        }

        public int IPPort
        {
            get
            {
                return m_DrvCommonScannedMF.IPPort;
            }
        }

        public string SubNetMask
        {
            get
            {
                return m_DrvCommonScannedMF.SubNetMask;
            }
        }

        public string GatewayIPAddress
        {
            get
            {
                return m_DrvCommonScannedMF.GatewayIPAddress;
            }
        }

        public bool UsesDHCP
        {
            get
            {
                return m_DrvCommonScannedMF.UsesDHCP;
            }
        }
        #endregion Public methods - available for easier access to key configurations
    }
}
