/*
 * Represents one recorder of a mainframe. It takes its 1-based Index from the mainframe's recorder
 * count when built, stores its name, group, enabled state and sample width, and owns the channels
 * the mainframe polls. MainframeBase drives it: InitDefaultSettings resets it and then its
 * channels, PreLoad sets ReloadingSettings until PostLoad clears it, and StartAcquisition and
 * StopAcquisition follow the recording states. Host reads of the common settings are filled with
 * the stored values before the driver's reader may change them. The driver supplies hardware
 * access through the abstract members.
 */
using System;
using System.Collections.Generic;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A recorder of a mainframe: its channels, its common settings (kept here), its part in an
    /// acquisition and the data blocks it hands the host. Index counts from 1 in the mainframe.
    /// </summary>
    public abstract class RecorderBase : DriverObjectBase, IDrvCtrlRecorder
    {
        /// <summary>
        /// The owning mainframe, fixed at construction.
        /// </summary>
        protected MainframeBase m_MainframeBase;
        /// <summary>
        /// Channels in order; the mainframe polls them each round and casts them to ChannelBase
        /// through this list.
        /// </summary>
        protected internal List<ChannelBase> m_Channels = new List<ChannelBase>();
        /// <summary>
        /// Set to running only by a successful StartAcquisition and reset by StopAcquisition.
        /// </summary>
        protected PlazaAcquisitionState m_AcquisitionState;

        readonly int m_nIndex;
        string m_Name = string.Empty;
        string m_GroupName = string.Empty;
        bool m_bEnabled = true;
        PlazaSampleWidth m_SampleWidth = PlazaSampleWidth.plspw32bitFloat;

        protected RecorderBase(MainframeBase mainframe)
            : base(typeof(_IDrvCtrlRecorderEvents))
        {
            m_MainframeBase = mainframe;
            // Reads the count before this recorder is added, so the first recorder gets 1. Two
            // recorders built before either is added would share an index.
            m_nIndex = mainframe.m_Recorders.Count + 1;
        }

        public int Index
        {
            get { return m_nIndex; }
        }

        public int ChannelCount
        {
            get { return m_Channels.Count; }
        }

        public bool Enabled
        {
            get { return m_bEnabled; }
        }

        /// <summary>
        /// True while stored settings are applied (from the mainframe's PreLoad to PostLoad).
        /// </summary>
        public bool ReloadingSettings { get; internal set; }

        /// <summary>
        /// Seconds between two samples at the recorder's high sampling rate.
        /// </summary>
        public double SampleInterval
        {
            get
            {
                // If the driver leaves the high rate unset, it stays NaN and so does the result.
                double high = double.NaN, low = double.NaN;
                int conflict = 0, divider = 1;
                PlazaClockSource clock = PlazaClockSource.plcsInternal;
                // One conflict variable takes all four conflicts, since only the high rate is
                // used.
                ReadTimebaseSettings(ref high, ref conflict, ref low, ref conflict, ref clock, ref conflict, ref divider, ref conflict);
                // For example, a high rate of 1000 Hz gives 0.001 s, while a rate of 0 gives
                // positive infinity.
                return 1.0 / high;
            }
        }

        public virtual bool DoHandleNoDataReceivedTimeout
        {
            // Returns true unless a driver overrides it to return false.
            get { return true; }
        }

        #region The host's contract
        public abstract int NumChannels { get; }

        public IDrvCtrlChannel GetChannel(int Index)
        {
            // Zero-based, unlike Index; an index outside the list throws
            // ArgumentOutOfRangeException.
            return m_Channels[Index];
        }

        public abstract void GetDataBlocks(out DataBlock[] blocks);

        void IDrvCtrlRecorder.GetDataBlocks(out IDrvDataBlock[] Blocks)
        {
            DataBlock[] blocks;
            GetDataBlocks(out blocks);
            // The DataBlock array is handed over through array covariance, so storing anything but
            // a DataBlock into Blocks later throws ArrayTypeMismatchException.
            Blocks = blocks;
        }

        /// <summary>
        /// The stored common settings, then what the driver reads from the hardware.
        /// </summary>
        void IDrvCtrlRecorder.ReadCommonSettingsEx(ref string Name, ref int NameConflict, ref string GroupName, ref int GroupNameConflict, ref bool Enabled, ref int EnabledConflict, ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict)
        {
            // The stored values and zero conflicts go in first, so a driver reader that sets
            // nothing still returns them.
            Name = m_Name;
            GroupName = m_GroupName;
            Enabled = m_bEnabled;
            SampleWidth = m_SampleWidth;
            NameConflict = GroupNameConflict = EnabledConflict = SampleWidthConflict = 0;
            ReadCommonSettingsEx(ref Name, ref NameConflict, ref GroupName, ref GroupNameConflict, ref Enabled, ref EnabledConflict, ref SampleWidth, ref SampleWidthConflict);
        }

        void IDrvCtrlRecorder.ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict, ref SerialNumber, ref SerialNumberConflict, ref Type, ref TypeConflict, ref SoftwareVersion, ref SoftwareVersionConflict);
        }

        void IDrvCtrlRecorder.ReadTimebaseSettings(ref double HighSamplingFrequency, ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict, ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict)
        {
            ReadTimebaseSettings(ref HighSamplingFrequency, ref HighSamplingFrequencyConflict, ref LowSamplingFrequency, ref LowSamplingFrequencyConflict, ref ClkSource, ref ClkSourceConflict, ref ExternalClockDivider, ref ExternalClockDividerConflict);
        }
        #endregion

        #region Acquisition
        /// <summary>
        /// The recorder starts acquiring when it is ready for the recording and the start command
        /// succeeds.
        /// </summary>
        internal void StartAcquisition()
        {
            // The start command is sent only after OnRecordingStart succeeds. If either step
            // fails, m_AcquisitionState keeps its previous value.
            if (OnRecordingStart() && DoControlAcquisition(PlazaAcquisitionCommand.plcmdAcqStart))
                m_AcquisitionState = PlazaAcquisitionState.plhAcquisitionRunning;
        }

        internal void StopAcquisition()
        {
            // The driver's stop runs first. The state then returns to the enum's default value,
            // whether or not anything was running.
            OnRecordingStop();
            m_AcquisitionState = default(PlazaAcquisitionState);
        }

        /// <summary>
        /// Returning false keeps StartAcquisition from sending the start command.
        /// </summary>
        protected abstract bool OnRecordingStart();

        protected abstract void OnRecordingStop();

        protected abstract bool DoControlAcquisition(PlazaAcquisitionCommand Cmd);

        protected abstract void SimultaneousExecuteInternal(ref PlazaAcquisitionState Expected, PlazaAcquisitionCommand command);
        #endregion

        #region Settings
        /// <summary>
        /// The common settings' defaults, then each channel's.
        /// </summary>
        internal void InitDefaultSettings()
        {
            int conflict = 0;
            // Defaults go straight into the stored fields; one conflict variable takes all four
            // conflicts, which are not kept.
            GetDefaultCommonSettings(ref m_Name, ref conflict, ref m_GroupName, ref conflict, ref m_bEnabled, ref conflict, ref m_SampleWidth, ref conflict);
            // Channels are reset after the recorder's own settings, over a copy of the list.
            foreach (ChannelBase channel in m_Channels.ToArray())
                channel.InitDefaultSettings();
        }

        protected virtual void GetDefaultCommonSettings(ref string CommonSettingsExName, ref int CommonSettingsExNameConflict, ref string CommonSettingsExGroupName, ref int CommonSettingsExGroupNameConflict, ref bool CommonSettingsExEnabled, ref int CommonSettingsExEnabledConflict, ref PlazaSampleWidth CommonSettingsExSampleWidth, ref int CommonSettingsExSampleWidthConflict)
        {
            // For example, the recorder with Index 3 is named "Recorder 3".
            CommonSettingsExName = "Recorder " + Index;
            CommonSettingsExGroupName = string.Empty;
            CommonSettingsExEnabled = true;
            CommonSettingsExSampleWidth = PlazaSampleWidth.plspw32bitFloat;
            CommonSettingsExNameConflict = CommonSettingsExGroupNameConflict = CommonSettingsExEnabledConflict = CommonSettingsExSampleWidthConflict = 0;
        }

        protected abstract void ReadCommonSettingsEx(ref string Name, ref int NameConflict, ref string GroupName, ref int GroupNameConflict, ref bool Enabled, ref int EnabledConflict, ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict);

        /// <summary>
        /// Stores the items in Mask (the enabled state is the one item the contract numbers).
        /// </summary>
        protected virtual void WriteCommonSettingsEx(PlazaRecCommonSettingItem Mask, ref string Name, ref int NameConflict, ref string GroupName, ref int GroupNameConflict, ref bool Enabled, ref int EnabledConflict, ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict)
        {
            // Only the enabled state is stored. Name, group name and sample width passed in are
            // not kept by the base, so the values InitDefaultSettings stored remain.
            if (MaskBitSet((int)Mask, (int)PlazaRecCommonSettingItem.plrcsiItemEnabled))
                m_bEnabled = Enabled;
        }

        protected abstract void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);

        protected abstract void ReadTimebaseSettings(ref double HighSamplingFrequency, ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict, ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict);

        /// <summary>
        /// The sampling rates live in the channels, so the base keeps no copy of them.
        /// </summary>
        protected virtual void WriteTimebaseSettings(PlazaTimebaseSettingItem Mask, ref double HighSamplingFrequency, ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict, ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict)
        {
        }

        /// <summary>
        /// After stored settings were applied.
        /// </summary>
        protected virtual void PostLoad()
        {
            // Clears the flag the mainframe's PreLoad set on this recorder.
            ReloadingSettings = false;
        }

        protected abstract void ReadStorageSettings(ref PlazaStorageMode StorageMode, ref int StorageModeConflict, ref PlazaRecordingMode RecordingMode, ref int RecordingModeConflict, ref double RecordingTimeHistory, ref int RecordingTimeHistoryConflict, ref double PostTriggerRecordingTime, ref int PostTriggerRecordingTimeConflict, ref DrvStorageRateSelection StorageRateSelection, ref int StorageRateSelectionConflict);

        protected abstract void ReadSweepSettings(ref int SweepLength, ref int LengthConflict, ref double TriggerPosition, ref int PositionConflict, ref double Delay, ref int DelayConflict, ref PlazaSweepMode Mode, ref int ModeConflict, ref bool SweepCountEnabled, ref int SweepCountEnabledConflict, ref int SweepCount, ref int SweepCountConflict, ref int SlowSweepLength, ref int SlowLengthConflict, ref double SlowTriggerPosition, ref int SlowPositionConflict, ref PlazaRecordingTriggerMode recordingTriggerMode, ref int recordingTriggerModeConflict);

        protected abstract void ReadTriggerBusSettings(ref PlazaTriggerBusMode MasterSlaveBusMode, ref int MasterSlaveBusModeConflict, ref PlazaTriggerBusMode TriggerBus1Mode, ref int TriggerBus1ModeConflict, ref PlazaTriggerBusMode TriggerBus2Mode, ref int TriggerBus2ModeConflict, ref PlazaTriggerBusMode TriggerBus3Mode, ref int TriggerBus3ModeConflict, ref bool ExternalTriggerInEnabled, ref int ExternalTriggerInModeConflict, ref bool ExternalTriggerOutEnabled, ref int ExternalTriggerOutEnabledConflict, ref bool AutoTriggerEnabled, ref int AutoTriggerEnabledConflict, ref bool AlarmOutEnabled, ref int AlarmOutEnabledConflict);

        protected abstract void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict, ref DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict);

        protected abstract void GetIntegerCapabilities(Recorder_IntCaps caps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList);

        protected abstract void GetDoubleCapabilities(Recorder_DoubleCaps dblCaps, out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList);

        protected abstract void GetStringCapabilities(Recorder_StringCaps strCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList);

        protected abstract void GetBooleanCapabilities(Recorder_BooleanCaps boolCaps, out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList);
        #endregion
    }
}
