/*
 * Adapts one Common API channel and its single signal to the Perception driver's channel model.
 * The many Read…Settings overrides fill their ref arguments with fixed defaults; only the enabled
 * flag, name and user units come from the Common API objects. Most capability queries answer
 * "unsupported", and GetIntegerCapabilities marks a set of settings as app-optional with an open
 * range. For acquisition, PrepareAcquisition caches the sample interval and adds the signal to the
 * measurement. GetData then pulls the latest buffer through the sync or async path chosen by
 * ChannelType and stamps it with UTC time. StopAcquisition removes the signal again; a shared
 * counter tracks how many signals are currently added.
 */
using System;
using System.Diagnostics;

using Perception.Driver.Base;
using PNRFRecordingWriter;
using Perception.Win32;


namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// DrvChannel is the Common API specific implementation of a RecorderBase Channel
    /// </summary>
    public class DrvChannel : ChannelBase
    {
        #region Data members

        /// <summary>
        /// Created and started by StartAcquisitionTime and set back to null by
        /// ResetAcquisitionTime.
        /// </summary>
        private Stopwatch m_TimeSinceLastSample; // only used to compute relative start time of async measurements
        /// <summary>
        /// Set to true only after AddToMeasurement returns without throwing. It stops
        /// PrepareAcquisition from adding the signal twice, and both data readers return nothing
        /// while it is false.
        /// </summary>
        private bool m_bRecordingPrepped; // is channel prepared for acquisition by having called m_Signal.AddToMeasurement()
        /// <summary>
        /// Backing field for ChannelEnabled; a new channel starts enabled.
        /// </summary>
        protected bool m_Enabled = true;
        /// <summary>
        /// Common API channel looked up once in the constructor; supplies IsSynchronous, Enabled,
        /// Name and the signal list.
        /// </summary>
        protected Perception.CommonApi.APIWrapper.Interfaces.IChannel m_Channel;
        /// <summary>
        /// Index given by the creator and used to fetch the channel from the recorder.
        /// </summary>
        protected int m_ChannelIndex;
        /// <summary>
        /// Always 0, so every channel is bound to the first signal of its Common API channel.
        /// </summary>
        private int m_SignalIndex;
        private int m_RecorderIndex;

        /// <summary>
        /// Same object as the base-class recorder but kept with its concrete type, so the mainframe
        /// device and recorder Index can be reached without casts.
        /// </summary>
        private DrvRecorder m_CommonRecorder;
        /// <summary>
        /// First signal of m_Channel, cached at construction; used for the sample rate, user units,
        /// adding to and removing from the measurement, and async reads.
        /// </summary>
        private Perception.CommonApi.APIWrapper.Interfaces.ISignal m_Signal;
        /// <summary>
        /// Seconds per sample, 1 / sample rate, set in PrepareAcquisition and passed into every
        /// sync and async block. For example, 2000 Hz gives 0.0005 s.
        /// </summary>
        private double m_dSampleInterval;
        /// <summary>
        /// Cleared on each successful entry into PrepareAcquisition's try block and set by the
        /// first async buffer that yields a block.
        /// </summary>
        private bool m_bFirstAsyncSampleReceived;

        #endregion // Data members

        #region Construction/Destruction

        /// <summary>
        /// Protected, so only derived channel types construct it. The recorder must already expose
        /// this channel index, and the channel must have at least one signal, or the lookups below
        /// fail.
        /// </summary>
        protected DrvChannel(DrvRecorder recorder, int channelIndex) : base(recorder)
        {
            // Debug-only check; in a release build a null recorder surfaces as an exception on the
            // RecorderIndex access below instead.
            Debug.Assert(recorder != null);

            m_SignalIndex = 0; // currently always single signal per channel
            m_ChannelIndex = channelIndex;
            m_RecorderIndex = recorder.RecorderIndex;
            // The lookup happens before m_Signal is read, because the signal is taken from this
            // channel's Signals list.
            m_Channel = recorder.GetChannel(channelIndex);
            m_Signal = m_Channel.Signals[m_SignalIndex];

            m_CommonRecorder = recorder;
        }

        #endregion // Construction/Destruction

        #region Access to Parents

        /// <summary>
        /// Gives derived classes the concrete recorder type without going through the base class.
        /// </summary>
        protected DrvRecorder CommonApiRecorder { get { return m_CommonRecorder; } }

        #endregion // Access to Parents

        #region ChannelType

        /// <summary>
        /// Synchronous Common API channels report as analog; every other channel reports as
        /// peak/valley. GetData uses this value to choose between the sync and async read paths.
        /// </summary>
        public override RWChannelType ChannelType
        {
            get
            {
                if (m_Channel.IsSynchronous)
                    return RWChannelType.rtAnalog;
                else
                    return RWChannelType.rtPeakValley;
            }
        }

        #endregion ChannelType

        #region Settings Access

        /// <summary>
        /// Alarms are reported as off, with placeholder levels of 1.0 and 2.0 and no trigger
        /// direction; every conflict flag is 0.
        /// </summary>
        protected override void ReadAlarmSettings(ref PerceptionDriver.PlazaAlarmMode AlarmMode,
            ref int ModeConflict,
            ref double PrimaryLevel, ref int PrimaryLevelConflict,
            ref double SecondaryLevel, ref int SecondaryLevelConflict,
            ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict,
            ref int ChannelSelect, ref int ChannelSelectConflict)
        {
            AlarmMode = PerceptionDriver.PlazaAlarmMode.amAlarmOff;
            ModeConflict = 0;
            PrimaryLevel = 1.0;
            PrimaryLevelConflict = 0;
            SecondaryLevel = 2.0;
            SecondaryLevelConflict = 0;
            Direction = PerceptionDriver.PlazaTriggerDirection.tdNeither;
            DirectionConflict = 0;
            ChannelSelect = 0;
            ChannelSelectConflict = 0;
        }

        /// <summary>
        /// Dates come back as DateTime.MinValue and lab names as empty strings, each with conflict
        /// 0.
        /// </summary>
        protected override void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict,
            ref DateTime VerificationDate, ref int VerificationDateConflict,
            ref string CalibrationLab, ref int CalibrationLabConflict,
            ref string VerificationLab, ref int VerificationLabConflict)
        {
            // NOTE: No common API calibration information support 
            CalibrationDate = DateTime.MinValue;
            CalibrationDateConflict = 0;
            VerificationDate = DateTime.MinValue;
            VerificationDateConflict = 0;
            CalibrationLab = string.Empty;
            CalibrationLabConflict = 0;
            VerificationLab = string.Empty;
            VerificationLabConflict = 0;
        }

        /// <summary>
        /// Only the physical name carries data, built by FormatPhysicalName; serial number, type
        /// and software version are empty strings.
        /// </summary>
        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict,
            ref string SerialNumber, ref int SerialNumberConflict,
            ref string Type, ref int TypeConflict,
            ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            PhysicalName = FormatPhysicalName();
            PhysicalNameConflict = 0;
            SerialNumber = string.Empty;
            SerialNumberConflict = 0;
            Type = string.Empty;  // NOTE: v1 driver channel logging returns sensor type here, so I'd suspect that this setting is named "SensorType", not "Type"
            TypeConflict = 0;
            SoftwareVersion = string.Empty;
            SoftwareVersionConflict = 0;
        }

        /// <summary>
        /// Returns the same values as ReadInfoSettings: the formatted physical name and empty
        /// strings for the rest.
        /// </summary>
        protected override void ReadFTCollectionInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict,
            ref string SerialNumber, ref int SerialNumberConflict,
            ref string Type, ref int TypeConflict,
            ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            PhysicalName = FormatPhysicalName();
            PhysicalNameConflict = 0;
            SerialNumber = string.Empty;
            SerialNumberConflict = 0;
            Type = string.Empty;
            TypeConflict = 0;
            SoftwareVersion = string.Empty;
            SoftwareVersionConflict = 0;
        }

        /// <summary>
        /// Amplifier power and output are reported as disabled and the power status as unknown.
        /// </summary>
        protected override void ReadPowerControlsettings(ref bool AmplifierPowerEnabled, ref int AmplifierPowerEnabledConflict,
            ref bool AmplifierOutEnabled, ref int AmplifierOutEnabledConflict,
            ref PerceptionDriver.PlazaChPowerStatus PowerStatus, ref int PowerStatusConflict)
        {
            AmplifierPowerEnabled = false;
            AmplifierPowerEnabledConflict = 0;
            AmplifierOutEnabled = false;
            AmplifierOutEnabledConflict = 0;
            PowerStatus = PerceptionDriver.PlazaChPowerStatus.plazaUnknown;
            PowerStatusConflict = 0;
        }

        /// <summary>
        /// The pulse detector is reported as off with a zero window.
        /// </summary>
        protected override void ReadPulseDetectorSettings(ref PerceptionDriver.PlazaPulseDetectorMode DetectorMode, ref int DetectorModeConflict,
            ref double PulseDetectorWindow, ref int PulseDetectorWindowConflict)
        {
            DetectorMode = PerceptionDriver.PlazaPulseDetectorMode.Off;
            DetectorModeConflict = 0;
            PulseDetectorWindow = 0.0;
            PulseDetectorWindowConflict = 0;
        }

        /// <summary>
        /// The repeat timer is reported as off, with zero window, hold-off and occurrence count.
        /// </summary>
        protected override void ReadRepeatTimerSettings(ref PerceptionDriver.PlazaTimerMode TimerMode, ref int TimerModeConflict,
            ref double TimerWindowStart, ref int TimerWindowStartConflict,
            ref double TimerWindowWidth, ref int TimerWindowWidthConflict,
            ref double EventHoldOffTime, ref int EventHoldOffTimeConflict,
            ref int EventOccurrences, ref int EventOccurrencesConflict
            )
        {
            TimerMode = PerceptionDriver.PlazaTimerMode.ptmModeOff;
            TimerModeConflict = 0;
            TimerWindowStart = 0.0;
            TimerWindowStartConflict = 0;
            TimerWindowWidth = 0.0;
            TimerWindowWidthConflict = 0;
            EventHoldOffTime = 0.0;
            EventHoldOffTimeConflict = 0;
            EventOccurrences = 0;
            EventOccurrencesConflict = 0;
        }
        
        /// <summary>
        /// Auto-balancing is reported as disabled with a zero balance value and a not-balanced
        /// status.
        /// </summary>
        protected override void ReadBridgeBalancingSettings(ref bool AutoBalancingEnabled, ref int AutoBalancingEnabledConflict,
            ref double BalanceValue, ref int BalanceValueConflict,
            ref int GroupBalanceSelection, ref int GroupBalanceSelectionConflict,
            ref PerceptionDriver.PlazaBalanceStatus BalanceStatus, ref int BalanceStatusConflict)
        {
            AutoBalancingEnabled = false;
            AutoBalancingEnabledConflict = 0;
            BalanceValue = 0.0;
            BalanceValueConflict = 0;
            GroupBalanceSelection = 0;
            GroupBalanceSelectionConflict = 0;
            BalanceStatus = PerceptionDriver.PlazaBalanceStatus.plazaBalanceNotBalanced;
            BalanceStatusConflict = 0;
        }

        /// <summary>
        /// Every shunt and auto-cal flag is false and every numeric value 0; source and status are
        /// fixed enum members.
        /// </summary>
        protected override void ReadBridgeCalibrationSettings(ref bool InternalShuntUsed, ref int InternalShuntUsedConflict,
            ref double ShuntValue, ref int ShuntValueConflict,
            ref PerceptionDriver.PlazaCalibrationSource CalibrationSource, ref int CalibrationSourceConflict,
            ref double ShuntDeflection, ref int ShuntDeflectionConflict,
            ref bool ShuntAutoCalEnabled, ref int AutoCalEnabledConflict,
            ref int GroupCalSelection, ref int GroupCalSelectionConflict,
            ref PerceptionDriver.PlazaCalibrationStatus CalibrationStatus, ref int CalibrationStatusConflict
            )
        {
            InternalShuntUsed = false;
            InternalShuntUsedConflict = 0;
            ShuntValue = 0.0;
            ShuntValueConflict = 0;
            CalibrationSource = PerceptionDriver.PlazaCalibrationSource.csCalibratorExtSource;
            CalibrationSourceConflict = 0;
            ShuntDeflection = 0.0;
            ShuntDeflectionConflict = 0;
            ShuntAutoCalEnabled = false;
            AutoCalEnabledConflict = 0;
            GroupCalSelection = 0;
            GroupCalSelectionConflict = 0;
            CalibrationStatus = PerceptionDriver.PlazaCalibrationStatus.plazaNoInternetReferenceUsed;
            CalibrationStatusConflict = 0;
        }

        /// <summary>
        /// Fixed bridge defaults: every numeric value is 0 except NominalValueUnitsScaling, which
        /// is 1.0. The values are assigned first and all twelve conflict flags afterwards.
        /// </summary>
        protected override void ReadBridgeSetupSettings(ref double OverallSensitivity, ref int OverallSensitivityConflict,
            ref PerceptionDriver.PlazaCompletionType CompletionType, ref int CompletionTypeConflict,
            ref PerceptionDriver.PlazaBridgeSetupMode SetupMode, ref int SetupModeConflict,
            ref double GaugeFactor, ref int GaugeFactorConflict,
            ref double BridgeFactor, ref int BridgeFactorConflict,
            ref double NominalValue, ref int NominalValueConflict,
            ref double Sensitivity, ref int SensitivityConflict,
            ref double SensorResistance, ref int SensorResistanceConflict,
            ref double CompletionResistance, ref int CompletionResistanceConflict,
            ref bool ElasticModulusUsed, ref int ElasticModulusUsedConflict,
            ref double ElasticModulus, ref int ElasticModulusConflict,
            ref double NominalValueUnitsScaling, ref int NominalValueUnitsScalingConflict
            )
        {
            OverallSensitivity = 0.0;
            CompletionType = PerceptionDriver.PlazaCompletionType.ctClosedBridge;
            SetupMode = PerceptionDriver.PlazaBridgeSetupMode.smGaugeFactorAndPoissonRatio;
            GaugeFactor = 0.0;
            BridgeFactor = 0.0;
            NominalValue = 0.0;
            Sensitivity = 0.0;
            SensorResistance = 0.0;
            CompletionResistance = 0.0;
            ElasticModulusUsed = false;
            ElasticModulus = 0.0;
            NominalValueUnitsScaling = 1.0;

            OverallSensitivityConflict = 0;
            CompletionTypeConflict = 0;
            SetupModeConflict = 0;
            GaugeFactorConflict = 0;
            BridgeFactorConflict = 0;
            NominalValueConflict = 0;
            SensitivityConflict = 0;
            SensorResistanceConflict = 0;
            CompletionResistanceConflict = 0;
            ElasticModulusUsedConflict = 0;
            ElasticModulusConflict = 0;
            NominalValueUnitsScalingConflict = 0;
        }


        /// <summary>
        /// Unlike most readers here, this one takes live values from the Common API channel for the
        /// enabled state and the name.
        /// </summary>
        protected override void ReadCommonSettings(CommonChannelSettingsBlock settingsBlock)
        {
            // The mode is always reported as non-plug-and-play.
            settingsBlock.Mode.Value = PerceptionDriver.PlazaScMode.scModeNonPlugAndPlay;
            settingsBlock.Mode.Conflict = 0;

            // The chained assignment copies the channel's Enabled value into both Enabled and
            // SamplingEnabled, so the two always match.
            settingsBlock.SamplingEnabled.Value = settingsBlock.Enabled.Value = m_Channel.Enabled;
            settingsBlock.SamplingEnabled.Conflict = settingsBlock.Enabled.Conflict = 0;

            // NOTE: Driver V1 returns ID for Channel name, so providing it here for Perception V1 -> V2 settings import compatibility
            if (string.IsNullOrEmpty(m_Channel.Name))
                settingsBlock.Name.Value = FormatPhysicalName();
            else
                settingsBlock.Name.Value = m_Channel.Name;
            // A channel with a null or empty Common API name gets the FormatPhysicalName string
            // instead.
            settingsBlock.Name.Conflict = 0;


            // NOTE: settingsBlock.SignalConditionerType.Value comes first as much of the other settings access functions
            // use ApplyInputModule_ExpandCapabilities & m_Channel.SignalConditionerType
            settingsBlock.SignalConditionerType.Value = (int) PerceptionDriver.PlazaScSignalConditionerType.scTypeStrainEtc;
            // The conditioner type is always reported as strain etc., cast to int because the
            // setting stores an integer.
            settingsBlock.SignalConditionerType.Conflict = 0;
        }


        /// <summary>
        /// Input coupling is reported as AC and signal coupling as amplified; period, reference
        /// level and impedance are 0.
        /// </summary>
        protected override void ReadCouplingSettings(ref PerceptionDriver.PlazaInputCoupling InCoupling, ref int InCouplingConflict,
            ref PerceptionDriver.PlazaSignalCoupling SigCoupling, ref int SigCouplingConflict,
            ref double MeasuringPeriod, ref int PeriodConflict,
            ref double ReferenceLevel, ref int RefLevelConflict,
            ref double Impedance, ref int ImpedanceConflict,
            ref double InputCapacityLow, ref int InputCapacityLowConflict,
            ref double InputCapacityHigh, ref int InputCapacityHighConflict)
        {
            // NOTE: Replace these with proper calls to m_Signal functions when make signal coupling separate group, and expose capabilities 
            InCoupling = PerceptionDriver.PlazaInputCoupling.icACCoupled; // default
            // Each conflict flag in this method is 0.
            InCouplingConflict = 0;
            SigCoupling = PerceptionDriver.PlazaSignalCoupling.sgcAmplified; // default
            SigCouplingConflict = 0;
            MeasuringPeriod = 0.0;
            PeriodConflict = 0;
            ReferenceLevel = 0.0;
            RefLevelConflict = 0;
            Impedance = 0.0;
            ImpedanceConflict = 0;
        }

        /// <summary>
        /// Excitation is reported as a disabled DC source with zero voltage and current.
        /// </summary>
        protected override void ReadExcitationSettings(ref bool Enable, ref int EnableConflict,
            ref PerceptionDriver.PlazaExcitationType Type, ref int TypeConflict,
            ref double Voltage, ref int VoltageConflict,
            ref double Current, ref int CurrentConflict)
        {
            Enable = false;
            EnableConflict = 0;
            Type = PerceptionDriver.PlazaExcitationType.etDC;
            TypeConflict = 0;
            Voltage = 0.0;
            VoltageConflict = 0;
            Current = 0.0;
            CurrentConflict = 0;
        }

        /// <summary>
        /// The filter is reported with fixed type and mode, tracking ratios of 1.0 and zero cut-off
        /// frequencies.
        /// </summary>
        protected override void ReadFilterSettings(ref PerceptionDriver.PlazaFilterType Type, ref int TypeConflict,
            ref PerceptionDriver.PlazaFilterMode Mode, ref int ModeConflict,
            ref double TrackingRatio, ref int TrackingRatioConflict,
            ref double Frequency, ref int FrequencyConflict,
            ref double TrackingRatioLow, ref int TrackingRatioLowConflict,
            ref double FrequencyLow, ref int FrequencyLowConflict
            )
        {
            Type = PerceptionDriver.PlazaFilterType.ftM5Hardware;
            TypeConflict = 0;
            Mode = PerceptionDriver.PlazaFilterMode.cfAmp;
            ModeConflict = 0;
            TrackingRatio = 1.0;
            TrackingRatioConflict = 0;
            Frequency = 0.0;
            FrequencyConflict = 0;
            TrackingRatioLow = 1.0;
            TrackingRatioLowConflict = 0;
            FrequencyLow = 0.0;
            FrequencyLowConflict = 0;
        }

        /// <summary>
        /// A fixed range of 0 to 100000 is reported for both the requested and the actual bounds,
        /// with zero offset and gain.
        /// </summary>
        protected override void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict,
           ref double LowerValue, ref int LowerValueConflict,
           ref double ActualUpperValue, ref int ActualUpperValueConflict,
           ref double ActualLowerValue, ref int ActualLowerValueConflict,
           ref double Span, ref int SpanConflict,
           ref double Offset, ref int OffsetConflict,
           ref double Gain, ref int GainConflict,
           ref bool VariableGain, ref int VariableGainConflict
           )
        {
            UpperValue = 100000.0;
            UpperValueConflict = 0;
            LowerValue = 0.0;
            LowerValueConflict = 0;
            ActualUpperValue = 100000.0;
            ActualUpperValueConflict = 0;
            ActualLowerValue = 0.0;
            ActualLowerValueConflict = 0;
            // Derived from the two bounds set above: 100000 - 0 = 100000.
            Span = UpperValue - LowerValue;
            SpanConflict = 0;
            Offset = 0.0;
            OffsetConflict = 0;
            Gain = 0.0;
            GainConflict = 0;
            VariableGain = false;
            VariableGainConflict = 0;
        }

        /// <summary>
        /// Type K with a Celsius scale is reported, each with conflict 0.
        /// </summary>
        protected override void ReadThermoCoupleSettings(ref PerceptionDriver.PlazaThermoCoupleType Type, ref int TypeConflict,
            ref PerceptionDriver.PlazaThermoCoupleScale Scale, ref int ScaleConflict)
        {
            Type = PerceptionDriver.PlazaThermoCoupleType.ePlazaThermoCoupleType_K; // default is meant to stand in for signal unit celcius when converted. our default unit selection is degrees C
            TypeConflict = 0;
            Scale = PerceptionDriver.PlazaThermoCoupleScale.Celsius;
            ScaleConflict = 0;
        }
        /// <summary>
        /// A single resistor is reported, with conflict 0.
        /// </summary>
        protected override void ReadResistanceSettings(ref PerceptionDriver.PlazaResistanceType Type, ref int TypeConflict)
        {
            Type = PerceptionDriver.PlazaResistanceType.rtSingleResistor;
            TypeConflict = 0;
        }

        /// <summary>
        /// Scaling is the identity: multiplier 1.0 and offset 0.0. The units shown to the user are
        /// the signal's Y unit.
        /// </summary>
        protected override void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict, 
            ref double Offset, ref int OffsetConflict,
            ref string UserUnits, ref int UserUnitsConflict)
        {
            Multiplier = 1.0;
            MultiplierConflict = 0;
            Offset = 0.0;
            OffsetConflict = 1; // default no access
            // Read from the cached signal on every call, so a unit change in the Common API shows
            // on the next read.
            UserUnits = m_Signal.YUnit;
            UserUnitsConflict = 0;
        }

        /// <summary>
        /// The body is empty, so every ref argument keeps whatever value the caller passed in.
        /// </summary>
        protected override void ReadTestSignalSettings(ref PerceptionDriver.PlazaTestSignalType Type, ref int TypeConflict,
            ref PerceptionDriver.PlazaTestSignalMode Mode, ref int ModeConflict,
            ref double Frequency, ref int FrequencyConflict,
            ref double Amplitude, ref int AmplitudeConflict,
            ref double Offset, ref int OffsetConflict
            )
        {
        }

        /// <summary>
        /// The body is empty, so trigger mode, levels, direction, hysteresis, window and channel
        /// selection all keep the caller's values.
        /// </summary>
        protected override void ReadTriggerLevels(ref PerceptionDriver.PlazaTriggerMode TriggerMode, ref int ModeConflict,
            ref double PrimaryLevel, ref int PrimaryLevelConflict,
            ref double SecondaryLevel, ref int SecondaryLevelConflict,
            ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict,
            ref double Hysteresis, ref int HysteresisConflict,
            ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict,
            ref double DeltaTimeTriggerWindow, ref int DeltaTimeTriggerWindowConflict,
            ref int ChannelSelect, ref int ChannelSelectConflict)
        {
        }

        /// <summary>
        /// Reports a strain-gauge sensor from a sensor file, with TEDS auto-detect and enable both
        /// true and no linearization.
        /// </summary>
        protected override void ReadSensorSettings(ref string Name, ref int NameConflict,
            ref PerceptionDriver.PlazaSensorType SensorType, ref int SensorTypeConflict,
            ref PerceptionDriver.PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict,
            ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict,
            ref bool EnableTEDS, ref int EnableTEDSConflict,
            ref PerceptionDriver.PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict,
            ref Array LinearizationData, ref int LinearizationDataConflict,
            ref PerceptionDriver.PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {
            Name = string.Empty;
            NameConflict = 0;
            SensorType = PerceptionDriver.PlazaSensorType.stStrainGauge; // default
            SensorTypeConflict = 0;
            SensorDataSource = PerceptionDriver.PlazaSensorDataSource.sdSensorFile;
            SensorDataSourceConflict = 0;
            AutoDetectTEDS = true;
            AutoDetectTEDSConflict = 0;
            EnableTEDS = true;
            EnableTEDSConflict = 0;
            LinearizationType = PerceptionDriver.PlazaLinearizationType.None;
            LinearizationTypeConflict = 0;
            // An empty double array, not null, so callers can read its length without a null
            // check.
            LinearizationData = new double[0];
            // I'm guessing there is no real way to support this in Common API and just returning an array in this manner matches the driver v1 logging code
            LinearizationDataConflict = 0;
            // The sensor status is always reported as disconnected.
            sensorStatus = PerceptionDriver.PlazaSensorStatus.Disconnected;
            sensorStatusConflict = 0;
        }
        #endregion // Settings Access

        #region Capabilities

        /// <summary>
        /// Zero stands for an unknown width.
        /// </summary>
        protected override int GetADCConverterBitWidth()
        {
            return 0; // unknown, API does not expose this
        }

        /// <summary>
        /// Double-array capabilities are filled through the integer "unsupported" helper; this
        /// override has no other logic.
        /// </summary>
        protected override void GetDoubleArrayCapabilities(AnalogChannel_DblArrCaps dblArrCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
        }

        /// <summary>
        /// The helper first fills every out value with the unsupported answer. Only the settings
        /// listed in the switch are then overwritten, so any other enum value keeps that answer.
        /// </summary>
        protected override void GetIntegerCapabilities(AnalogChannel_IntCaps AnalogChannel_IntCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);

            switch (AnalogChannel_IntCaps)
            {
                case AnalogChannel_IntCaps.avChAmpRange:
                case AnalogChannel_IntCaps.avChAmpUnit:
                case AnalogChannel_IntCaps.avChAmpUnitMode:
                case AnalogChannel_IntCaps.avChAutoBalanceMode:
                case AnalogChannel_IntCaps.avChAutoCalibrationMode:
                case AnalogChannel_IntCaps.avChBalanceConductMode:
                case AnalogChannel_IntCaps.avChBridgeConfig:
                case AnalogChannel_IntCaps.avChCalibratorSource:
                case AnalogChannel_IntCaps.avChExchangeCalibValue:
                case AnalogChannel_IntCaps.avChExcitationLowerLimit:
                case AnalogChannel_IntCaps.ExcitationType:
                case AnalogChannel_IntCaps.avChExcitationUpperLimit:
                case AnalogChannel_IntCaps.FilterType:
                case AnalogChannel_IntCaps.avChFilterOrder:
                case AnalogChannel_IntCaps.CouplingInput:
                case AnalogChannel_IntCaps.avChPulseDetectorMode:
                case AnalogChannel_IntCaps.avChRepeatTimerMode:
                case AnalogChannel_IntCaps.avChResistorType:
                case AnalogChannel_IntCaps.avChSensorCalRetries:
                case AnalogChannel_IntCaps.avChSensorType:
                case AnalogChannel_IntCaps.CouplingSignal:
                case AnalogChannel_IntCaps.ThermoCoupleScale:
                case AnalogChannel_IntCaps.ThermoCoupleType:
                case AnalogChannel_IntCaps.avChTriggerDirection:
                case AnalogChannel_IntCaps.TriggerMode:
                    // Each listed setting is app-optional and accepts any int from int.MinValue to
                    // int.MaxValue in steps of 1; null lists mean no fixed set of allowed values.
                    Usage = PerceptionDriver.PlazaSettingUsage.suAppOptional;
                    iLower = int.MinValue; iUpper = int.MaxValue; iStepSize = 1; iValueList = null; iValueUsageList = null;
                    break;
            }
        }
        
        /// <summary>
        /// Every double capability is reported as unsupported.
        /// </summary>
        protected override void GetDoubleCapabilities(AnalogChannel_DoubleCaps dblCaps, out PerceptionDriver.PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PerceptionDriver.PlazaEntryEnabled[] dValueUsageList)
        {
            GetUnsupportedDoubleCapabilities(out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
        }

        /// <summary>
        /// Every string capability is reported as unsupported.
        /// </summary>
        protected override void GetStringCapabilities(AnalogChannel_StringCaps strCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PerceptionDriver.PlazaEntryEnabled[] strValueUsageList)
        {
            GetUnsupportedStringCapabilities(out Usage, out iLower, out iUpper, out strValueList, out strValueUsageList);
        }

        /// <summary>
        /// Every boolean capability is reported as unsupported.
        /// </summary>
        protected override void GetBooleanCapabilities(AnalogChannel_BooleanCaps boolCaps, out PerceptionDriver.PlazaSettingUsage Usage, out bool[] bValueList, out PerceptionDriver.PlazaEntryEnabled[] bValueUsageList)
        {
            GetUnsupportedBooleanCapabilities(out Usage, out bValueList, out bValueUsageList);
        }

        #endregion // Capabilities

        #region Internal Acquisition-related methods

        /// <summary>
        /// Subscribes to monitor data
        /// </summary>
        /// <returns> MonitorDataBase type instance if the recorder writes Monitor files (ex. SCDACS R8IU), Else Null is returned</returns>
        protected override MonitorDataBase SubscribeMonitorDataInternal(int MMPairsPerBuffer, double TimePerBuffer, PerceptionDriver.PlazaMoniTgMode TgMode, double TimeShift, PerceptionDriver.PlazaMoniDataMode MonitorMode, int ReductionFactor)
        {
            // Only live monitor mode builds a MonitorData for this channel with the caller's
            // buffer parameters; any other mode returns null.
            if (MonitorMode == PerceptionDriver.PlazaMoniDataMode.mdDataLive)
                return new MonitorData(this, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor);
            return null;  // not supporting mdDataInMemory
        }

        /// <summary>
        /// Empty, so polling has no effect on this channel; data is pulled through GetData instead.
        /// </summary>
        protected override void PollInternal()
        {
        }

        /// <summary>
        /// The name is "Ch " followed by the helper's text for the recorder Index and then this
        /// channel's index. D1 sets a minimum of one digit and adds no padding, so an index of 12
        /// appears as "12".
        /// </summary>
        protected virtual string FormatPhysicalName()
        {
            // channel name format should be: <Module><channelindex> e.g. "Ch001"
            return "Ch " + CommonHelper.GetNameFromNumber(m_CommonRecorder.Index) + string.Format("{0:D1}", GetIndex());
        }

        /// <summary>
        /// Get sample rate for this channel, based on its settings
        /// </summary>
        /// <param name="bHighRate">Whether to use the high armed sample rate if this is
        /// a Peak/Valley channel</param>
        /// <returns></returns>
        internal virtual double GetSampleRate(bool bHighRate)
        {
            // This implementation returns the signal's rate for either value of bHighRate;
            // overrides may take the flag into account.
            return m_Signal.Samplerate;
        }

        /// <summary>
        /// Prepares channel for acquisition/
        /// </summary>
        /// <remarks>Can be called multiple times. After a call to StopAcquisition() a new call to PrepareAcquisition()
        /// is idempotent</remarks>
        /// <returns>true if prepare succeeds, false otherwise. Common API does not support this type of error notification</returns>
        internal bool PrepareAcquisition()
        {
            // A repeated call after a successful prepare returns true at once. The signal is not
            // added a second time and the shared counter is not increased again.
            if (m_bRecordingPrepped) // nothing to do
                return true;

            try
            {
                // Cleared before anything can throw, so every fresh prepare starts the async path
                // without a first sample.
                m_bFirstAsyncSampleReceived = false;

                // The interval is cached here so every block built later uses the same spacing.
                // For example, 500 Hz gives 0.002 s. A rate of 0 gives positive infinity, since
                // double division does not throw.
                double sampleRate = GetSampleRate(true);
                m_dSampleInterval = 1.0 / sampleRate;

                // it is here that the device is finally configured for upcoming use
                m_Signal.AddToMeasurement();

                // This shared static counter rises only after AddToMeasurement returns, so a
                // failed add is never counted.
                DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement++;
                m_bRecordingPrepped = true;
            }
            catch (Exception excp)
            {
                // Any exception, whether from the rate, the add or the counter, is reported
                // through the assert helper. Prepare then returns false instead of throwing.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(excp);
                m_bRecordingPrepped = false;
            }

            return m_bRecordingPrepped;
        }

        /// <summary>
        /// Unprepares channel for acquisition/
        /// </summary>
        /// <remarks>Common API does not provide a means to unprepare it. Signal.RemoveFromMeasurement() sets the device
        /// state to BeingConfigured so this method keeps track of "software" state. PrepareAcquisition() can be called
        /// multiple times in succession without calling this method to reach the same final device state.
        /// </remarks>
        internal void StopAcquisition()
        {
            // Runs even if the channel was never prepared; the counter clamp below keeps such a
            // call from driving the count negative.
            try
            {
                // set the device into the "BeingConfigured" state
                m_Signal.RemoveFromMeasurement();
                // The counter is decreased only when RemoveFromMeasurement returns normally.
                DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement--;
                // Clamps at zero. For example, a count of 0 becomes -1 after the decrement and is
                // set back to 0.
                DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement = Math.Max(0, DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement);
            }
            catch (Exception excp)
            {
                // can get here if device is already unplugged, or due to excp if device is in state == "BeingConfigured", nothing to do here
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(excp);
            }

            // Cleared even when removal threw, so the next PrepareAcquisition tries
            // AddToMeasurement again, and both data readers return nothing until then.
            m_bRecordingPrepped = false;
        }

        /// <summary>
        /// Retrieves new data if any exists, in the appopriate AsyncDataBlock or SyncDataBlock format
        /// </summary>
        /// <returns>DataBlocks if data exists, null otherwise. Note that error backchannel comm is through exceptions</returns>
        internal DataBlock[] GetData()
        {
            // The result is null whenever the chosen path finds no usable buffer.
            DataBlock[] resultBlocks;

            // Peak/valley means the Common API channel is not synchronous, so its data comes with
            // per-sample timestamps.
            if (ChannelType == RWChannelType.rtPeakValley)
            {
                resultBlocks = GetLastAsyncData();
                return resultBlocks;
            }

            // Analog (synchronous) channels take the evenly spaced path, which relies on the
            // cached sample interval.
            resultBlocks = GetLastSyncData();
            return resultBlocks;
        }

        /// <summary>
        /// Turns the latest raw buffer into a SyncDataBlock stamped with both relative and absolute
        /// time. It returns null when the raw read reports no usable data.
        /// </summary>
        private SyncDataBlock[] GetLastSyncData()
        {
            double[] data = null;

            int sampleCount = 0;
            double startTimeRelative, endTimeRelative;
            if (!GetLastSyncData(out startTimeRelative, out endTimeRelative, out sampleCount, out data))
                return null;

            // The absolute start is the measurement start in seconds since 2000 plus the buffer's
            // relative start. For example, 1000.0 + 2.5 gives 1002.5 s, which the helper converts
            // to a DateTime.
            DateTime blockStartTimeUTC = CommonHelper.ConvertTimeInSecondsSince2000ToDateTime(
                WCommonApiFactory.Instance.CommonApiEnvironment.MeasurementStartUTCTime() + startTimeRelative);

            // The channel Index and the cached interval let the block place each sample at start +
            // n × interval.
            SyncDataBlock syncBlock = new SyncDataBlock(Index, startTimeRelative, endTimeRelative, m_dSampleInterval, blockStartTimeUTC);
            syncBlock.SetData(data);

            // The block goes through the time-jump check, and that call's array is returned
            // directly.
            return TimeJumpHandler.CheckForTimeJumpsWithinBlock(syncBlock);
        }


        /// <summary>
        /// Retreive data from an analog channel
        /// </summary>
        /// <param name="StartTimeRelative">time(sec) from the acquisition start event to the start of this buffer</param>
        /// <param name="EndTimeRelative">on return, time(sec) from the acquisition starte vent to end of this buffer</param>
        /// <param name="SampleCount">on return, the number of samples in this buffer</param>
        /// <returns>true if data present, false otherwise</returns>
        private bool GetLastSyncData(out double StartTimeRelative, out double EndTimeRelative, out int SampleCount, out double[] data)
        {
            // Every out value is set first, so early returns leave NaN times, a count of -1 and
            // null data.
            StartTimeRelative = double.NaN; EndTimeRelative = double.NaN; SampleCount = -1;
            data = null;

            // Nothing is read before preparation or after StopAcquisition.
            if (!m_bRecordingPrepped) // avoid the asserts
                return false;

            Perception.CommonApi.APIWrapper.Interfaces.IMeasurementValues values = null;
            try
            {
                // Reads signal index 0, the same index the constructor used for m_Signal, but
                // through a fresh lookup on the channel.
                values = m_Channel.Signals[0].GetValues();
            }
            catch (Exception excp)
            {
                // means device is unplugged
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(excp); // never ignore any exceptions
                // An exception is treated like an empty buffer: it is reported through the assert
                // helper and the method returns false.
                return false;
            }

            if (values == null) // can happen if device was unplugged
                return false;

            // An empty buffer yields false, so GetData returns null rather than an empty block.
            if (values.Count <= 0)
                return false;

            // It looks like there are situations where count is greater than zero, but both StartTime & EndTime are NaN, not going to
            // assume the rest of this buffer data is valid in that particular situation
            if (double.IsNaN(values.StartTime) || double.IsNaN(values.EndTime))
                return false;

            // An overrun is only reported through the info assert; the buffer is still returned.
            percLib32.PERC_ASSERT_INFO(values.OverrunOccured == false, "GetLastSyncData::OverrunOccured");

            // Only after all checks pass are the outputs copied from the Common API buffer, with
            // times in seconds relative to measurement start.
            StartTimeRelative = values.StartTime;
            EndTimeRelative = values.EndTime;
            SampleCount = values.Count;
            data = values.Values;

            return true;
        }

        /// <summary>
        /// Async counterpart of GetLastSyncData. It builds an AsyncDataBlock from values plus
        /// timestamps, and returns null for every case in which the sync path returns false.
        /// </summary>
        private AsyncDataBlock[] GetLastAsyncData()
        {
            // As in the sync path, no read happens while the signal is not part of a measurement.
            if (!m_bRecordingPrepped)  // avoid the asserts
                return null;

            Perception.CommonApi.APIWrapper.Interfaces.IMeasurementValues values = null;
            try
            {
                // Reads through the cached m_Signal rather than a fresh lookup on the channel.
                values = m_Signal.GetValues();
            }
            catch (Exception excp)
            {
                // means device is unplugged
               percLib32.PERC_ASSERT_FAILURE_EXCEPTION(excp);
               // An exception is reported through the assert helper and yields null, so GetData
               // returns nothing for this poll.
               return null;
            }

            if (values == null) // can happen if device was unplugged
                return null;

            // As in the sync path, a buffer with a NaN start time yields no block, since that
            // start cannot be converted to UTC.
            if (values.Count <= 0)
                return null;

            // Only StartTime is checked for NaN here, because only the start is needed for the UTC
            // stamp; a NaN EndTime passes into the block unchanged.
            if (double.IsNaN(values.StartTime))
                return null;

            // An overrun is only reported; the data is still passed on.
            percLib32.PERC_ASSERT_INFO(values.OverrunOccured == false, "GetLastAsyncData::OverrunOccured");


            // in this Common API situation, we can't assume anything about the relative timing of different
            // channels, so can only set Start and End times based on what we know about our own channel
            double startTimeRel = values.StartTime;
            // The end time is taken as reported, without any check.
            double endTimeRel = values.EndTime;

            // derive absolute start time of this buffer from the measurement start time
            double absoluteTimeOfBufferStart = startTimeRel + WCommonApiFactory.Instance.CommonApiEnvironment.MeasurementStartUTCTime();
            // For example, a measurement start of 500.0 s and a relative start of 0.25 give 500.25
            // s since 2000 before conversion.
            DateTime bufferStartTimeUTC = CommonHelper.ConvertTimeInSecondsSince2000ToDateTime(absoluteTimeOfBufferStart);

            // Becomes true on the first async block after each prepare and stays true until the
            // next PrepareAcquisition clears it.
            if (!m_bFirstAsyncSampleReceived)
            {
                m_bFirstAsyncSampleReceived = true;
            }

            // The cached interval is passed even though async samples carry their own timestamps.
            AsyncDataBlock asyncBlock = new AsyncDataBlock(Index, startTimeRel, endTimeRel, m_dSampleInterval, bufferStartTimeUTC);
            // Values and TimeStamps are handed over as a pair, so entry n of each belongs to the
            // same sample.
            asyncBlock.SetData(values.Values, values.TimeStamps);

            // As in the sync path, the result of the time-jump check is what GetData returns.
            return TimeJumpHandler.CheckForTimeJumpsWithinBlock(asyncBlock);
        }

        /// <summary>
        /// Each call replaces any previous stopwatch with a new one started from zero.
        /// </summary>
        internal virtual void StartAcquisitionTime()
        {
            m_TimeSinceLastSample = new Stopwatch();
            m_TimeSinceLastSample.Start();
        }

        /// <summary>
        /// Drops the stopwatch; a later StartAcquisitionTime creates a new one.
        /// </summary>
        internal virtual void ResetAcquisitionTime()
        { m_TimeSinceLastSample = null; }

        /// <summary>
        /// Virtual so derived channels can change how the flag is stored. The base version only
        /// reads and writes m_Enabled and does not touch the Common API channel.
        /// </summary>
        protected virtual bool ChannelEnabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>
        /// Pushes this channel to the mainframe device by assigning its sensor.
        /// </summary>
        protected void UpdateChannelInCommonAPI()
        {
            // While the base class reports that settings are reloading, nothing is sent to the
            // device.
            if (ReloadingSettings()) return;

            m_CommonRecorder.CommonMainframe.Device.AssignSensor(m_Channel);
        }

        /// <summary>
        /// Exposes the Common API channel object that was fetched in the constructor.
        /// </summary>
        internal Perception.CommonApi.APIWrapper.Interfaces.IChannel Channel { get { return m_Channel; } }

        #endregion // Internal Acquisition-related methods
    }
}
