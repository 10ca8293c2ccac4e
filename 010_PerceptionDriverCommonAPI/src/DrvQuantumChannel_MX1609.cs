/*
 * Drives a thermocouple input channel that shows temperatures in the user's chosen scale but keeps
 * its own limits in degrees Celsius. The constructor binds the channel to the recorder connector's
 * analog-in channel, and throws if the connector is not analog-in. Capability queries go through a
 * switch to helpers that report fixed values, or Celsius limits converted with ConvertUnits into
 * the scale held in m_ThermoCoupleScale. Writing an input range clips the lower and upper values
 * to m_dminDegreesC..m_dmaxDegreesC and derives span and offset from them, or derives lower and
 * upper from span and offset. Changing the scale rewrites the sensor's scaling unit and reapplies
 * the stored range in the new units. Subclasses supply the thermocouple type through
 * GetThermoCoupleType.
 */
using System;
using System.Runtime.InteropServices;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI.Enums;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Abstract base for the thermocouple channel. A subclass must implement GetThermoCoupleType,
    /// whose result is the only type offered in the capability query and the type returned by
    /// ReadThermoCoupleSettings.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDrvCtrlChannelEvents))]
    public abstract class DrvQuantumChannel_MX1609 : DrvQXChannel
    {
        /// <summary>
        /// Set once in the constructor, and also stored into the base m_Channel, so both names
        /// refer to the same channel. Its sensor holds the live scaling unit, and its IsSynchronous
        /// flag selects ChannelType.
        /// </summary>
        private IAnalogInChannel m_AnalogInChannel;

        /// <summary>
        /// Must return one fixed value. GetThermoCoupleTypeCapabilities offers it as the single
        /// enabled entry, with lower and upper both equal to it.
        /// </summary>
        internal abstract PlazaThermoCoupleType GetThermoCoupleType();

        /// <summary>
        /// Sets the Celsius limits that every range, span, offset and clipping calculation in this
        /// class is based on. The values are stored as given, with no check that Min is below Max.
        /// </summary>
        internal void SetMinMaxDegreesC(double Min, double Max)
        {
            m_dminDegreesC = Min;
            m_dmaxDegreesC = Max;
        }
        /// <summary>
        /// Default limits in °C, whatever scale the user has chosen. Conversion to the user scale
        /// happens only where they are reported.
        /// </summary>
        private double m_dminDegreesC = -100;
        private double m_dmaxDegreesC = 1300;

        /// <summary>
        /// The base constructor runs first, then the limits are set. A subclass constructor runs
        /// after this one, so it can replace the limits.
        /// </summary>
        public DrvQuantumChannel_MX1609(DrvQXRecorder recorder, int Index) : base(recorder, Index)
        {
            SetMinMaxDegreesC(-100, 1300);  //MX1609 supports at least these values.

            // Only an analog-in connector gives a usable channel. Any other connector ends
            // construction with an exception, so m_AnalogInChannel is never left null on a built
            // object.
            if (recorder.GetConnector().isAnalogInConnector())
            {
                m_AnalogInChannel = recorder.GetConnector().GetAnalogInChannel(Index);
                m_Channel = m_AnalogInChannel;
                // The channel is told to ignore TEDS before any of this class's range or scale
                // logic uses it.
                m_Channel.TEDSUsageMode = Perception.CommonApi.APIWrapper.Interfaces.Enums.ETedsUsageMode.Ignore;
            }
            else
            {
                throw new Exception("A recorder containing a connector that is not an analog in channel is passed to the MX809 constructor. This should not happen.");
            }

        }

        /// <summary>
        /// Registers four cutoff-frequency lists: Chebyshev and Butterworth, each for the 0.1–20
        /// and 0.1–600 rate bands, so the offered cutoffs depend on both filter characteristic and
        /// rate.
        /// </summary>
        protected override void FillFilterLists()
        {
            //sensor representation:
            // resolution varies depening on the range in use (this is not taken into account here):
            // Bank1: 78uV / LSB
            // Bank2: 2.1uV / LSB
            // Bank3: 39nV / LSB
            // assume we can not filter below 1 LSB (Bank 1) , but use some margin: 0.1mV

            m_FilterFrequencies.AddFrequencyList(
                LowpassFilterCharacteristic.Chebyshev,
                Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal,
                0.1, 20,
                new double[] { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0 });
            // The wider 0.1–600 band leaves out the cutoffs below 0.2 that the 0.1–20 band offers.
            m_FilterFrequencies.AddFrequencyList(
                LowpassFilterCharacteristic.Chebyshev,
                Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal,
                0.1, 600,
                new double[] { 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0 });

            //These are some test frequencies, as we are not sure about the anti aliasing filter in the MX699 module used in the test setup
            m_FilterFrequencies.AddFrequencyList(
                LowpassFilterCharacteristic.Butterworth,
                Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal,
                0.1, 20,
                new double[] { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0 });
            // Unlike the Chebyshev list for the same band, this one starts at 0.1 instead of 0.2.
            m_FilterFrequencies.AddFrequencyList(
                LowpassFilterCharacteristic.Butterworth,
                Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal,
                0.1, 600,
                new double[] { 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0 });

        }

        /// <summary>
        /// The default colour index follows the connector number, so channels on different
        /// connectors start with different colours.
        /// </summary>
        protected override int GetDefaultColorIndex()
        {
            return GetConnectorNumber();
        }

        /// <summary>
        /// Answers integer capability queries for filter mode, filter type, channel mode and
        /// thermocouple scale and type. Every other item goes to the base class.
        /// </summary>
        protected override void GetIntegerCapabilities(AnalogChannel_IntCaps intCaps,
        out PlazaSettingUsage Usage, out int iLower, out int iUpper,
        out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            // Fills every output with the unsupported values first. The helpers below do not set
            // iStepSize, so in the handled cases it keeps the value given here.
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper,
                out iStepSize, out iValueList, out iValueUsageList);

            switch (intCaps)
            {
                case AnalogChannel_IntCaps.ChannelMode:
                    GetCommonChannelModeCapabilities(out Usage, out iLower, out iUpper,
                        out iValueList, out iValueUsageList);
                    break;

                case AnalogChannel_IntCaps.FilterMode:
                    GetFilterModeCapabilities(out Usage, out iLower, out iUpper,
                        out iValueList, out iValueUsageList);
                    break;
                case AnalogChannel_IntCaps.FilterType:
                    GetFilterTypeCapabilities(out Usage, out iLower, out iUpper,
                        out iValueList, out iValueUsageList);
                    break;
                case AnalogChannel_IntCaps.ThermoCoupleScale:
                    GetThermoCoupleScaleCapabilities(out Usage, out iLower, out iUpper,
                        out iValueList, out iValueUsageList);
                    break;

                case AnalogChannel_IntCaps.ThermoCoupleType:
                    GetThermoCoupleTypeCapabilities(out Usage, out iLower, out iUpper,
                        out iValueList, out iValueUsageList);
                    break;


                default:
                    base.GetIntegerCapabilities(intCaps, out Usage, out iLower, out iUpper,
                        out iStepSize, out iValueList, out iValueUsageList);
                    break;

            }

        }

        /// <summary>
        /// Answers double capability queries for filter frequency and the six input-range items, in
        /// the current thermocouple scale. scaleMultiplier is kept at the unsupported values, and
        /// every other item goes to the base.
        /// </summary>
        protected override void GetDoubleCapabilities(AnalogChannel_DoubleCaps dblCaps,
        out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
        out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            // Gives all outputs their unsupported values, which stay in place for any case that
            // does not overwrite them.
            base.GetUnsupportedDoubleCapabilities(out Usage, out dLower, out dUpper,
                out dStepSize, out dValueList, out dValueUsageList);

            switch (dblCaps)
            {
                case AnalogChannel_DoubleCaps.FilterFrequency:
                    GetFilterFrequencyCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;

                case AnalogChannel_DoubleCaps.InputRangeUpper:
                    GetInputRangeUpperCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
                case AnalogChannel_DoubleCaps.InputRangeLower:
                    GetInputRangeLowerCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
                case AnalogChannel_DoubleCaps.InputRangeActualUpper:
                    GetInputRangeActualUpperCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
                case AnalogChannel_DoubleCaps.InputRangeActualLower:
                    GetInputRangeActualLowerCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
                case AnalogChannel_DoubleCaps.InputRangeSpan:
                    GetInputRangeSpanCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
                case AnalogChannel_DoubleCaps.InputRangeOffset:
                    GetInputRangeOffsetCapabilities(out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
                // A break with no call keeps the unsupported values set above, so the base class
                // is not asked about the multiplier.
                case AnalogChannel_DoubleCaps.scaleMultiplier:
                    break;

                default:
                    base.GetDoubleCapabilities(dblCaps, out Usage, out dLower, out dUpper,
                        out dStepSize, out dValueList, out dValueUsageList);
                    break;
            }
        }

        /// <summary>
        /// Filter mode is fixed: read-only, with Trailing as the only enabled entry.
        /// </summary>
        private static void GetFilterModeCapabilities( out PlazaSettingUsage Usage, out int iLower, out int iUpper,
                        out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly;
            iUpper = 1;
            iLower = 1;

            iValueList = new int[] { (int)LowpassFilterMode.Trailing };
            iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled };
        }

        /// <summary>
        /// Offers four filter characteristics, of which only AntiAliasing and Butterworth are
        /// enabled. Each entry of iValueUsageList matches the entry at the same index in
        /// iValueList.
        /// </summary>
        private void GetFilterTypeCapabilities(out PlazaSettingUsage Usage,
            out int iLower, out int iUpper,
            out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly
                | PlazaSettingUsage.PlazaUsageRW;
            iLower = (int)LowpassFilterCharacteristic.AntiAliasing;
            iUpper = (int)LowpassFilterCharacteristic.Bessel;
            iValueList = new int[] { (int)LowpassFilterCharacteristic.Bessel, (int)LowpassFilterCharacteristic.AntiAliasing,
                                    (int)LowpassFilterCharacteristic.Butterworth, (int)LowpassFilterCharacteristic.No};
            iValueUsageList = new PlazaEntryEnabled[] {
               PlazaEntryEnabled.PlazaEntryDisabled, // Bessel
               PlazaEntryEnabled.PlazaEntryEnabled, // Antialiasing
               PlazaEntryEnabled.PlazaEntryEnabled, // Butterworth
               PlazaEntryEnabled.PlazaEntryDisabled, // NoFilter
            };
        }

        /// <summary>
        /// All three scales (Celsius, Kelvin, Fahrenheit) are listed and enabled, so any of them
        /// can be chosen through WriteThermoCoupleSettings.
        /// </summary>
        private static void GetThermoCoupleScaleCapabilities(
            out PlazaSettingUsage Usage, out int iLower, out int iUpper,
            out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.SettingIsDefault;
            iLower = (int)PlazaThermoCoupleScale.Kelvin;
            iUpper = (int)PlazaThermoCoupleScale.Celsius;
            iValueList = new int[] { (int)PlazaThermoCoupleScale.Celsius, (int)PlazaThermoCoupleScale.Kelvin, (int)PlazaThermoCoupleScale.Fahrenheit };
            iValueUsageList = new PlazaEntryEnabled[] {
                PlazaEntryEnabled.PlazaEntryEnabled,
                PlazaEntryEnabled.PlazaEntryEnabled,
                PlazaEntryEnabled.PlazaEntryEnabled
                };
        }

        /// <summary>
        /// Channel mode is fixed to Normal and read-only, which matches GetCommonChannelMode.
        /// </summary>
        private static void GetCommonChannelModeCapabilities(
           out PlazaSettingUsage Usage,
           out int iLower, out int iUpper,
           out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly;
            iUpper = 1;
            iLower = 1;

            iValueList = new int[] { (int)PlazaScMode.Normal };
            iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled };
        }


        /// <summary>
        /// The type cannot be changed here. The subclass's single type is both bounds and the only
        /// list entry.
        /// </summary>
        private void GetThermoCoupleTypeCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int[] iValueList,
            out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly;
            PlazaThermoCoupleType Type = GetThermoCoupleType();
            iUpper = (int)Type;
            iLower = (int)Type;
            iValueList = new int[] { (int)Type };
            iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled };
        }


        /// <summary>
        /// Reports the allowed offset range in the current scale, taken from the present
        /// lower–upper width so that the shifted range stays inside the Celsius limits.
        /// </summary>
        private void GetInputRangeOffsetCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper,
        out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageRW
                | PlazaSettingUsage.PlazaUsageReadonly;

            //get limits for offset
            //note: offset not exactly equal to the range as we re-adjust the offset rather than the limits to get a 'nice' range
            // also note: the hardware has a non-linear range for the offset setting, this is not shown at this time
            double dLowerOffsetC = 0.0, dUpperOffsetC = 0.0;
            // With the default limits of -100..1300 °C and a current range of 0..100 °C, this
            // gives -1250..50 °C, which is then converted to the user's scale.
            GetUpperAndLowerOffset(out dLowerOffsetC, out dUpperOffsetC);

            //convert to user units where the thermo couple scaling is applied.
            dLower = ConvertUnits(dLowerOffsetC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dUpper = ConvertUnits(dUpperOffsetC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);


            dStepSize = 1.0; // 1 degC for Type k thermocoupling
            dValueList = null;
            dValueUsageList = null;

        }

        /// <summary>
        /// The smallest span is a fixed 1 in user units. The largest is the full Celsius width
        /// (1400 with the defaults) passed through ConvertUnits into the current scale.
        /// </summary>
        private void GetInputRangeSpanCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper,
           out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageRW
                | PlazaSettingUsage.PlazaUsageReadonly;
            dLower = 1;
            dUpper = ConvertUnits(m_dmaxDegreesC - m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dStepSize = 1; // 1 degC for Type k thermocoupling
            dValueList = null;
            dValueUsageList = null;
        }

        /// <summary>
        /// Read-only, with both bounds equal to the Celsius minimum converted to the current scale.
        /// The actual lower value is therefore reported as a single fixed value.
        /// </summary>
        private void GetInputRangeActualLowerCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper,
          out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly;
            dLower = ConvertUnits(m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dUpper = dLower;
            dStepSize = 1; // 1 degC for Type k thermocoupling
            dValueList = null;
            dValueUsageList = null;
        }

        /// <summary>
        /// Read-only, with both bounds equal to the converted Celsius maximum, matching the actual
        /// upper value that ReadInputRangeSettings reports.
        /// </summary>
        private void GetInputRangeActualUpperCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper,
         out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly;
            dLower = ConvertUnits(m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dUpper = dLower;
            dStepSize = 1; // 1 degC for Type k thermocoupling
            dValueList = null;
            dValueUsageList = null;
        }

        /// <summary>
        /// The lower value may be set anywhere within the full converted limit range. Values
        /// outside it are clipped later by ClipRanges.
        /// </summary>
        private void GetInputRangeLowerCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper,
          out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly
                | PlazaSettingUsage.PlazaUsageRW;
            dLower = ConvertUnits(m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dUpper = ConvertUnits(m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dStepSize = 1; // 1 degC for Type k thermocoupling
            dValueList = null;
            dValueUsageList = null;
        }

        /// <summary>
        /// Same bounds as the lower value. Ordering between lower and upper is not enforced by the
        /// capability itself.
        /// </summary>
        private void GetInputRangeUpperCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper,
        out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageReadonly | PlazaSettingUsage.PlazaUsageRW;
            dLower = ConvertUnits(m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dUpper = ConvertUnits(m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            dStepSize = 1; // 1 degC for Type k thermocoupling
            dValueList = null;
            dValueUsageList = null;
        }


        /// <summary>
        /// Lets the base store the thermocouple settings first. If the mask includes the scale, the
        /// change is then carried out through UpdateThermoCoupleScale, and the scale it returns,
        /// which may be the Celsius fallback, is written back to the caller.
        /// </summary>
        protected override void WriteThermoCoupleSettings(PlazaScThermoCoupleItem Mask,
            ref PlazaThermoCoupleType Type, ref int TypeConflict,
            ref PlazaThermoCoupleScale Scale, ref int ScaleConflict)
        {
            base.WriteThermoCoupleSettings(Mask, ref Type, ref TypeConflict, ref Scale, ref ScaleConflict);

            if (MaskBitSet((int)Mask, (int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Scale))
            {
                Scale = UpdateThermoCoupleScale(Scale);
            }
        }


        /// <summary>
        /// When the scale changes, switches the sensor's scaling unit, converts the stored
        /// input-range values from the old scale to the new one, and reapplies them with span and
        /// offset recomputed. It then notifies listeners. If anything throws, it returns Celsius
        /// instead of the requested scale.
        /// </summary>
        protected PlazaThermoCoupleScale UpdateThermoCoupleScale(PlazaThermoCoupleScale Scale)
        {
            PlazaThermoCoupleScale OldScale = PlazaThermoCoupleScale.Celsius;

            try
            {
                string sOldScale = m_AnalogInChannel.AnalogInSensor.ScalingUnit;
                OldScale = ScalingUnitStringToPlazaThermoCoupleScaling(sOldScale);

                // If the sensor already uses the requested scale, nothing is converted and Scale
                // is returned unchanged.
                if (OldScale != Scale)
                {
                    //change scale in framework (converts between units this does not effect driver variables)
                    sOldScale = PlazaThermoCoupleScaleToUnitId(Scale);
                    // The unit is written before the range is converted, so if a later step
                    // throws, the sensor keeps the new unit while the caller receives Celsius.
                    m_AnalogInChannel.AnalogInSensor.ScalingUnit = sOldScale;


                    //convert all input range variables (which are in the driver's units)
                    GetUserMultiplierAndOffset(out double dCurrentMultipler, out double currentOffset);
                    // Each stored value is converted from the old scale to the new one and divided
                    // by the current user multiplier. A multiplier of 1 turns a lower value of 0
                    // °C into 32 when switching to Fahrenheit.
                    double dLower = ConvertUnits(m_InputLowerValue.Value, OldScale, Scale) / dCurrentMultipler;
                    double dUpper = ConvertUnits(m_InputUpperValue.Value, OldScale, Scale) / dCurrentMultipler;
                    double dALower = ConvertUnits(m_InputActualLowerValue.Value, OldScale, Scale) / dCurrentMultipler;
                    double dAUpper = ConvertUnits(m_InputActualUpperValue.Value, OldScale, Scale) / dCurrentMultipler;

                    //set span and offset
                    double dSpan = Math.Abs(dAUpper - dALower);
                    // This equals the negated centre of the actual range. For an actual range of
                    // 32..212: span 180, offset -(212/180 - 0.5)*180 = -122.
                    double dOffset = -(dAUpper / dSpan - 0.5) * dSpan;

                    //apply range
                    int Gain = 63; //factory default for thermocouple measurements is no gain
                    // The current gain and variable-gain values are passed through unchanged. Only
                    // the limits, span and offset reflect the new scale.
                    SetScInputRangeSettings(PlazaScMode.Normal,
                        Gain,
                        dUpper, dLower, dAUpper, dALower,
                        dSpan, dOffset, m_InputGain.Value, m_InputVariableGain.Value);

                    //interact with GUI for range adjustments
                    FireEventAfterThermoCoupleChange();

                }
            }
            catch (Exception ex)
            {
                // The failure is reported through the assertion helper. The returned scale is then
                // forced to Celsius by parsing the "°C" unit string.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Scale = ScalingUnitStringToPlazaThermoCoupleScaling("°C");
            }

            return Scale;
        }


        /// <summary>
        /// Replaces the framework defaults with unity gain, a span of 2, zero offset and
        /// auto-ranging and inversion switched off, and clears every conflict flag.
        /// </summary>
        protected override void GetDefaultInputRangeSettings(ref double UpperValue, ref int UpperValueConflict,
          ref double LowerValue, ref int LowerValueConflict,
          ref double ActualUpperValue, ref int ActualUpperValueConflict,
          ref double ActualLowerValue, ref int ActualLowerValueConflict,
          ref double SpanInVolt, ref int SpanInVoltConflict,
          ref double Offset, ref int OffsetConflict,
          ref double Gain, ref int GainConflict,
          ref bool VariableGain, ref int VariableGainConflict,
          ref bool autoRangeEnabled, ref int autoRangeEnabledConflict,
          ref double autoRangeTime, ref int autoRangeTimeConflict,
          ref bool signalInvert, ref int signalInvertConflict)
        {

            //note: default ranges applied during constructor are 'too advanced' for our purpose (too many features enabled) - in particular autoscaling
            //override them with our own settings now

            Gain = 1;
            Offset = 0;
            SpanInVolt = 2;
            VariableGain = false;
            autoRangeEnabled = false;
            autoRangeTime = 0;
            signalInvert = false;

            // return to framework
            ActualLowerValue = m_dminDegreesC;
            // These are the Celsius limits as they stand, without conversion to the current scale,
            // unlike ReadInputRangeSettings.
            LowerValue = m_dminDegreesC;
            ActualUpperValue = m_dmaxDegreesC;
            UpperValue = m_dmaxDegreesC;
            UpperValueConflict = 0;
            LowerValueConflict = 0;
            ActualUpperValueConflict = 0;
            ActualLowerValueConflict = 0;
            SpanInVoltConflict = 0;
            OffsetConflict = 0;
            GainConflict = 0;
            VariableGainConflict = 0;
            autoRangeEnabledConflict = 0;
            autoRangeTimeConflict = 0;
            signalInvertConflict = 0;

       }
               
        /// <summary>
        /// Reads input range settings and returns the values through the ByRef parameters
        /// </summary>
        /// <param name="UpperValue"></param>
        /// <param name="UpperValueConflict"></param>
        /// <param name="LowerValue"></param>
        /// <param name="LowerValueConflict"></param>
        /// <param name="ActualUpperValue"></param>
        /// <param name="ActualUpperValueConflict"></param>
        /// <param name="ActualLowerValue"></param>
        /// <param name="ActualLowerValueConflict"></param>
        /// <param name="Span"></param>
        /// <param name="SpanConflict"></param>
        /// <param name="Offset"></param>
        /// <param name="OffsetConflict"></param>
        /// <param name="Gain"></param>
        /// <param name="GainConflict"></param>
        /// <param name="VariableGain"></param>
        /// <param name="VariableGainConflict"></param>
        protected override void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict,
          ref double LowerValue, ref int LowerValueConflict,
          ref double ActualUpperValue, ref int ActualUpperValueConflict,
          ref double ActualLowerValue, ref int ActualLowerValueConflict,
          ref double Span, ref int SpanConflict,
          ref double Offset, ref int OffsetConflict,
          ref double Gain, ref int GainConflict,
          ref bool VariableGain, ref int VariableGainConflict)
        {
            // Ignores the stored range values and always reports the full limits converted to the
            // current scale. The actual values equal the requested ones, and the span is their
            // difference in user units.
            UpperValue = ConvertUnits(m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            UpperValueConflict = 0;
            LowerValue = ConvertUnits(m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            LowerValueConflict = 0;
            ActualUpperValue = UpperValue;
            ActualUpperValueConflict = 0;
            ActualLowerValue = LowerValue;
            ActualLowerValueConflict = 0;
            Span = UpperValue - LowerValue;
            SpanConflict = 0;

            // This is the negated centre in °C. With the defaults: 1400/2 - 1300 = -600, the
            // negated centre of 600 °C.
            double dOffsetC = ((m_dmaxDegreesC - m_dminDegreesC) / 2) - m_dmaxDegreesC;
            // The centre, not the offset, goes through the scale conversion and is negated again.
            // A centre of 600 °C becomes 1112 °F, giving an offset of -1112.
            Offset = -ConvertUnits(-dOffsetC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            OffsetConflict = 0;
            Gain = 1;
            GainConflict = 0;
            VariableGain = false;
            VariableGainConflict = 0;
        }

        /// <summary>
        /// After the base stores the values, a change to lower or upper is clipped and turned into
        /// span and offset. Otherwise a change to span or offset is turned into lower and upper. If
        /// both groups are in the mask, lower and upper win.
        /// </summary>
        protected override void WriteInputRangeSettings(PlazaScInputRangeItem Mask,
            ref double UpperValue, ref int UpperValueConflict,
            ref double LowerValue, ref int LowerValueConflict,
            ref double ActualUpperValue, ref int ActualUpperValueConflict,
            ref double ActualLowerValue, ref int ActualLowerValueConflict,
            ref double Span, ref int SpanConflict,
            ref double Offset, ref int OffsetConflict,
            ref double Gain, ref int GainConflict,
            ref bool VariableGain, ref int VariableGainConflict)
        {
            base.WriteInputRangeSettings(Mask, ref UpperValue, ref UpperValueConflict,
            ref LowerValue, ref LowerValueConflict,
            ref ActualUpperValue, ref ActualUpperValueConflict,
            ref ActualLowerValue, ref ActualLowerValueConflict,
            ref Span, ref SpanConflict,
            ref Offset, ref OffsetConflict,
            ref Gain, ref GainConflict,
            ref VariableGain, ref VariableGainConflict);

            if (MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeLowerValue)
            || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeUpperValue))
            {
                // Only this path is clipped. Lower and upper derived from span and offset in the
                // branch below are not limited.
                ClipRanges(ref LowerValue, ref UpperValue);
                var flag = UpdateInputRangeHighLow(ref LowerValue, ref UpperValue, out Span, out Offset);
                // The returned flag names the items derived here, so the change notification
                // covers them as well as the written ones.
                UpdateAndFireScInputRangeSettingsChanged(PlazaScMode.Normal, flag);
            }
            else if (MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt)
              || MaskBitSet((int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt))
            {
                var flag = UpdateInputRangeSpanOffset(ref Span, ref Offset, out LowerValue, out UpperValue);
                UpdateAndFireScInputRangeSettingsChanged(PlazaScMode.Normal, flag);
            }
        }

        /// <summary>
        /// Converts both values to °C, raises lower to at least the minimum and lowers upper to at
        /// most the maximum, then converts back. For example, -200 °F (about -128.9 °C) becomes
        /// -100 °C, which is -148 °F. A lower value above the maximum is not changed.
        /// </summary>
        protected override void ClipRanges(ref double Lower, ref double Upper)
        {

            //convert to deg C and clip 
            double dLowerInC = Math.Max(ConvertUnits(Lower, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius), m_dminDegreesC);
            double dUpperInC = Math.Min(ConvertUnits(Upper, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius), m_dmaxDegreesC);

            //convert back and pass by ref
            Lower = ConvertUnits(dLowerInC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
            Upper = ConvertUnits(dUpperInC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value);
        }

        /// <summary>
        /// Span is upper minus lower and offset is the negated midpoint, so 0..100 gives a span of
        /// 100 and an offset of -50. If upper is below lower, the span is negative.
        /// </summary>
        private PlazaScInputRangeItem UpdateInputRangeHighLow(ref double LowerValue, ref double UpperValue,
             out double Span, out double Offset)
        {
            //calculate and return span and offset
            double dSpan = UpperValue - LowerValue;
            double dOffset = -(LowerValue + (1 / 2.0) * dSpan);

            Span = dSpan;
            Offset = dOffset;

            return PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt | PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt;
        }

        /// <summary>
        /// The inverse of UpdateInputRangeHighLow: the midpoint is the negated offset, spread by
        /// half the span. A span of 100 with an offset of -50 gives 0..100.
        /// </summary>
        private PlazaScInputRangeItem UpdateInputRangeSpanOffset(ref double Span, ref double Offset,
            out double LowerValue, out double UpperValue)
        {
            //calculate and return lower and upper value
            double dtmpOffset = -Offset;
            LowerValue = dtmpOffset - 0.5 * Span;
            UpperValue = dtmpOffset + 0.5 * Span;
            return PlazaScInputRangeItem.PlazaScInputRangeUpperValue | PlazaScInputRangeItem.PlazaScInputRangeLowerValue;

        }


        /// <summary>
        /// Works out, in °C, the offset range that keeps a range of the current width inside the
        /// limits. The upper bound centres the range on min + width/2, and the lower bound on max -
        /// width/2, both negated.
        /// </summary>
        private void GetUpperAndLowerOffset(out double dLowerOffsetC, out double dUpperOffsetC)
        {
            //calculate offsets    
            double dlowerUser = ConvertUnits(m_InputLowerValue.Value, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius);
            double dupperUser = ConvertUnits(m_InputUpperValue.Value, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius);
            double YRange = dupperUser - dlowerUser;

            dUpperOffsetC = (m_dminDegreesC + 0.5 * YRange) * -1;
            dLowerOffsetC = (m_dmaxDegreesC - 0.5 * YRange) * -1;
        }

        /// <summary>
        /// Fills the string for the user units and returns it through the ByRef parameter
        /// </summary>
        /// <param name="Multiplier"></param>
        /// <param name="MultiplierConflict"></param>
        /// <param name="Offset"></param>
        /// <param name="OffsetConflict"></param>
        /// <param name="UserUnits"></param>
        /// <param name="UserUnitsConflict"></param>
        protected override void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict,
          ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict)
        {
            Multiplier = 1.0;
            MultiplierConflict = 0;
            Offset = 0.0;
            OffsetConflict = 0;

            // Get the current input scaling, because it contains the
            // user unit that shall be displayed here.
            GetScThermoCoupleSettings(PlazaScMode.Normal, (int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Scale,
                out PlazaThermoCoupleType pTempThermoCoupleType, out int pTempThermoCoupleTypeConflict,
                out PlazaThermoCoupleScale ThermoCoupleScale, out int pTempThermoCoupleScaleConflict);

            switch (ThermoCoupleScale)
            {
                case PlazaThermoCoupleScale.Fahrenheit:
                    UserUnits = "°F";
                    break;
                case PlazaThermoCoupleScale.Kelvin:
                    UserUnits = "K";
                    break;
                // Celsius, and any scale value not listed above, are shown as "°C".
                default:
                    UserUnits = "°C";
                    break;
            }

            UserUnitsConflict = 0;

        }


        /// <summary>
        /// Keeps everything the base reports except the type text, which is replaced.
        /// </summary>
        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict,
            ref string SerialNumber, ref int SerialNumberConflict,
            ref string Type, ref int TypeConflict,
            ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            base.ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict,
                ref SerialNumber, ref SerialNumberConflict,
                ref Type, ref TypeConflict,
                ref SoftwareVersion, ref SoftwareVersionConflict);

            Type = "MX1609 Type-K";

        }

        /// <summary>
        /// Starts from the base defaults, then disables triggering and sets both levels to 40.
        /// </summary>
        protected override void GetDefaultTriggerLevels(ref PlazaTriggerMode TriggerMode, ref int ModeConflict,
            ref double PrimaryLevel, ref int PrimaryLevelConflict,
            ref double SecondaryLevel, ref int SecondaryLevelConflict,
            ref PlazaTriggerDirection Direction, ref int DirectionConflict,
            ref double Hysteresis, ref int HysteresisConflict,
            ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict,
            ref double DeltaTimeTriggerWindow, ref int DeltaTimeTriggerWindowConflict,
            ref int ChannelSelect, ref int ChannelSelectConflict)
        {
            base.GetDefaultTriggerLevels(ref TriggerMode, ref ModeConflict,
                ref PrimaryLevel, ref PrimaryLevelConflict,
                ref SecondaryLevel, ref SecondaryLevelConflict,
                ref Direction, ref DirectionConflict,
                ref Hysteresis, ref HysteresisConflict,
                ref DeltaTimeTriggerWindowEnabled, ref DeltaTimeTriggerWindowEnabledConflict,
                ref DeltaTimeTriggerWindow, ref DeltaTimeTriggerWindowConflict,
                ref ChannelSelect, ref ChannelSelectConflict);

            TriggerMode = PlazaTriggerMode.ePlazaTriggerMode_Disabled;
            // The levels are not converted, so they stay at 40 whatever scale is current.
            SecondaryLevel = PrimaryLevel = 40.0 ; //in deg C;

        }

        public override PlazaIsolationType Isolation => PlazaIsolationType.pitMeasuredIsolation;

        protected override PlazaScMode GetCommonChannelMode()
        {
            return PlazaScMode.Normal;
        }


        /// <summary>
        /// The scale is read live from the sensor's scaling unit, so it reflects what
        /// UpdateThermoCoupleScale last wrote there.
        /// </summary>
        protected override void ReadThermoCoupleSettings(ref PlazaThermoCoupleType Type, ref int TypeConflict,
            ref PlazaThermoCoupleScale Scale, ref int ScaleConflict)
        {
            Type = GetThermoCoupleType();
            TypeConflict = 0;
            Scale = GetCurrentThermocoupleScale();
            ScaleConflict = 0;
        }

        /// <summary>
        /// Returns null when there is no analog-in channel, after reporting an assertion error. The
        /// constructor either sets the channel or throws.
        /// </summary>
        protected ISensor Sensor
        {
            get
            {
                percLib32.PERC_ASSERT_ERROR(m_AnalogInChannel != null, "");
                return m_AnalogInChannel != null ? m_AnalogInChannel.AnalogInSensor : null;
            }
        }

        private PlazaThermoCoupleScale GetCurrentThermocoupleScale()
        {
            // Relies on Sensor being non-null, and on the scaling-unit string being one that the
            // base parser recognises.
            return DrvQXChannel.ScalingUnitStringToPlazaThermoCoupleScaling(Sensor.ScalingUnit);
        }


        /// <summary>
        /// The recording channel type follows the hardware channel: analog samples when it is
        /// synchronous, otherwise peak/valley records.
        /// </summary>
        public override PNRFRecordingWriter.RWChannelType ChannelType
        { 
            get
            {
                // In MX411 and MX471, this is a synchronous channel. MX1601, MX1615 is an asynchronous channel.
                if (m_AnalogInChannel.IsSynchronous) 
                    return PNRFRecordingWriter.RWChannelType.rtAnalog; 
                return PNRFRecordingWriter.RWChannelType.rtPeakValley; 
            } 
        }






    }
}
