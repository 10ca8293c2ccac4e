// Stand-in for the acquisition engine (Perception.ILO): an analog channel of a simulated recorder. It samples the
// signal the simulated-hardware file gives it, clipped to its input range (offset +/- span/2), and reports the
// status of a healthy, directly connected channel (link good, power okay, no optical SFP, no batteries). A driver's
// channel keeps its input range in the driver: a change is handed to it and the range it keeps is taken back.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Perception.ILO.Engine.Simulation;
using PerceptionDriver;

namespace Perception.ILO.Engine
{
    /// <summary>
    /// Setters return early on an unchanged value (Span also on zero or less), update state, then
    /// raise their event; Enabled also notifies the recorder's group, if any, and the acquisition
    /// system's all-channels group. For a driver's channel, ReadDriverRange takes the span as upper
    /// minus lower and the offset as their midpoint, so a driver that narrows limits of 12 and 0 to
    /// 10 and 0 leaves span 10 and offset 5. SampleAt clips with these limits, turning a 12 into
    /// 10. CreateSettings writes name, enabled, span, offset and units as XML, and ApplySettings
    /// reads them back, firing the same change events and treating any Enabled value but "false" as
    /// true.
    /// </summary>
    public class CtrlChannel : IDisposable
    {
        public enum StatusType { Ok, Warning, Error }

        public delegate void ScInputRangeSettingsChangedDelegate(object sender, CtrlInputRangeSettingItem Mask, double UpperValue, double LowerValue,
            double ActualUpperValue, double ActualLowerValue, double Span, double Offset, double Gain, bool VariableGain, bool autoRangeEnabled,
            double autoRangeTime, bool signalInvert);
        public delegate void TriggerLevelSettingsChangedDelegate(object sender, CtrlChannelTriggerSettingItem Mask, CtrlChannelTriggerMode TriggerMode,
            double PrimaryLevel, double SecondaryLevel, CtrlChannelTriggerDirection Direction, double TriggerHysteresis);
        public delegate void ScUserScalingSettingsChangedDelegate(object sender, CtrlUserScalingSettingItem Mask, double Multiplier, double Offset, string UserUnits);
        public delegate void SignalConditionerCommonSettingsChangedDelegate(object sender, CtrlChannelSettingItem Mask, CtrlChannelSignalConditionerMode Mode,
            bool StorageEnabled, string Name, uint PrimaryColor, uint SecondaryColor, string UserNote1, string UserNote2, string UserNote3, string UserNote4,
            bool SamplingEnabled);
        public delegate void LinkStatusChangedDelegate(object sender, CtrlLinkStatus Status, double Quality, double CableLength);
        public delegate void TemperatureStatusChangedDelegate(object sender, double Amplifier);
        public delegate void PowerStatusChangedDelegate(object sender, CtrlPowerStatus PowerStatus, CtrlBatExternalPowerStatus ExternalPowerStatus,
            CtrlBatPowerSource PowerSource, int RemainingCapacityPercentage, int RemainTimeSeconds);
        public delegate void ReceiverSfpStatusChangedDelegate(object sender, CtrlSfpStatus Status, string strManufacturer, string strType, string strSerial,
            double dSfpTemperature, double dTxPower, double dRxPower, double dSupplyVoltage, double dWavelength);
        public delegate void SatelliteStatusChangedDelegate(object sender, CtrlSfpStatus sfpStatus, string sfpManufacturer, string sfpType, string sfpSerial,
            double sfpTemperature, double sfpTxPower, double sfpRxPower, double sfpSupplyVoltage, double sfpWavelength, string serial);
        public delegate void PowerControlSettingsChangedDelegate(object sender, CtrlChannelPowerControlSettingItem Mask, bool AmplifierPowerEnabled,
            bool AmplifierOutEnabled, CtrlChPowerStatus Status);
        public delegate void InfoSettingsChangedDelegate(object sender, CtrlChannelInfoSettingItem Mask, string Type, string PhysicalName, string Serial,
            string SoftwareVersion);
        public delegate void SatelliteChannelInfoChangedDelegate(object sender, CtrlLinkStatus LinkStatus, double LinkQuality, CtrlPowerStatus PowerStatus,
            double Temperature, string Serial, string CompanionSerial, CtrlCTPowerStatus CTPowerStatus);

