/*
 * Represents one connected mainframe for the host. Connect records how the host connected and
 * hands the object to the configuration monitor's poller. After that, each poll round runs the
 * driver's PollInternal and then polls every channel of every recorder. Recording-state changes
 * arrive through StartRecorders and UpdateRecordingState and fan out to the recorders, while the
 * sync status captured at the start of recording is kept for the recording writer. Master timebase
 * and PTP settings are stored in Setting fields here. Defaults flow from
 * GetDefaultMasterTMBSettings through FireMasterTmbSettingsChanged into those fields, then on to
 * each recorder and channel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PerceptionDriver;
using PNRFRecordingWriter;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A mainframe a driver opened for the host: connecting, its recorders, its settings (with the
    /// master timebase and PTP settings kept here) and its part in the recording states. While
    /// connected it is polled by the driver's poll thread.
    /// </summary>
    public abstract class MainframeBase : DriverObjectBase, IDrvCtrlMainFrame, IPollClient
    {
        /// <summary>
        /// The monitor this mainframe reports to; RegisterConnected and UnregisterConnected add it
        /// to and remove it from the monitor's connected mainframes.
        /// </summary>
        protected internal ConfigurationMonitorBase m_ConfigMonitor;
        /// <summary>
        /// Taken from the monitor at construction, so every mainframe built on one monitor shares
        /// that monitor's poller.
        /// </summary>
        protected DriverPoller m_actionPoller;
        /// <summary>
        /// Recorders in their order of creation. A RecorderBase takes Count + 1 as its Index when
        /// built, so each recorder must be added here before the next one is constructed. Every
        /// entry must be a RecorderBase, because the loops below cast to it and would throw
        /// InvalidCastException otherwise.
        /// </summary>
        protected internal List<IDrvCtrlRecorder> m_Recorders = new List<IDrvCtrlRecorder>();

        /// <summary>
        /// Of the four master timebase settings, only the sync source carries a nonzero item
        /// number, and it is the one WriteMasterTmbSettings tests against the write mask.
        /// </summary>
        protected Setting<PlazaMasterTmbMode> m_MasterTmbMode = new Setting<PlazaMasterTmbMode>(0, PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun);
        protected Setting<PlazaMasterTmbSyncSource> m_MasterTmbSyncSource = new Setting<PlazaMasterTmbSyncSource>((int)PlazaMasterTmbSettingsItem.PlazaMasterTmbSettingSyncSource, PlazaMasterTmbSyncSource.PlazaMasterTmbAuto);
        /// <summary>
        /// Starts as not supported; InitDefaultSettings replaces it with the default from
        /// GetDefaultMasterTMBSettings, which is unsynced in the base.
        /// </summary>
        protected Setting<PlazaMasterTmbSyncStatus> m_MasterTmbSyncStatus = new Setting<PlazaMasterTmbSyncStatus>(0, PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusNotSupported);
        protected Setting<PlazaMasterSlaveMode> m_MasterTmbMasterSlaveMode = new Setting<PlazaMasterSlaveMode>(0, PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster);

        /// <summary>
        /// Each PTP setting carries a distinct single bit, 0x1 through 0x400, so one mask passed to
        /// SetPTPSettingsEx can pick any combination of them.
        /// </summary>
        protected Setting<bool> m_PTP_SlaveOnly = new Setting<bool>(0x1, false);
        protected Setting<int> m_PTP_Domain = new Setting<int>(0x2, 0);
        protected Setting<int> m_PTP_Accuracy = new Setting<int>(0x4, 0);
        protected Setting<int> m_PTP_SyncInterval = new Setting<int>(0x8, 0);
        protected Setting<bool> m_PTP_IPV6 = new Setting<bool>(0x10, false);
        protected Setting<PlazaPtpRole> m_PTP_Role = new Setting<PlazaPtpRole>(0x20, PlazaPtpRole.PlazaPtpRoleInternal);
        protected Setting<string> m_PTP_MacAddress = new Setting<string>(0x40, string.Empty);
        protected Setting<PlazaPtpMethod> m_PTP_Method = new Setting<PlazaPtpMethod>(0x80, PlazaPtpMethod.PlazaPtpMethodMultiCastMode);
        protected Setting<bool> m_PTP_AccurateClockRequired = new Setting<bool>(0x100, false);
        /// <summary>
        /// Starts at -1, unlike the other numeric PTP settings, which start at 0.
        /// </summary>
        protected Setting<int> m_PTP_MasterClockClass = new Setting<int>(0x200, -1);
        protected Setting<PlazaPtpAccurateClockStatus> m_PTP_AccurateClockStatus = new Setting<PlazaPtpAccurateClockStatus>(0x400, PlazaPtpAccurateClockStatus.PlazaPtpAccurateClockStatusInternalClockInSlave);

        /// <summary>
        /// The last signal ID handed out; it is changed only through Interlocked in
        /// GetUniqueSignalID.
        /// </summary>
        int m_nLastSignalID;
        PlazaConnectionType m_ConnectionType;
        string m_ConnectionParameters = string.Empty;
        string m_UserName = string.Empty;
        string m_WorkstationName = string.Empty;

        /// <summary>
        /// monitor must not be null, since its Poller is read during construction.
        /// </summary>
        protected MainframeBase(ConfigurationMonitorBase monitor)
            : base(typeof(_IDrvCtrlMainFrameEvents))
        {
            m_ConfigMonitor = monitor;
            m_actionPoller = monitor.Poller;
        }

        /// <summary>
        /// When the running acquisition started.
        /// </summary>
        public DateTime RecordingStartTime { get; internal set; }

        /// <summary>
        /// The timebase synchronisation written into the running recording: its state at the start
        /// of recording and each change after.
        /// </summary>
        public RWSyncStatus RecordingSyncStatus { get; private set; }

        #region The host's contract
        public bool Connect(PlazaConnectionType ConnectionType, string Parameters, string UserName, string WorkstationName, string Password)
        {
            // User and workstation are kept even when the connection then fails, with null turned
            // into an empty string.
            m_UserName = UserName ?? string.Empty;
            m_WorkstationName = WorkstationName ?? string.Empty;
            // On failure the connection type and arguments keep their earlier values and the
            // mainframe is not registered with the poller.
            if (!ConnectInternal(ConnectionType, Parameters, UserName, WorkstationName, Password))
                return false;
            m_ConnectionType = ConnectionType;
            m_ConnectionParameters = Parameters;
            // Registered last, after the connection details are stored, so any poll round already
            // sees them set.
            m_actionPoller.RegisterClient(this);
            return true;
        }

        public bool Disconnect()
        {
            // The mainframe leaves the poller before the driver closes the connection. It leaves
            // the poller even when DisconnectInternal then fails, and DisconnectInternal's result
            // is what Disconnect returns.
            m_actionPoller.UnRegisterClient(this);
            return DisconnectInternal();
        }

        public abstract void GetCommunicationAddress(out string Address);

        public abstract int NumRecorders { get; }

        public IDrvCtrlRecorder GetRecorder(int Index)
        {
            // Index counts from 0 here, while RecorderBase.Index counts from 1; an index outside
            // the list throws ArgumentOutOfRangeException.
            return m_Recorders[Index];
        }

        void IDrvCtrlMainFrame.ReadCommonSettings(ref string Name, ref int NameConflict, ref int Year, ref int YearConflict, ref int Day, ref int DayConflict, ref double Time, ref int TimeConflict, ref string Password, ref int PasswordConflict)
        {
            // The host's call goes straight to the driver's abstract reader; the base stores none
            // of these settings.
            ReadCommonSettings(ref Name, ref NameConflict, ref Year, ref YearConflict, ref Day, ref DayConflict, ref Time, ref TimeConflict, ref Password, ref PasswordConflict);
        }

        void IDrvCtrlMainFrame.ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict, ref SerialNumber, ref SerialNumberConflict, ref Type, ref TypeConflict, ref SoftwareVersion, ref SoftwareVersionConflict);
        }
        #endregion

        /// <summary>
        /// How the host connected: the connection type and arguments, the user and the workstation.
        /// </summary>
        public void GetConnectionInfo(out PlazaConnectionType ConnectionType, out string Parameters, out string UserName, out string WorkstationName)
        {
            ConnectionType = m_ConnectionType;
            Parameters = m_ConnectionParameters;
            UserName = m_UserName;
            WorkstationName = m_WorkstationName;
        }

        /// <summary>
        /// A number no other signal of this mainframe has.
        /// </summary>
        public int GetUniqueSignalID()
        {
            // Interlocked gives concurrent callers, such as the poll thread and host calls, each a
            // different number. The counter starts at 0, so IDs run 1, 2, 3 and so on, and after
            // int.MaxValue the next one wraps to int.MinValue.
            return Interlocked.Increment(ref m_nLastSignalID);
        }

        /// <summary>
        /// Puts the mainframe, its recorders and its channels back to their defaults.
        /// </summary>
        public virtual void SetDefaultSettings(PlazaGuiMode GuiMode)
        {
            // GuiMode is not used by the base.
            InitDefaultSettings();
        }

        /// <summary>
        /// The network traffic of the mainframe in bit/s; none is known by default.
        /// </summary>
        public virtual void GetNetworkLoad(out long pNetSpeed, out long pNetLoad, out long pThroughput)
        {
            // All three report 0 unless a driver overrides this.
            pNetSpeed = pNetLoad = pThroughput = 0;
        }

        protected abstract ManagedMainframeType MainframeType { get; }

        protected abstract bool ConnectInternal(PlazaConnectionType ConnectionType, string Parameters, string UserName, string WorkstationName, string Password);

        protected abstract bool DisconnectInternal();

        protected abstract int GetNumberOfRecorders();

        /// <summary>
        /// The mainframe's unique identifier, by which the driver finds it among the connected ones.
        /// </summary>
        protected internal abstract string GetIdentifier();

        /// <summary>
        /// Called when the recording state turns to Recording; its result becomes
        /// RecordingSyncStatus.
        /// </summary>
        protected internal abstract RWSyncStatus GetSyncStatusForRecording();

        protected abstract void ResolveConflictsInternal(PlazaResolveCategory Category);

        protected void RegisterConnected()
        {
            // The base Connect does not call this; the driver calls it when the mainframe is to
            // count as connected.
            m_ConfigMonitor.AddConnected(this);
        }

        protected void UnregisterConnected()
        {
            m_ConfigMonitor.RemoveConnected(this);
        }

        #region Recording states
        internal void StartRecorders()
        {
            // Iterates over a copy, so a change to m_Recorders during the loop cannot break the
            // enumeration. No result is collected: a recorder whose OnRecordingStart or start
            // command fails keeps its previous acquisition state while the others start.
            foreach (IDrvCtrlRecorder recorder in m_Recorders.ToArray())
                ((RecorderBase)recorder).StartAcquisition();
        }

        internal void UpdateRecordingState(Recording_State newState)
        {
            // Only Off and Recording act here; any other state leaves the recorders and the sync
            // status unchanged.
            if (newState == Recording_State.Off)
            {
                foreach (IDrvCtrlRecorder recorder in m_Recorders.ToArray())
                    ((RecorderBase)recorder).StopAcquisition();
            }
            else if (newState == Recording_State.Recording)
            {
                // Captured once when recording begins; WriteTimeSyncStatusIntoRecording overwrites
                // it on later changes.
                RecordingSyncStatus = GetSyncStatusForRecording();
            }
        }

        protected void WriteTimeSyncStatusIntoRecording(PlazaMasterTmbSyncStatus SyncStatus)
        {
            // Only OK maps to OK; every other status, not supported included, is written as
            // unsynced.
            RecordingSyncStatus = SyncStatus == PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusOK ? RWSyncStatus.rwEcrpSyncStatusOK : RWSyncStatus.rwEcrpSyncStatusUnsynced;
        }
        #endregion

        #region Polling
        /// <summary>
        /// One round of the poll thread: the mainframe, then each channel of its recorders.
        /// </summary>
        void IPollClient.Poll()
        {
            // The mainframe is polled before its channels, so in the same round the channel polls
            // come after whatever PollInternal updated.
            PollInternal();
            foreach (IDrvCtrlRecorder recorder in m_Recorders.ToArray())
            {
                // Each recorder's channel list is copied too; channels added or removed during a
                // round are picked up on the next round.
                foreach (ChannelBase channel in ((RecorderBase)recorder).m_Channels.ToArray())
                    channel.Poll();
            }
        }

        protected abstract void PollInternal();
        #endregion

        #region Settings
        /// <summary>
        /// The master timebase's defaults, then each recorder's and channel's.
        /// </summary>
        protected void InitDefaultSettings()
        {
            // Starts from the stored values, so an override of GetDefaultMasterTMBSettings that
            // sets only some items leaves the others as they were.
            PlazaMasterTmbMode mode = m_MasterTmbMode.Value;
            PlazaMasterTmbSyncSource source = m_MasterTmbSyncSource.Value;
            PlazaMasterTmbSyncStatus status = m_MasterTmbSyncStatus.Value;
            PlazaMasterSlaveMode masterSlave = m_MasterTmbMasterSlaveMode.Value;
            int modeConflict = 0, sourceConflict = 0, statusConflict = 0, masterSlaveConflict = 0;
            GetDefaultMasterTMBSettings(ref mode, ref modeConflict, ref source, ref sourceConflict, ref status, ref statusConflict, ref masterSlave, ref masterSlaveConflict);
            // Mask 0 is passed; FireMasterTmbSettingsChanged stores all four values and conflicts
            // regardless of it.
            FireMasterTmbSettingsChanged(0, mode, modeConflict, source, sourceConflict, status, statusConflict, masterSlave, masterSlaveConflict);
            // Recorders are reset after the mainframe, and each recorder resets its own channels
            // in turn.
            foreach (IDrvCtrlRecorder recorder in m_Recorders.ToArray())
                ((RecorderBase)recorder).InitDefaultSettings();
        }

        /// <summary>
        /// Before stored settings are applied: the recorders and channels take them as a reload.
        /// </summary>
        protected virtual void PreLoad()
        {
            // Each recorder keeps the flag until its own PostLoad clears it.
            foreach (IDrvCtrlRecorder recorder in m_Recorders.ToArray())
                ((RecorderBase)recorder).ReloadingSettings = true;
        }

        protected abstract void ReadCommonSettings(ref string Name, ref int NameConflict, ref int Year, ref int YearConflict, ref int Day, ref int DayConflict, ref double Time, ref int TimeConflict, ref string Password, ref int PasswordConflict);

        /// <summary>
        /// The base keeps no copy of the common settings; the driver writes them to the hardware.
        /// </summary>
        protected virtual void WriteCommonSettings(PlazaMfCommonSettingItem Mask, ref string Name, ref int NameConflict, ref int Year, ref int YearConflict, ref int Day, ref int DayConflict, ref double Time, ref int TimeConflict, ref string Password, ref int PasswordConflict)
        {
        }

        protected abstract void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);

        protected abstract void ReadBatteryPowerSettings(ref bool AutoPowerEnabled, ref int AutoPowerEnabledConflict, ref bool AutoChargeEnabled, ref int AutoChargeEnabledConflict);

        protected abstract void ReadExtClockSettings(PlazaExtClockSelect ClockSelect, ref string UnitsName, ref int UnitsNameConflict, ref double UnitsScaling, ref int UnitsScalingConflict, ref double ClockScaling, ref int ClockScalingConflict, ref double ClockOffset, ref int ClockOffsetConflict, ref PlazaExtClockDeBounceFilterTime ClockDeBounceFilterTime, ref int ClockDeBounceFilterTimeConflict);

        protected abstract void ReadTopDeadCenterSettings(ref bool Enable, ref int EnableConflict, ref int PulseSelect, ref int PulseSelectConflict, ref bool UseQualifier, ref int UseQualifierConflict);

        protected abstract void ReadNetworkSettings(ref string NetworkName, ref int NetworkNameConflict, ref bool UseDHCP, ref int UseDHCPConflict, ref string IpAddress, ref int IpAddressConflict, ref string IpMask, ref int IpMaskConflict, ref string DefaultGateway, ref int DefaultGatewayConflict, ref string MacAddress, ref int MacAddressConflict);

        /// <summary>
        /// The base keeps no copy of the network settings; the driver writes them to the hardware.
        /// </summary>
        protected virtual void WriteNetworkSettings(PlazaNetworkSettingsItem Mask, ref string NetworkName, ref int NetworkNameConflict, ref bool UseDHCP, ref int UseDHCPConflict, ref string IpAddress, ref int IpAddressConflict, ref string IpMask, ref int IpMaskConflict, ref string DefaultGateway, ref int DefaultGatewayConflict, ref string MacAddress, ref int MacAddressConflict)
        {
        }

        protected abstract void ReadMasterTmbSettings(ref PlazaMasterTmbMode Mode, ref int ModeConflict, ref PlazaMasterTmbSyncSource SyncSource, ref int SyncSourceConflict, ref PlazaMasterTmbSyncStatus SyncStatus, ref int SyncStatusConflict, ref PlazaMasterSlaveMode MasterSlaveMode, ref int MasterSlaveModeConflict);

        /// <summary>
        /// Stores the items in Mask (the sync source is the one item the contract numbers).
        /// </summary>
        protected virtual void WriteMasterTmbSettings(PlazaMasterTmbSettingsItem Mask, ref PlazaMasterTmbMode Mode, ref int ModeConflict, ref PlazaMasterTmbSyncSource SyncSource, ref int SyncSourceConflict, ref PlazaMasterTmbSyncStatus SyncStatus, ref int SyncStatusConflict, ref PlazaMasterSlaveMode MasterSlaveMode, ref int MasterSlaveModeConflict)
        {
            // Only the sync source and its conflict are stored; the mode, sync status and
            // master/slave mode passed in are not kept by the base.
            if (MaskBitSet((int)Mask, m_MasterTmbSyncSource.Mask))
            {
                m_MasterTmbSyncSource.Value = SyncSource;
                m_MasterTmbSyncSource.Conflict = SyncSourceConflict;
            }
        }

        protected virtual void GetDefaultMasterTMBSettings(ref PlazaMasterTmbMode MasterTmbMode, ref int MasterTmbModeConflict, ref PlazaMasterTmbSyncSource MasterTmbSyncSource, ref int MasterTmbSyncSourceConflict, ref PlazaMasterTmbSyncStatus MasterTmbSyncStatus, ref int MasterTmbSyncStatusConflict, ref PlazaMasterSlaveMode MasterTmbMasterSlaveMode, ref int MasterTmbMasterSlaveModeConflict)
        {
            MasterTmbMode = PlazaMasterTmbMode.PlazaMasterTmbModeFreeRun;
            MasterTmbSyncSource = PlazaMasterTmbSyncSource.PlazaMasterTmbAuto;
            // The base default is unsynced, not the not-supported value the field starts with, so
            // InitDefaultSettings changes the stored status.
            MasterTmbSyncStatus = PlazaMasterTmbSyncStatus.PlazaMasterTmbSyncStatusUnsynced;
            MasterTmbMasterSlaveMode = PlazaMasterSlaveMode.PlazaMasterSlaveModeMaster;
            MasterTmbModeConflict = MasterTmbSyncSourceConflict = MasterTmbSyncStatusConflict = MasterTmbMasterSlaveModeConflict = 0;
        }

        /// <summary>
        /// Sets the stored master timebase settings.
        /// </summary>
        protected void SetMasterTmbSettings(int Mask, PlazaMasterTmbMode Mode, PlazaMasterTmbSyncSource SyncSource, PlazaMasterTmbSyncStatus SyncStatus, PlazaMasterSlaveMode MasterSlaveMode)
        {
            // Mask is not consulted; all four values are replaced.
            m_MasterTmbMode.Value = Mode;
            m_MasterTmbSyncSource.Value = SyncSource;
            m_MasterTmbSyncStatus.Value = SyncStatus;
            m_MasterTmbMasterSlaveMode.Value = MasterSlaveMode;
        }

        /// <summary>
        /// Announces the master timebase settings. The mainframe event contract declares no events,
        /// so the stored settings take them and nothing is raised.
        /// </summary>
        protected void FireMasterTmbSettingsChanged(int Mask, PlazaMasterTmbMode Mode, int ModeConflict, PlazaMasterTmbSyncSource SyncSource, int SyncSourceConflict, PlazaMasterTmbSyncStatus SyncStatus, int SyncStatusConflict, PlazaMasterSlaveMode MasterSlaveMode, int MasterSlaveModeConflict)
        {
            SetMasterTmbSettings(Mask, Mode, SyncSource, SyncStatus, MasterSlaveMode);
            // Conflicts are set after the values, and SetMasterTmbSettings does not touch them, so
            // only this path records all four conflicts.
            m_MasterTmbMode.Conflict = ModeConflict;
            m_MasterTmbSyncSource.Conflict = SyncSourceConflict;
            m_MasterTmbSyncStatus.Conflict = SyncStatusConflict;
            m_MasterTmbMasterSlaveMode.Conflict = MasterSlaveModeConflict;
        }

        /// <summary>
        /// The stored PTP settings, each with its status.
        /// </summary>
        protected virtual void ReadPTPSettings(ref bool SlaveOnly, ref int SlaveOnlyStatus, ref int Domain, ref int DomainStatus, ref int Accuracy, ref int AccuracyStatus,
            ref int SyncInterval, ref int SyncIntervalStatus, ref bool IPV6, ref int IPV6Status, ref PlazaPtpRole ptpRole, ref int ptpRoleStatus,
            ref string MacAddress, ref int MacAddressStatus, ref PlazaPtpMethod ptpMethod, ref int ptpMethodStatus, ref bool AccurateClockRequired, ref int AccurateClockRequiredStatus,
            ref int MasterClockClass, ref int MasterClockClassStatus, ref PlazaPtpAccurateClockStatus AccurateClockStatus, ref int AccurateClockStatusStatus)
        {
            // Each setting's Conflict is reported as its status.
            SlaveOnly = m_PTP_SlaveOnly.Value; SlaveOnlyStatus = m_PTP_SlaveOnly.Conflict;
            Domain = m_PTP_Domain.Value; DomainStatus = m_PTP_Domain.Conflict;
            Accuracy = m_PTP_Accuracy.Value; AccuracyStatus = m_PTP_Accuracy.Conflict;
            SyncInterval = m_PTP_SyncInterval.Value; SyncIntervalStatus = m_PTP_SyncInterval.Conflict;
            IPV6 = m_PTP_IPV6.Value; IPV6Status = m_PTP_IPV6.Conflict;
            ptpRole = m_PTP_Role.Value; ptpRoleStatus = m_PTP_Role.Conflict;
            MacAddress = m_PTP_MacAddress.Value; MacAddressStatus = m_PTP_MacAddress.Conflict;
            ptpMethod = m_PTP_Method.Value; ptpMethodStatus = m_PTP_Method.Conflict;
            AccurateClockRequired = m_PTP_AccurateClockRequired.Value; AccurateClockRequiredStatus = m_PTP_AccurateClockRequired.Conflict;
            MasterClockClass = m_PTP_MasterClockClass.Value; MasterClockClassStatus = m_PTP_MasterClockClass.Conflict;
            AccurateClockStatus = m_PTP_AccurateClockStatus.Value; AccurateClockStatusStatus = m_PTP_AccurateClockStatus.Conflict;
        }

        /// <summary>
        /// Stores the PTP settings whose bits are in Mask.
        /// </summary>
        protected void SetPTPSettingsEx(int Mask, bool SlaveOnly, int Domain, int Accuracy, int SyncInterval, bool IPV6, PlazaPtpRole ptpRole, string MacAddress,
            PlazaPtpMethod ptpMethod, bool AccurateClockRequired, int MasterClockClass, PlazaPtpAccurateClockStatus AccurateClockStatus)
        {
            // Each setting is written only when MaskBitSet accepts Mask together with that
            // setting's own bit; the others keep their values. Conflicts are not changed on this
            // path.
            Store(m_PTP_SlaveOnly, Mask, SlaveOnly);
            Store(m_PTP_Domain, Mask, Domain);
            Store(m_PTP_Accuracy, Mask, Accuracy);
            Store(m_PTP_SyncInterval, Mask, SyncInterval);
            Store(m_PTP_IPV6, Mask, IPV6);
            Store(m_PTP_Role, Mask, ptpRole);
            Store(m_PTP_MacAddress, Mask, MacAddress);
            Store(m_PTP_Method, Mask, ptpMethod);
            Store(m_PTP_AccurateClockRequired, Mask, AccurateClockRequired);
            Store(m_PTP_MasterClockClass, Mask, MasterClockClass);
            Store(m_PTP_AccurateClockStatus, Mask, AccurateClockStatus);
        }

        static void Store<T>(Setting<T> setting, int mask, T value)
        {
            // Only the value is replaced; the setting's Conflict is left as it was.
            if (MaskBitSet(mask, setting.Mask))
                setting.Value = value;
        }

        protected abstract void GetIntegerCapabilities(Mainframe_IntCaps caps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList);

        protected abstract void GetDoubleCapabilities(Mainframe_DoubleCaps dblCaps, out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList);

        protected abstract void GetStringCapabilities(Mainframe_StringCaps strCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList);

        protected abstract void GetBooleanCapabilities(Mainframe_BooleanCaps boolCaps, out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList);
        #endregion
    }
}
