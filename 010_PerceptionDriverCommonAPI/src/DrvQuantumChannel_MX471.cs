/*
 * Exposes one CAN channel of an MX471 as a COM-visible driver channel by wrapping the ICanChannel
 * that the connector returns for the given index. Many settings are fixed values: a sample rate of
 * 2500, the Digital channel type, Normal mode only, fixed isolation, and unsupported filters and
 * identification. The input range is read from the CAN sensor's Min and Max. Each read recomputes
 * the allowed lower and upper bounds, which GetDoubleCapabilities later reports, and fires
 * capability-change events. Writes to the input range and user scaling first overwrite the
 * caller's ref values with the hardware values, so callers always get back what the sensor holds.
 * Sensor writes are stored in the base-class setting fields, and the channel is then pushed to the
 * common API.
 */
using System;
using System.Collections.Generic;
using PNRFRecordingWriter;
using PerceptionDriver;
using Perception.Driver.Base;
using System.Runtime.InteropServices;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32;

namespace Perception.Driver.CommonAPI
{
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(PerceptionDriver._IDrvCtrlChannelEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    public class DrvQuantumChannel_MX471 : Perception.Driver.CommonAPI.DrvQXChannel
    {
        /// <summary>
        /// This is the only rate the channel accepts. The constructor forces signal 0 to it,
        /// GetSampleRate returns it, and SetSampleRate replaces any requested value with it.
        /// </summary>
        public const double SAMPLERATE = 2500.0;
        /// <summary>
        /// Reported as the step size of both input-range capabilities.
        /// </summary>
        private const double m_dStepSize = 0;
        /// <summary>
        /// These four bounds are returned by GetInputRangeLower/UpperCapabilities. They start fully
        /// open, and UpdateInputRangeCapabilities recalculates them on every input-range read.
        /// </summary>
        private double m_dMinInputRangeLowerValue = Double.MinValue;
        private double m_dMaxInputRangeLowerValue = Double.MaxValue;
        private double m_dMinInputRangeUpperValue = Double.MinValue;
        private double m_dMaxInputRangeUpperValue = Double.MaxValue;
        /// <summary>
        /// This is the minimum gap kept between lower and upper, as a fraction of the opposite
        /// bound's magnitude. For example, an upper value of 10 allows lower values up to 10 - 0.1
        /// = 9.9.
        /// </summary>
        private const double m_dDeltaPercentage = 0.01; //delta define by ourselves (1%)
        /// <summary>
        /// Fallback gap used when the percentage rule gives exactly 0, which happens when the
        /// opposite bound is 0.
        /// </summary>
        private const double m_dDeltaAbsolute = 1e-10;
        /// <summary>
        /// The CAN view of this channel. The constructor also stores it in m_Channel, so
        /// ChannelName and the CAN-specific code work on the same object.
        /// </summary>
        protected ICanChannel m_CANChannel;
        /// <summary>
        /// Never reassigned in this class, so DoHandleNoDataReceivedTimeout returns true.
        /// </summary>
        private bool m_HandleNoDataReceivedTimeout = true;

        /// <summary>
        /// The CAN channel is fetched from m_Connector, so the base constructor must already have
        /// set the connector up for this index.
        /// </summary>
        public DrvQuantumChannel_MX471(Perception.Driver.CommonAPI.DrvQXRecorder recorder, int channelIndex)
            : base(recorder, channelIndex)
        {
            m_drvQXRecorder = recorder;
            m_ChannelIndex = channelIndex;
            m_CANChannel = m_Connector.GetCanChannel(channelIndex);
            
            // ReadSensorSettings still reports AutoDetectTEDS and EnableTEDS as true; those are
            // fixed values there and are not read back from this mode.
            m_CANChannel.TEDSUsageMode = ETedsUsageMode.Ignore;
            // The rate is written only when it differs. For example, a signal at 1000 is changed
            // to 2500, while one already at 2500 is left untouched.
            if (m_CANChannel.Signals[0].Samplerate != SAMPLERATE)
            {
                m_CANChannel.Signals[0].Samplerate = SAMPLERATE;
            }

            percLib32.PERC_ASSERT_ERROR(m_CANChannel != null, "The channel is not a CAN channel");
            // m_Channel is the reference the base-level name handling uses. Pointing it at the CAN
            // channel keeps names and CAN settings on one object.
            m_Channel = m_CANChannel;
        }

        public override RWChannelType ChannelType
        {
            get
            {
                return RWChannelType.Digital;
            }
        }

        /// <summary>
        /// Returns the CAN channel's raw Enabled flag. ChannelEnabled, in contrast, uses
        /// IsActivated and also requires the recorder to be enabled.
        /// </summary>
        public bool ActiveStatus
        {
            get
            {
                return m_CANChannel.Enabled;
            }
        }

        public override bool DoHandleNoDataReceivedTimeout
        {
            get { return m_HandleNoDataReceivedTimeout; }
        }


        /// <summary>
        /// The channel counts as enabled only when it is activated and its recorder is enabled. The
        /// setter applies the same rule: setting true while m_Recorder.Enabled is false stores
        /// false in IsActivated.
        /// </summary>
        protected override bool ChannelEnabled
        {
            get
            {
                percLib32.PERC_ASSERT_ERROR(m_CANChannel != null, string.Empty);

                if (m_CANChannel == null)
                    return false;
                else
                    return m_CANChannel.IsActivated && m_Recorder.Enabled;
            }
            set
            {
                percLib32.PERC_ASSERT_ERROR(m_CANChannel != null, string.Empty);
                if (m_CANChannel != null)
                {
                    m_CANChannel.IsActivated = value && m_Recorder.Enabled;
                }
            }
        }

        protected override string ChannelName
        {
            get
            {
                percLib32.PERC_ASSERT_ERROR(m_Channel != null, string.Empty);

                if (m_Channel != null)
                    return m_Channel.Name;
                else
                    return string.Empty;
            }
            // Exceptions from renaming or from the common API update are reported through the
            // assert helper and do not reach the caller.
            set
            {
                percLib32.PERC_ASSERT_ERROR(m_Channel != null, string.Empty);
                if (m_Channel != null)
                {
                    try
                    {
                        // An empty name leaves the current name unchanged, but the channel is
                        // still pushed to the common API.
                        if (value.Length > 0)
                            m_Channel.Name = value;

                        UpdateChannelInCommonAPI();
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            }
        }
        #region Channel option trigger handling


        /// <summary>
        /// The high flag has no effect; both variants return the fixed rate.
        /// </summary>
        internal double GetSampleRate(bool high)
        {

            return SAMPLERATE;
        }

        /// <summary>
        /// When ReloadingSettings() returns false, any requested rate other than 2500 raises an
        /// assertion. In every case NewValue is then replaced by 2500, so the caller sees the fixed
        /// rate.
        /// </summary>
        internal override void SetSampleRate(bool high, ref double NewValue)
        {
            if (!ReloadingSettings())
            {
                percLib32.PERC_ASSERT_ERROR(NewValue == SAMPLERATE, $"Unexpected sample rate set for MX471. expected: {SAMPLERATE}, actual {NewValue}");
            }

            NewValue = GetSampleRate(high);
        }

        /// <summary>
        /// Returns the string form of signal 0 only when the connector and CAN channel exist, the
        /// index lies in 0 to ChannelCount - 1, and signal 0 is present. Otherwise it reports a
        /// failure and returns an empty string.
        /// </summary>
        protected string GetSignalReference()
        {
            string signalReference = string.Empty;

            if ((m_Connector != null) && (m_CANChannel != null)
                && (m_ChannelIndex >= 0) && (m_ChannelIndex < m_Connector.ChannelCount) && m_CANChannel.Signals[0] != null)
            {
                signalReference = m_CANChannel.Signals[0].ToString();
            }
            else
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unable to retrieve SignalReference! channelIndex: {0}", m_ChannelIndex));
            }

            return signalReference;
        }

        /// <summary>
        /// Sensor identification is reported as unsupported for this channel.
        /// </summary>
        protected override PlazaIdentificationMethod GetIdentificationSupported()
        {
            return PlazaIdentificationMethod.PlazaIdentMethodUnsupported;
        }
        #endregion


        public override PlazaIsolationType Isolation
        {
            get
            {
                return PlazaIsolationType.DigitalIsolated10V;
            }
        }

        /// <summary>
        /// Normal is the only mode, which matches the single-entry list in
        /// GetCommonChannelModeCapabilities.
        /// </summary>
        protected override PlazaScMode GetCommonChannelMode()
        {

            return PlazaScMode.Normal;
        }
        #region --- phyiscal name helpers ----

        /// <summary>
        /// The index is padded to three digits, so channel index 7 produces the suffix "-007" after
        /// the connector name.
        /// </summary>
        protected override string FormatPhysicalName()
        {
            return "CAN " + CommonHelper.GetNameFromNumber(GetConnectorNumber()) + "-" + GetIndex().ToString("D3");
        }
        #endregion

        /// <summary>
        /// Stores the CAN decoding parameters as properties: start bit, signal bit length, raw
        /// value format and bit sequence, with the two enums stored as ints. If reading the sensor
        /// throws, the properties already set stay, the failure is reported, and the base
        /// properties are still stored.
        /// </summary>
        protected override void StoreProperties(IRWPropertyContainer properties)
        {
            try
            {

                uint startBit = m_CANChannel.CanSensor.StartBit;
                uint signalBitLength = m_CANChannel.CanSensor.SignalLenght;
                ERawValueFormat rawValueFormat = m_CANChannel.CanSensor.RawValueFormat;
                EBitSequence bitSequence = m_CANChannel.CanSensor.BitSequence;

                properties.SetProperty(StoredProperties.StartBit, startBit);
                properties.SetProperty(StoredProperties.SignalBitLength, signalBitLength);
                properties.SetProperty(StoredProperties.QX_RawValueFormat, (int) rawValueFormat);
                properties.SetProperty(StoredProperties.EndianType, (int)bitSequence);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            base.StoreProperties(properties);
        }

        #region Used to read the settings from the hardware
        /// <summary>
        /// Null-guarded access to the CAN channel's sensor. It returns null, and ignores
        /// assignments, when there is no CAN channel.
        /// </summary>
        private ICanSensor CanSensor
        {
            get
            {
                percLib32.PERC_ASSERT_ERROR(m_CANChannel != null, "");

                if (m_CANChannel != null)
                    return m_CANChannel.CanSensor;
                else
                    return null;
            }
            set
            {
                percLib32.PERC_ASSERT_ERROR(m_CANChannel != null, "");

                if (m_CANChannel != null)
                    m_CANChannel.CanSensor = value;

            }
        }

        /// <summary>
        /// Returns the channel's current sensor object, or null if there is none.
        /// WriteSensorSettings assigns the result back to the channel when it is not null.
        /// </summary>
        private ICanSensor CreateCanSensor(string Name, PlazaSensorType sensorType, PlazaLinearizationType linearizationType, Array linearizationData)
        {
            var canSensor = this.CanSensor;
            if (canSensor == null)
                return null;

            return canSensor;
        }

        /// <summary>
        /// Polynomial is returned for every sensor, and ReadSensorSettings reports it as the
        /// linearization type.
        /// </summary>
        private PlazaLinearizationType ConvertToPlazaLinType(ICanSensor sensor)
        {
            return PlazaLinearizationType.PlazaLinearizationPolynomial;
        }

        /// <summary>
        /// The AC sensor type is returned for every sensor, and ReadSensorSettings reports it as
        /// the sensor type.
        /// </summary>
        private PlazaSensorType ConvertToPlazaSensorType(ICanSensor sensor)
        {
            return PlazaSensorType.PlazaSensorTypeAC;
        }
        #endregion

        /// <summary>
        /// The sensor status read from the device is always Installed.
        /// </summary>
        protected override PlazaSensorStatus GetSensorStatusFromQX()
        {

            return PlazaSensorStatus.PlazaSensorStatusInstalled;
        }

        protected override void GetSensorStatusCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
        }

        #region Settings blocks
        /// <summary>
        /// Filter settings are neither read nor written here, so all ref arguments come back
        /// unchanged.
        /// </summary>
        protected override void ReadFilterSettings(ref PlazaFilterType Type, ref int TypeConflict, ref PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict)
        {
        }

        protected override void WriteFilterSettings(PlazaScFilterItem Mask, ref PlazaFilterType Type, ref int TypeConflict, ref PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict)
        {
        }
        #endregion // settings blocks
        protected override void FillFilterLists()
        {
        }

        #region --- Properties for reading settings from hardware ---
        /// <summary>
        /// The base fills every field first, and only Type is replaced with the fixed model string.
        /// </summary>
        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            base.ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict, ref SerialNumber, ref SerialNumberConflict, ref Type, ref TypeConflict, ref SoftwareVersion, ref SoftwareVersionConflict);
            Type = "MX471";
        }

        /// <summary>
        /// The name is the sensor's Identifier converted to text; every other field is a fixed
        /// value with conflict 0. CanSensor is dereferenced directly, so this requires the channel
        /// to have a sensor.
        /// </summary>
        protected override void ReadSensorSettings(ref string Name, ref int NameConflict, ref PlazaSensorType SensorType, ref int SensorTypeConflict, ref PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict, ref bool EnableTEDS, ref int EnableTEDSConflict, ref PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref Array LinearizationData, ref int LinearizationDataConflict, ref PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {
            Name = CanSensor.Identifier.ToString();
            NameConflict = 0;
            SensorType = ConvertToPlazaSensorType(CanSensor);
            SensorTypeConflict = 0;
            SensorDataSource = PlazaSensorDataSource.PlazaSensorDataSourceFPDB;
            SensorDataSourceConflict = 0;
            AutoDetectTEDS = true;
            AutoDetectTEDSConflict = 0;
            EnableTEDS = true;
            EnableTEDSConflict = 0;
            LinearizationType = ConvertToPlazaLinType(CanSensor);
            LinearizationTypeConflict = 0;
            // An empty array is reported as linearization data, whatever the sensor holds.
            LinearizationData = new double[0];
            LinearizationDataConflict = 0;
            sensorStatus = PlazaSensorStatus.PlazaSensorStatusInstalled;
            sensorStatusConflict = 0;
        }


        protected override void WriteSensorSettings(PlazaSensorSettingItem Mask, ref string Name, ref int NameConflict, ref PlazaSensorType SensorType, ref int SensorTypeConflict, ref PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConlfict, ref bool EnableTEDS, ref int EnableTEDSConlfict, ref PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref Array LinearizationData, ref int LinearizationDataConflict, ref PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {
            // The base write runs first; then each item set in Mask is copied into the matching
            // base-class setting field.
            base.WriteSensorSettings(Mask, ref Name, ref NameConflict, ref SensorType, ref SensorTypeConflict, ref SensorDataSource, ref SensorDataSourceConflict, ref AutoDetectTEDS, ref AutoDetectTEDSConlfict, ref EnableTEDS, ref EnableTEDSConlfict, ref LinearizationType, ref LinearizationTypeConflict, ref LinearizationData, ref LinearizationDataConflict, ref sensorStatus, ref sensorStatusConflict);

            // Only name, type, linearization type, linearization data and status mark the sensor
            // as changed. A mask holding only EnableTeds, for example, stores EnableTEDS and skips
            // the sensor reassignment.
            bool sensorChanged = false;

            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingName))
            {
                m_SensorName.Value = Name;
                m_SensorName.Conflict = NameConflict;
                sensorChanged = true;
            }
            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingType))
            {
                m_SensorType.Value = SensorType;
                m_SensorType.Conflict = SensorTypeConflict;
                sensorChanged = true;
            }
            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingDataSource))
            {
                m_SensorDataSource.Value = SensorDataSource;
                m_SensorDataSource.Conflict = SensorDataSourceConflict;
            }
            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingAutoDetectTeds))
            {
                m_AutoDetectTEDS.Value = AutoDetectTEDS;
                m_AutoDetectTEDS.Conflict = AutoDetectTEDSConlfict;
            }
            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingEnableTeds))
            {
                m_EnableTEDS.Value = EnableTEDS;
                m_EnableTEDS.Conflict = EnableTEDSConlfict;
            }

            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingLinearizationType))
            {
                m_SensorLinearizationType.Value = LinearizationType;
                m_SensorLinearizationType.Conflict = LinearizationTypeConflict;
                sensorChanged = true;
            }
            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingLinearizationData))
            {
                m_SensorLinearizationData.Value = LinearizationData;
                m_SensorLinearizationData.Conflict = LinearizationDataConflict;
                sensorChanged = true;
            }
            if (BitIsSet((int)Mask, (int)PlazaSensorSettingItem.PlazaSensorSettingSensorStatus))
            {
                m_SensorStatus.Value = sensorStatus;
                m_SensorStatus.Conflict = sensorStatusConflict;
                sensorChanged = true;
            }

            // When a sensor item changed, the current sensor object is assigned back to the
            // channel. An exception from that assignment is reported, and the common API update
            // below still runs.
            ICanSensor sensor = null;
            if (sensorChanged)
            {
                sensor = CreateCanSensor(m_SensorName.Value, m_SensorType.Value, m_SensorLinearizationType.Value, m_SensorLinearizationData.Value);
            }

            if (sensor != null)
            {
                try
                {
                    CanSensor = sensor;
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }
            }

            // Runs for every mask, including one that changes nothing.
            UpdateChannelInCommonAPI();
        }

        /// <summary>
        /// Write "InputRange" settings to hardware
        /// </summary>
        protected override void WriteInputRangeSettings(PlazaScInputRangeItem Mask, ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict)
        {
            //Read current InputRangeSetting from hardware, wirte above setting, then send back to hardware
            ReadInputRangeSettings(ref UpperValue, ref UpperValueConflict, ref LowerValue, ref LowerValueConflict, ref ActualUpperValue, ref ActualUpperValueConflict, ref ActualLowerValue, ref ActualLowerValueConflict, ref Span, ref SpanConflict, ref Offset, ref OffsetConflict, ref Gain, ref GainConflict, ref VariableGain, ref VariableGainConflict);

            //Update the InputRange Capabilities
            UpdateInputRangeCapabilities();

            //--------- Write to hardware --------
            //Update and fire CAComponentChange
            base.WriteInputRangeSettings(Mask, ref UpperValue, ref UpperValueConflict, ref LowerValue, ref LowerValueConflict, ref ActualUpperValue, ref ActualUpperValueConflict, ref ActualLowerValue, ref ActualLowerValueConflict, ref Span, ref SpanConflict, ref Offset, ref OffsetConflict, ref Gain, ref GainConflict, ref VariableGain, ref VariableGainConflict);

            // Before this point the ref values were overwritten by the hardware read, and that
            // read also recomputed the capability bounds. The base write therefore receives the
            // sensor's range, not the caller's. If any of these eight input-range items is in the
            // mask, a settings-changed event is raised for Normal mode.
            if (MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt) || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt)
                || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeUpperValue) || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeLowerValue)
                || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeGain) || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeVariableGain)
                || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeActualLowerValue) || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeActualUpperValue))
            {
                // Whichever item triggered it, the event carries the whole input-range group as
                // its filter.
                PlazaScModeFilterItem mask = PlazaScModeFilterItem.PlazaScModeFilterInputRange;

                base.UpdateAndFireScInputRangeSettingsChanged(PlazaScMode.Normal, mask);
            }
        }
        /// <summary>
        /// Multiplier 1, offset 0 and zero conflicts are fixed values; only the unit text comes
        /// from the sensor's ScalingUnit. If reading that throws, UserUnits stays empty and the
        /// failure is reported.
        /// </summary>
        protected override void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict)
        {
            Multiplier = 1.0;
            MultiplierConflict = 0;
            Offset = 0.0;
            OffsetConflict = 0;
            UserUnits = string.Empty;
            UserUnitsConflict = 0;

            try
            {
                var sensorUnits = CanSensor.ScalingUnit;

                if (sensorUnits == "UserDefined" || sensorUnits == "Unknown")
                {
                    UserUnits = sensorUnits;
                }
                else
                {
                    UserUnits = sensorUnits;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Read "InputRange" settings from hardware
        /// </summary>
        protected override void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict)
        {
            // These zero defaults remain if reading the sensor throws, which then gives a span of
            // 0.
            LowerValue = 0.0;
            UpperValue = 0.0;
            UpperValueConflict = 0;
            LowerValueConflict = 0;


            try
            {
                // The sensor's Min and Max define the range.
                LowerValue = CanSensor.Min;
                UpperValue = CanSensor.Max;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            ActualUpperValue = 0;
            ActualLowerValue = 0;
            ActualUpperValueConflict = 0;
            ActualLowerValueConflict = 0;

            // Span is derived from the two values just read. For example, Min -50 and Max 150 give
            // a span of 200, reported with offset 0 and gain 1.
            Span = UpperValue - LowerValue;
            SpanConflict = 0;

            Offset = 0;
            OffsetConflict = 0;

            Gain = 1.0;
            GainConflict = 0;

            VariableGain = false;
            VariableGainConflict = 0;

            //Update the InputRange Capabilities
            UpdateInputRangeCapabilities();
        }

        /// <summary>
        /// For any ScMode and Mask, the stored settings are refreshed through
        /// _ReadInputRangeSettings. Then the full set of stored values and conflicts is returned.
        /// </summary>
        public override void GetScInputRangeSettings(PlazaScMode ScMode, int Mask, out double UpperValue, out int UpperValueConflict, out double LowerValue, out int LowerValueConflict, out double ActualUpperValue, out int ActualUpperValueConflict, out double ActualLowerValue, out int ActualLowerValueConflict, out double Span, out int SpanConflict, out double Offset, out int OffsetConflict, out double Gain, out int GainConflict, out bool VariableGain, out int VariableGainConflict)
        {
            _ReadInputRangeSettings();

            UpperValue = m_InputUpperValue.Value;
            UpperValueConflict = m_InputUpperValue.Conflict;
            LowerValue = m_InputLowerValue.Value;
            LowerValueConflict = m_InputLowerValue.Conflict;
            ActualLowerValue = m_InputActualLowerValue.Value;
            ActualLowerValueConflict = m_InputActualLowerValue.Conflict;
            ActualUpperValue = m_InputActualUpperValue.Value;
            ActualUpperValueConflict = m_InputActualUpperValue.Conflict;
            Span = m_InputSpanInVolt.Value;
            SpanConflict = m_InputSpanInVolt.Conflict;
            Gain = m_InputGain.Value;
            GainConflict = m_InputGain.Conflict;
            Offset = m_InputOffsetInVolt.Value;
            OffsetConflict = m_InputOffsetInVolt.Conflict;
            VariableGain = m_InputVariableGain.Value;
            VariableGainConflict = m_InputVariableGain.Conflict;
        }
        #endregion

        #region further writing helpers

        /// <summary>
        /// When Enabled is in the mask, activation is set through the mainframe device for this
        /// single CAN channel. It is true only if both the setting and the recorder are enabled.
        /// The base write then runs for every mask.
        /// </summary>
        protected override void WriteCommonSettings(PlazaScSettingItem Mask, CommonChannelSettingsBlock settingsBlock)
        {
            if (((int)Mask & (int)PlazaScSettingItem.Enabled) == (int)PlazaScSettingItem.Enabled)
            {
                var enable = settingsBlock.Enabled.Value && m_Recorder.Enabled;
                CommonApiRecorder.CommonMainframe.Device.SetCanChannelActivation(new System.Collections.Generic.List<IChannel>() { m_CANChannel }, enable);
            }

            base.WriteCommonSettings(Mask, settingsBlock);
        }

        /// <summary>
        /// Starts from unsupported values. The sensors list stays unsupported, and every other
        /// string capability comes from the base.
        /// </summary>
        protected override void GetStringCapabilities(AnalogChannel_StringCaps strCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList)
        {
            base.GetUnsupportedStringCapabilities(out Usage, out iLower, out iUpper, out strValueList, out strValueUsageList);
            if (strCaps != AnalogChannel_StringCaps.ACChannelStringCaps_Sensors)
            {
                base.GetStringCapabilities(strCaps, out Usage, out iLower, out iUpper, out strValueList, out strValueUsageList);
            }
        }

        /// <summary>
        /// Channel mode offers only Normal. The four filter-frequency capabilities stay
        /// unsupported, in line with the empty filter methods. All other integer capabilities come
        /// from the base.
        /// </summary>
        protected override void GetIntegerCapabilities(AnalogChannel_IntCaps intCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);

            switch (intCaps)
            {
                case AnalogChannel_IntCaps.ChannelMode:
                    GetCommonChannelModeCapabilities(ref Usage, ref iLower, ref iUpper, ref iValueList, ref iValueUsageList);
                    break;
                case AnalogChannel_IntCaps.ACChannelIntCaps_FilterFrequency:
                case AnalogChannel_IntCaps.ACChannelIntCaps_BasicFilterFrequency:
                case AnalogChannel_IntCaps.ACChannelIntCaps_BasicFilterFrequencyLow:
                case AnalogChannel_IntCaps.ACChannelIntCaps_FilterFrequencyLow:
                    break;
                default:
                    base.GetIntegerCapabilities(intCaps, out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
                    break;
            }
        }

        /// <summary>
        /// The input-range bounds come from the fields that UpdateInputRangeCapabilities maintains.
        /// Every other double capability comes from the base.
        /// </summary>
        protected override void GetDoubleCapabilities(AnalogChannel_DoubleCaps dblCaps, out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            base.GetUnsupportedDoubleCapabilities(out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);

            switch (dblCaps)
            {
                case AnalogChannel_DoubleCaps.InputRangeUpper:
                    GetInputRangeUpperCapabilities(out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
                    break;
                case AnalogChannel_DoubleCaps.InputRangeLower:
                    GetInputRangeLowerCapabilities(out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
                    break;
                default:
                    base.GetDoubleCapabilities(dblCaps, out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
                    break;
            }

        }

        /// <summary>
        /// Lower values may range from Double.MinValue up to just below the current upper value, as
        /// computed in UpdateInputRangeCapabilities.
        /// </summary>
        private void GetInputRangeLowerCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageRW;
            dStepSize = m_dStepSize;
            dValueList = null;
            dValueUsageList = null;

            dLower = m_dMinInputRangeLowerValue;
            dUpper = m_dMaxInputRangeLowerValue;
        }

        /// <summary>
        /// Upper values may range from just above the current lower value up to Double.MaxValue.
        /// </summary>
        private void GetInputRangeUpperCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageRW;
            dStepSize = m_dStepSize;
            dValueList = null;
            dValueUsageList = null;

            dLower = m_dMinInputRangeUpperValue;
            dUpper = m_dMaxInputRangeUpperValue;
        }

        /// <summary>
        /// Builds a one-entry list holding Normal, marked enabled, with lower and upper both set to
        /// 1.
        /// </summary>
        private void GetCommonChannelModeCapabilities(ref PlazaSettingUsage Usage, ref int iLower, ref int iUpper, ref int[] iValueList, ref PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageRW;
            iUpper = 1;
            iLower = 1;
            iValueList = new int[1];
            iValueUsageList = new PlazaEntryEnabled[1];
            iValueList[0] = (int)PlazaScMode.Normal;
            iValueUsageList[0] = PlazaEntryEnabled.PlazaEntryEnabled;
        }

        /// <summary>
        /// Nothing is sent to the sensor. The ref arguments are overwritten with the values
        /// ReadUserScalingSettings reports, so the caller gets back the sensor's unit and the fixed
        /// scaling.
        /// </summary>
        protected override void WriteUserScalingSettings(PlazaScUserScalingItem Mask, ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict)
        {
            ReadUserScalingSettings(ref Multiplier, ref MultiplierConflict, ref Offset, ref OffsetConflict, ref UserUnits, ref UserUnitsConflict);
        }

        #endregion//further helpers

        #region --- update Cap ----

        /// <summary>
        /// The bounds are computed from the stored m_InputUpperValue and m_InputLowerValue, not
        /// from the ref values the calling read method just filled. A capability-change event is
        /// then fired for each of the eight input-range items in Normal mode.
        /// </summary>
        private void UpdateInputRangeCapabilities()
        {
            m_dMinInputRangeLowerValue = Double.MinValue;
            // For example, upper 10 gives a lower maximum of 9.9. Upper -10 gives -10 - 0.1 =
            // -10.1, because Math.Abs keeps the gap below the bound for negative values too.
            m_dMaxInputRangeLowerValue = m_InputUpperValue.Value - Math.Abs(m_InputUpperValue.Value * m_dDeltaPercentage);

            // Upper 0 would produce a maximum of exactly 0, so -1e-10 is used to keep lower
            // strictly below it.
            if (m_dMaxInputRangeLowerValue == 0.0)
                m_dMaxInputRangeLowerValue = -m_dDeltaAbsolute;

            // For example, lower -50 gives an upper minimum of -50 + 0.5 = -49.5. Lower 0 gives
            // exactly 0, which the next check replaces with 1e-10.
            m_dMinInputRangeUpperValue = m_InputLowerValue.Value + Math.Abs(m_InputLowerValue.Value * m_dDeltaPercentage);
            m_dMaxInputRangeUpperValue = Double.MaxValue;

            if (m_dMinInputRangeUpperValue == 0.0)
                m_dMinInputRangeUpperValue = m_dDeltaAbsolute;

            // Only the lower and upper bounds are recomputed above, but an event is fired for
            // every input-range item.
            PlazaScMode mode = PlazaScMode.Normal;
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeLowerValue);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeUpperValue);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeGain);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeVariableGain);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeActualUpperValue);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PlazaScInputRangeItem.PlazaScInputRangeActualLowerValue);

        }
        #endregion // update cap

    }//class
}//namespace