        public event ScInputRangeSettingsChangedDelegate ScInputRangeSettingsChanged;
        public event TriggerLevelSettingsChangedDelegate TriggerLevelSettingsChanged;
        public event ScUserScalingSettingsChangedDelegate ScUserScalingSettingsChanged;
        public event SignalConditionerCommonSettingsChangedDelegate SignalConditionerCommonSettingsChanged;
        public event LinkStatusChangedDelegate LinkStatusChanged;
        public event TemperatureStatusChangedDelegate TemperatureStatusChanged;
        public event PowerStatusChangedDelegate PowerStatusChanged;
        public event ReceiverSfpStatusChangedDelegate ReceiverSfpStatusChanged;
        public event SatelliteStatusChangedDelegate SatelliteStatusChanged;
        public event PowerControlSettingsChangedDelegate PowerControlSettingsChanged;
        public event InfoSettingsChangedDelegate InfoSettingsChanged;
        public event SatelliteChannelInfoChangedDelegate SatelliteChannelInfoChanged;

        /// <summary>The input spans the simulated amplifier offers, in units.</summary>
        static readonly double[] s_Spans = { 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 400, 800, 1000, 2000 };

        readonly ChannelSpec m_Spec;
        double m_Span, m_Offset;
        string m_Units;
        bool m_Enabled;

        internal CtrlChannel(CtrlRecorder recorder, ChannelSpec spec, int number)
        {
            Recorder = recorder;
            m_Spec = spec;
            Number = number;
            SetDefaults();
        }

        public string Name => m_Spec.Name;
        public string PhysicalName => Recorder.PhysicalName + "." + Number.ToString(CultureInfo.InvariantCulture);
        public CtrlRecorder Recorder { get; }
        public bool IsDisposed { get; private set; }

        /// <summary>The 1-based position of the channel on its recorder.</summary>
        internal int Number { get; }

        public bool Enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                FireCommonSettings(CtrlChannelSettingItem.SamplingEnabled | CtrlChannelSettingItem.StorageEnabled);
                Recorder.Group?.FireChannelEnabledChanged(this, !value, value);
                Recorder.MainFrame.AcquisitionSystem.Groups.GroupAll.FireChannelEnabledChanged(this, !value, value);
            }
        }

        /// <summary>The full input range in units; the channel clips at offset +/- span/2.</summary>
        public double Span
        {
            get => m_Span;
            set
            {
                if (value <= 0 || value == m_Span)
                    return;
                m_Span = value;
                WriteDriverRange();
                FireInputRange(CtrlInputRangeSettingItem.Span);
            }
        }

        public string ScalingUnits
        {
            get => m_Units;
            set
            {
                if (value == null || value == m_Units)
                    return;
                m_Units = value;
                ScUserScalingSettingsChanged?.Invoke(this, CtrlUserScalingSettingItem.Units, 1, 0, m_Units);
            }
        }

        internal double Offset => m_Offset;

        /// <summary>The channel's latest sample, NaN before it first acquired.</summary>
        internal double LastValue { get; set; } = double.NaN;
        internal double UpperValue => m_Offset + m_Span / 2;
        internal double LowerValue => m_Offset - m_Span / 2;

        public CtrlChannelSignalConditionerMode SignalConditionerMode =>
            m_Spec.Units.EndsWith("C", StringComparison.Ordinal) || m_Spec.Units == "K"
                ? CtrlChannelSignalConditionerMode.ctrlChannelSignalConditionerModeTemperature
                : CtrlChannelSignalConditionerMode.DIRECT;

        public CtrlSensorStatus SensorStatus => CtrlSensorStatus.OK;

        /// <summary>Voltage for voltage and current inputs; voltage and thermo for temperature inputs.</summary>
        public AmplifierType GetSensorAmpType() =>
            SignalConditionerMode == CtrlChannelSignalConditionerMode.DIRECT ? AmplifierType.Voltage : AmplifierType.Voltage | AmplifierType.Thermo;

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlChannelCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlChannelCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlChannelCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlChannelCapabilities>.Unregister(CapabilitiesUpdater);

        /// <summary>
        /// The capabilities of a setting: the input range lists the spans (changeable while idle), the channel mode
        /// lists voltage, and current for current inputs; registered updaters may restrict them.
        /// </summary>
        public void GetCapabilities(CtrlChannelCapabilities SettingItem, out Capabilities Capabilities)
        {
            var caps = Engine.Capabilities.NotSupported;
            if (SettingItem == CtrlChannelCapabilities.icChannelMode)
            {
                var modes = m_Spec.Units == "A" ? new[] { (int)CtrlChannelMode.icVoltage, (int)CtrlChannelMode.icCurrent } : new[] { (int)CtrlChannelMode.icVoltage };
                caps = Engine.Capabilities.List(CtrlSettingUsage.CtrlSettingUsage_Idle, CtrlSettingType.CtrlSettingType_Int, modes);
            }
            else if (SettingItem == CtrlChannelCapabilities.icSensorList)
            {
                caps = Engine.Capabilities.List(CtrlSettingUsage.CtrlSettingUsage_Idle, CtrlSettingType.CtrlSettingType_String, new[] { "Generic" });
            }
            else if ((SettingItem & CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_INPUT_RANGE) != 0
                || SettingItem == CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_INPUT_RANGE)
            {
                caps = Engine.Capabilities.List(CtrlSettingUsage.CtrlSettingUsage_Idle, CtrlSettingType.CtrlSettingType_Float, s_Spans.Cast<object>().ToArray());
            }
            Capabilities = CapabilityUpdaters<CtrlChannelCapabilities>.Apply(SettingItem, this, caps);
        }

        public void GetSensorSettings(CtrlChannelSensorSettingItem Item, ref string SensorUniqueId, ref CtrlChannelSensorType SensorType,
            ref CtrlChannelSensorDataSource DataSource, ref bool SensorLibIDFound, ref bool SensorXferFcnIDFound,
            ref CtrlChannelLinearizationType LinearizationType, ref double[] LinearizationCoefficients, ref CtrlSensorStatus ExpirationStatus)
        {
            SensorUniqueId = string.Empty;
            SensorType = m_Spec.Units == "A" ? CtrlChannelSensorType.ctrlSensorType_Current
                : SignalConditionerMode == CtrlChannelSignalConditionerMode.DIRECT ? CtrlChannelSensorType.ctrlSensorType_Voltage : CtrlChannelSensorType.ctrlSensorType_Temperature;
            DataSource = CtrlChannelSensorDataSource.ctrlSensorSource_Generic;
            SensorLibIDFound = SensorXferFcnIDFound = false;
            LinearizationType = CtrlChannelLinearizationType.ctrlLinearization_None;
            LinearizationCoefficients = new double[0];
            ExpirationStatus = CtrlSensorStatus.OK;
        }

        public void GetSignalConditionerCommonSettings(CtrlChannelSettingItem Item, out CtrlChannelSignalConditionerMode Mode, out bool StorageEnabled,
            out string Name, out uint PrimaryColor, out uint SecondaryColor, out string UserNote1, out string UserNote2, out string UserNote3,
            out string UserNote4, out bool SamplingEnabled)
        {
            Mode = SignalConditionerMode;
            StorageEnabled = SamplingEnabled = m_Enabled;
            Name = this.Name;
            PrimaryColor = Color;
            SecondaryColor = 0;
            UserNote1 = UserNote2 = UserNote3 = UserNote4 = string.Empty;
        }

        /// <summary>The channel's trace colour (OLE RGB), one of eight by its position.</summary>
        internal uint Color
        {
            get
            {
                uint[] colors = { 0x0000FF, 0x008000, 0xFF0000, 0x00A5FF, 0x800080, 0x808000, 0x008080, 0x000000 };
                return colors[(Number - 1) % colors.Length];
            }
        }

        #region Probe status (a directly connected channel: link good, no optical SFP, no batteries)

        public void GetLinkStatus(out CtrlLinkStatus Status, out double Quality, out double CableLength)
        {
            Status = CtrlLinkStatus.Good;
            Quality = 100;
            CableLength = 0;
        }

        public void GetReceiverSfpStatus(out CtrlSfpStatus Status, out string Manufacturer, out string Type, out string Serial, out double SfpTemperature,
            out double TxPower, out double RxPower, out double SupplyVoltage, out double Wavelength)
        {
            Status = CtrlSfpStatus.NotAvailable;
            Manufacturer = Type = Serial = string.Empty;
            SfpTemperature = TxPower = RxPower = SupplyVoltage = Wavelength = double.NaN;
        }

        public void GetSatelliteStatus(out CtrlSfpStatus Status, out string Manufacturer, out string Type, out string Serial, out double SfpTemperature,
            out double TxPower, out double RxPower, out double SupplyVoltage, out double Wavelength, out string SatelliteSerial)
        {
            GetReceiverSfpStatus(out Status, out Manufacturer, out Type, out Serial, out SfpTemperature, out TxPower, out RxPower, out SupplyVoltage, out Wavelength);
            SatelliteSerial = string.Empty;
        }

        /// <summary>The amplifier temperature in degrees Celsius: room temperature.</summary>
        public void GetTemperatureStatus(out double Amplifier)
        {
            Amplifier = 25;
        }

        public void GetBatteryStatus(int BatteryNumber, out CtrlBatAgeStatus AgeStatus, out int FullCycles, out CtrlBatChargeStatus ChargeStatus,
            out double CurrentCapacity, out double FullLearnedCapacity, out double DesignCapacity, out double Voltage, out int CurrentCycle)
        {
            AgeStatus = CtrlBatAgeStatus.Unknown;
            ChargeStatus = CtrlBatChargeStatus.Unknown;
            FullCycles = CurrentCycle = 0;
            CurrentCapacity = FullLearnedCapacity = DesignCapacity = Voltage = double.NaN;
        }

        public void GetPowerStatus(out CtrlPowerStatus PowerStatus, out CtrlBatExternalPowerStatus ExternalPowerStatus, out CtrlBatPowerSource PowerSource,
            out int RemainingCapacityPercentage, out int RemainTimeSeconds)
        {
            PowerStatus = CtrlPowerStatus.Okay;
            ExternalPowerStatus = CtrlBatExternalPowerStatus.Present;
            PowerSource = CtrlBatPowerSource.External;
            RemainingCapacityPercentage = 100;
            RemainTimeSeconds = 0;
        }

        public void GetPowerControlSettings(CtrlChannelPowerControlSettingItem Item, out bool AmplifierPowerEnabled, out bool AmplifierOutEnabled,
            out CtrlChPowerStatus Status)
        {
            AmplifierPowerEnabled = AmplifierOutEnabled = true;
            Status = CtrlChPowerStatus.Online_PowerEnabled;
        }

        public void GetSatelliteChannelInfo(out CtrlLinkStatus LinkStatus, out double LinkQuality, out CtrlPowerStatus PowerStatus, out double Temperature,
            out string Serial, out string CompanionSerial, out CtrlCTPowerStatus CTPowerStatus)
        {
            LinkStatus = CtrlLinkStatus.Good;
            LinkQuality = 100;
            PowerStatus = CtrlPowerStatus.Okay;
            Temperature = 25;
            Serial = Recorder.MainFrame.Serial + "-" + Number.ToString(CultureInfo.InvariantCulture);
            CompanionSerial = string.Empty;
            CTPowerStatus = CtrlCTPowerStatus.CTUnknown;
        }

        #endregion

        #region Samples and settings

        /// <summary>The sample at time t seconds after the start of the acquisition, clipped to the input range.</summary>
        internal double SampleAt(double t)
        {
            double value = m_Spec.ValueAt(t);
            return value > UpperValue ? UpperValue : value < LowerValue ? LowerValue : value;
        }

        internal void SetDefaults()
        {
            m_Enabled = m_Spec.Enabled;
            m_Span = m_Spec.Span;
            m_Offset = 0;
            m_Units = m_Spec.Units;
            if (m_Spec.Driver != null)
                ReadDriverRange();
        }

        internal XElement CreateSettings() =>
            new XElement("Channel", new XAttribute("Name", Name), new XAttribute("Enabled", m_Enabled),
                new XAttribute("Span", m_Span.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("Offset", m_Offset.ToString("R", CultureInfo.InvariantCulture)), new XAttribute("Units", m_Units));

        internal void ApplySettings(XElement element)
        {
            Enabled = !string.Equals((string)element.Attribute("Enabled"), "false", StringComparison.OrdinalIgnoreCase);
            Span = CtrlMainFrame.ParseDouble(element.Attribute("Span"), m_Span);
            double offset = CtrlMainFrame.ParseDouble(element.Attribute("Offset"), m_Offset);
            if (offset != m_Offset)
            {
                m_Offset = offset;
                WriteDriverRange();
                FireInputRange(CtrlInputRangeSettingItem.Offset);
            }
            ScalingUnits = (string)element.Attribute("Units") ?? m_Units;
        }

        /// <summary>
        /// For a driver's channel: hands the range's limits to the driver's channel, which may clip them, and keeps
        /// the range it then holds.
        /// </summary>
        void WriteDriverRange()
        {
            if (m_Spec.Driver == null)
                return;
            m_Spec.Driver.SetScInputRangeSettings(PlazaScMode.Normal, (int)(PlazaScInputRangeItem.PlazaScInputRangeUpperValue | PlazaScInputRangeItem.PlazaScInputRangeLowerValue),
                UpperValue, LowerValue, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, false);
            ReadDriverRange();
        }

        /// <summary>Takes the driver channel's range: its span, and its centre as the offset.</summary>
        void ReadDriverRange()
        {
            m_Spec.Driver.GetScInputRangeSettings(PlazaScMode.Normal, -1, out double upper, out _, out double lower, out _, out _, out _, out _, out _,
                out _, out _, out _, out _, out _, out _, out _, out _);
            m_Span = upper - lower;
            m_Offset = (upper + lower) / 2;
        }

        void FireInputRange(CtrlInputRangeSettingItem mask) =>
            ScInputRangeSettingsChanged?.Invoke(this, mask, UpperValue, LowerValue, UpperValue, LowerValue, m_Span, m_Offset, 1, false, false, 0, false);

        void FireCommonSettings(CtrlChannelSettingItem mask) =>
            SignalConditionerCommonSettingsChanged?.Invoke(this, mask, SignalConditionerMode, m_Enabled, Name, Color, 0,
                string.Empty, string.Empty, string.Empty, string.Empty, m_Enabled);

        #endregion

        public void Dispose()
        {
            IsDisposed = true;
        }

        public override string ToString() => PhysicalName;
    }
}
