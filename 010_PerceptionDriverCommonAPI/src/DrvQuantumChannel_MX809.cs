/*
 * Models one thermocouple input of an MX809 recorder module as a driver channel that is bound to
 * an analog-in channel from the recorder's connector. It keeps a per-type table of temperature
 * limits in degrees Celsius and a current min/max pair from that table, which are set in the
 * constructor and replaced when the thermocouple type changes. Capability queries, default range
 * settings and range reads all convert these Celsius limits into the currently selected scale,
 * while range writes convert the user's values back to Celsius for clipping. Upper/lower limits
 * and span/offset are kept as two views of one window, with span = upper − lower and offset =
 * −(midpoint), so writing either pair derives the other before the change event is raised.
 * Changing the type or scale goes through the sensor's thermocouple interface and may rewrite the
 * range settings and raise the thermocouple change event.
 */
namespace Perception.Driver.CommonAPI {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Runtime.InteropServices;

	using Perception.Win32;
	using Perception.Common;
	using Perception.Driver.Base;
	using PNRFRecordingWriter;
	using PerceptionDriver;
	using Perception.CommonApi.APIWrapper.Interfaces;
	using Perception.CommonApi.APIWrapper.Interfaces.Enums;
	using Driver.CommonAPI.Enums;

	//---------------------------------------------------------------------------
	// Implementation of a channel component in the driver
	//---------------------------------------------------------------------------
	[ComVisible( true ), ComSourceInterfaces( typeof( PerceptionDriver._IDrvCtrlChannelEvents ) ), ClassInterfaceAttribute( ClassInterfaceType.None )]
	public class DrvQuantumChannel_MX809 : DrvQXChannel {

		#region Fields...

		/// <summary>
		/// object to the Interop-based QXAnalogInChannel implementation.
		/// </summary>
		public IAnalogInChannel m_AnalogInChannel;

		/// <summary>
		/// Current lower limit in degrees Celsius for the selected thermocouple type; this initial
		/// value is replaced in the constructor by the entry from dctRanges, and every range
		/// capability and read converts it from Celsius into the current scale.
		/// </summary>
		private double m_dminDegreesC = -100;
		/// <summary>
		/// Current upper limit in degrees Celsius; kept paired with m_dminDegreesC and only changed
		/// together with it through SetMinMaxDegreesC.
		/// </summary>
		private double m_dmaxDegreesC = 1300;

		/// <summary>
		/// Maps the thermocouple type letter reported by the sensor to its (lower, upper) limits in
		/// degrees Celsius; it holds exactly the nine types that GetThermoCoupleType maps back, and
		/// lookups of any other key fall back to the "K" entry.
		/// </summary>
		private Dictionary<string, Tuple<double, double>> dctRanges = new Dictionary<string, Tuple<double, double>>();
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="recorder">the QXRecorder that owns this channel.</param>
		/// <param name="Index">zero-based index into QXRecorder.QXAnalogInChannels</param>
		public DrvQuantumChannel_MX809( DrvQXRecorder recorder, int Index ) : base( recorder, Index ) {
			// The channel can only be built on an analog-in connector, because everything below
			// works through the IAnalogInChannel and its sensor.
			if( recorder.GetConnector().isAnalogInConnector() ) {
				m_AnalogInChannel = recorder.GetConnector().GetAnalogInChannel( Index );
				// The same object is stored in the base class's m_Channel, so base-class logic and
				// this class act on one underlying channel.
				m_Channel = m_AnalogInChannel;
				m_Channel.TEDSUsageMode = ETedsUsageMode.UseTemplateOnly;
			} else {
				// Throwing here aborts construction before the range table is filled, so no
				// channel object exists with unset limits.
				throw new Exception( "A recorder containing a connector that is not an analog in channel is passed to the MX809 constructor. This should not happen." );
			}
			// The table must be filled before GetQXThermoCoupleType is used below, since the
			// limits are chosen from it.
			dctRanges.Add("B", new Tuple<double, double>(100,1820 ));
			dctRanges.Add("E", new Tuple<double, double>(-200,1000));
			dctRanges.Add("J", new Tuple<double, double>(-210,1200));
			dctRanges.Add("K", new Tuple<double, double>(-100,1372));
			dctRanges.Add("N", new Tuple<double, double>(-270,1300));
			dctRanges.Add("R", new Tuple<double, double>(-50,1768));
			dctRanges.Add("S", new Tuple<double, double>(-50,1768));
			dctRanges.Add("T", new Tuple<double, double>(-100,400));
			dctRanges.Add("C", new Tuple<double, double>(0,2300));
			// Returns the sensor's type letter, or "Unknown" if the channel, the thermocouple
			// sensor or its type string is missing.
			string sensorType = GetQXThermoCoupleType();
			Tuple<double, double> rangeValues = null;
			// Example: a sensor reporting "T" gives limits −100 to 400 °C; "Unknown" or a letter
			// without an entry asserts and uses K's −100 to 1372 °C.
			if( dctRanges.ContainsKey(sensorType)) {
				rangeValues = dctRanges[sensorType];
			}
			else {
				percLib32.PERC_ASSERT_FAILURE_MSG("Unable to determine sensor range at channel construction time, defaulting to K type");
				rangeValues = dctRanges["K"];
			}
			SetMinMaxDegreesC(rangeValues.Item1, rangeValues.Item2 );

		}		

		/// <summary>
		/// Both limits are always set together and are in degrees Celsius; callers converting from
		/// another scale must do so before calling.
		/// </summary>
		internal void SetMinMaxDegreesC(double Min, double Max) {
			m_dminDegreesC = Min;
			m_dmaxDegreesC = Max;
		}

		/// <summary>
		/// Registers the lowpass frequencies this channel offers; only SecondOrder and Bessel lists
		/// are added, matching the two filter types that GetFilterTypeCapabilities reports as
		/// enabled.
		/// </summary>
		protected override void FillFilterLists() {
			//
			// Fill in the table of supported lowpass filter frequencies for Analog In channels
			//  
			m_FilterFrequencies.AddFrequencyList( LowpassFilterCharacteristic.SecondOrder, EDataRateDomainType.Decimal,
				0.1, 20, new double[] { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20 } );
			// Each characteristic gets two lists that share the first bound 0.1 but differ in the
			// second (20 versus 600), each with its own set of frequencies.
			m_FilterFrequencies.AddFrequencyList( LowpassFilterCharacteristic.SecondOrder, EDataRateDomainType.Decimal,
				0.1, 600, new double[] { 0.2, 0.5, 1, 2, 5, 10, 20 } );

			m_FilterFrequencies.AddFrequencyList( LowpassFilterCharacteristic.Bessel, EDataRateDomainType.Decimal,
				0.1, 20, new double[] { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20 } );
			m_FilterFrequencies.AddFrequencyList( LowpassFilterCharacteristic.Bessel, EDataRateDomainType.Decimal,
				0.1, 600, new double[] { 0.1, 0.2, 0.5, 1, 2, 5, 10, 20 } );
		}

		/// <summary>
		/// The connector number is used directly as the default colour index, so channels on
		/// different connectors get different indices.
		/// </summary>
		protected override int GetDefaultColorIndex() {
			return GetConnectorNumber();
		}

		protected override void GetIntegerCapabilities( AnalogChannel_IntCaps intCaps,
		out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList ) {

			// Default to unsupported!
			GetUnsupportedIntegerCapabilities( out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList );

			// Starts from the "unsupported" answer set above and overwrites it only for the
			// settings this channel handles itself; every other setting goes to the base class.
			switch( intCaps ) {
			case AnalogChannel_IntCaps.ChannelMode:
				GetCommonChannelModeCapabilities( ref Usage, ref iLower, ref iUpper, ref iValueList, ref iValueUsageList );
				break;
			case AnalogChannel_IntCaps.FilterType:
				GetFilterTypeCapabilities( ref Usage, ref iLower, ref iUpper, ref iValueList, ref iValueUsageList );
				break;
			case AnalogChannel_IntCaps.FilterMode:
				GetFilterModeCapabilities( ref Usage, ref iLower, ref iUpper, ref iValueList, ref iValueUsageList );
				break;
			case AnalogChannel_IntCaps.ThermoCoupleScale:
				GetThermoCoupleScaleCapabilities( ref Usage, ref iLower, ref iUpper, ref iValueList, ref iValueUsageList );
				break;
			case AnalogChannel_IntCaps.ThermoCoupleType:
				GetThermoCoupleTypeCapabilities( ref Usage, ref iLower, ref iUpper, ref iValueList, ref iValueUsageList );
				break;
			default:
				base.GetIntegerCapabilities( intCaps, out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList );
				break;
			}
		}

		/// <summary>
		/// Attempt to change the current set thermocouple scale.  If an error is encountered, a valid result will always be returned. Converts values from one scale to the next.
		/// </summary>
		/// <param name="Scale">input scale.  Function will return with this value if unsuccessful.  If successful, will be set to the result of a "get" operation.</param>
		/// <returns></returns>
		protected PlazaThermoCoupleScale UpdateThermoCoupleScale( PlazaThermoCoupleScale Scale ) {
			
			// Celsius is the starting value so that a failure before the sensor's unit is read
			// still leaves a defined scale.
			PlazaThermoCoupleScale outValue = PlazaThermoCoupleScale.Celsius;
			try {
				string ScalingUnit = m_AnalogInChannel.AnalogInSensor.ScalingUnit;
				outValue = ScalingUnitStringToPlazaThermoCoupleScaling( ScalingUnit );
				// Nothing is written when the requested scale already matches the sensor's unit,
				// so repeated writes of the same scale do not rewrite the range or raise events.
				if( outValue != Scale ) {			
					// in this branch, change the ScalingUnit kaire setting
					ScalingUnit = PlazaThermoCoupleScaleToUnitId( Scale );
					// The sensor's unit is changed first; the range values stored in the old scale
					// (outValue) are then converted to the new one.
					m_AnalogInChannel.AnalogInSensor.ScalingUnit = ScalingUnit;

					// in this fork in the code, we need to lookup both the value of the thermocouple range 
					// settings, since we can't set it in the online form, and convert to this new format.

					// That said, there is a level of influence from the user multiplier and offset values
					// - setting the range simply sets the Multiplier to 1 and the offset to zero - so we'll lookup the multiplier/offset and
					// take that into account in our calculation.

					// get the user scaling settings
					GetUserMultiplierAndOffset( out double Multiplier, out double Offset );

					// convert the original settings to the new scale, then remove the user scaling.
					double dLower = ConvertUnits( m_InputLowerValue.Value, outValue, Scale ) / Multiplier;
					// Dividing by the user multiplier removes user scaling from the converted
					// limits; with the Multiplier of 1 that ReadUserScalingSettings reports, the
					// values pass through unchanged.
					double dUpper = ConvertUnits( m_InputUpperValue.Value, outValue, Scale ) / Multiplier;
					double dActualLower = ConvertUnits( m_InputActualLowerValue.Value, outValue, Scale ) / Multiplier;
					double dActualUpper = ConvertUnits( m_InputActualUpperValue.Value, outValue, Scale ) / Multiplier;

					// figure out the priority combis... if range not set to zero, it's unscaled data, not cool!
					// in the original driver, since we were setting units/rnage in a single place, you could 
					// make them right again by setting the units again and setting them back to reasonable values.
					// not anymore...
					double span = Math.Abs( dActualUpper - dActualLower );
					// This is −(upper − span/2), the negated midpoint. Example: actual limits −100
					// and 1372 give span 1472 and offset −((1372/1472) − 0.5) × 1472 = −636.
					double offset = -((dActualUpper / span) - 0.5) * span;
					
					// Gain and variable-gain are passed through unchanged, so only the range and
					// span/offset change with the scale.
					double gain = m_InputGain.Value;
					bool VariableGain = m_InputVariableGain.Value;
					// (preset) range value, remaining from DT1 legacy.
					const int DT1_RANGE = 63;
					// Writes the converted limits, span and offset in one call in thermocouple
					// mode, using the preset range value named above.
					SetScInputRangeSettings( PlazaScMode.ThermoCouple, DT1_RANGE, dUpper, dLower, dActualUpper, dActualLower, span, offset, gain, VariableGain );

					// Listeners are notified here, inside the branch, so they only hear of a scale
					// change when the sensor unit was actually rewritten.
					FireEventAfterThermoCoupleChange();
				}
			} catch( Exception e ) {
				// Any failure reading or writing the sensor is reported through the assertion
				// helper; the method then returns the scale mapped from the Celsius unit string
				// instead of the requested one.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				Scale = ScalingUnitStringToPlazaThermoCoupleScaling( "°C" );
			}
			// On success this is the requested scale, which the caller writes back into its ref
			// argument.
			return Scale;
		}
		protected override void GetDoubleCapabilities( AnalogChannel_DoubleCaps dblCaps, 
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList ) {

			// Default to unsupported!
			GetUnsupportedDoubleCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );

			// Same pattern as the integer capabilities: unsupported by default, with the
			// range-related settings computed from the current type limits and scale.
			switch( dblCaps ) {

			case AnalogChannel_DoubleCaps.FilterFrequency:
				GetFilterFrequencyCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			case AnalogChannel_DoubleCaps.InputRangeUpper:
				GetInputRangeUpperCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			case AnalogChannel_DoubleCaps.InputRangeLower:
				GetInputRangeLowerCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			case AnalogChannel_DoubleCaps.InputRangeActualUpper:
				GetInputRangeActualUpperCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			case AnalogChannel_DoubleCaps.InputRangeActualLower:
				GetInputRangeActualLowerCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			case AnalogChannel_DoubleCaps.InputRangeSpan:
				GetInputRangeSpanCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			case AnalogChannel_DoubleCaps.InputRangeOffset:
				GetInputRangeOffsetCapabilities( out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;

			// since ranges are unknown, there'll be no gain offset either
			case AnalogChannel_DoubleCaps.e_ANALOGCHANNEL_GAIN:
				// Leaves the unsupported answer from the default call in place, so gain is never
				// offered as a setting.
				break;

			default:
				base.GetDoubleCapabilities( dblCaps, out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList );
				break;
			}
		}

		#region Internal properties...

		/// <summary>
		/// Accessor for the underlying sensor.
		/// </summary>
		protected ISensor Sensor {
			// Asserts when the channel is missing and then returns null, so callers that cast the
			// result must handle null.
			get {
				percLib32.PERC_ASSERT_ERROR( m_AnalogInChannel != null, "" );

				return m_AnalogInChannel != null ? m_AnalogInChannel.AnalogInSensor : null;
			}
		}

		#endregion Internal properties...

		#region Quantum-specific utility methods...

		#region Private methods...

		#region Property getters..

		private static void GetFilterModeCapabilities(
			ref PlazaSettingUsage Usage, ref int iLower, ref int iUpper, ref int[] iValueList,
			ref PlazaEntryEnabled[] iValueUsageList ) {
			// Filter mode is read-only with a single permitted value, so the range is collapsed to
			// that one entry.
			Usage = PlazaSettingUsage.PlazaUsageReadonly;
			iUpper = (int)PlazaScInputDataFilter.ePlazaScInputDataFilter_Hardware; 
			iLower = (int)PlazaScInputDataFilter.ePlazaScInputDataFilter_Hardware;
			iValueList = new int[] {
										(int)PlazaScInputDataFilter.ePlazaScInputDataFilter_Hardware
									};
			iValueUsageList = new PlazaEntryEnabled[] {
										PlazaEntryEnabled.PlazaEntryEnabled,
									};
		}

		private void GetFilterTypeCapabilities(
			ref PlazaSettingUsage Usage, ref int iLower, ref int iUpper, ref int[] iValueList,
			ref PlazaEntryEnabled[] iValueUsageList ) {
			// All four filter types are listed so the UI can show them, but the usage list enables
			// only Bessel and 2nd order; None and 4th order are present but disabled.
			Usage = PlazaSettingUsage.PlazaUsageRW;
			iUpper = (int)PlazaScInputDataFilterType.ePlazaScInputDataFilterType_None;
			iLower = (int)PlazaScInputDataFilterType.ePlazaScInputDataFilterType_Bessel;
			iValueList = new int[] {
										(int)PlazaScInputDataFilterType.ePlazaScInputDataFilterType_None,
										(int)PlazaScInputDataFilterType.ePlazaScInputDataFilterType_Bessel,
										(int)PlazaScInputDataFilterType.ePlazaScInputDataFilterType_2ndOrder,
										(int)PlazaScInputDataFilterType.ePlazaScInputDataFilterType_4thOrder
									};
			// Entries in this list line up by index with iValueList above, so both arrays must be
			// edited together.
			iValueUsageList = new PlazaEntryEnabled[] {
										PlazaEntryEnabled.PlazaEntryDisabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryDisabled
									};
		}

		private static void GetThermoCoupleScaleCapabilities(
			ref PlazaSettingUsage Usage, ref int iLower, ref int iUpper, ref int[] iValueList,
			ref PlazaEntryEnabled[] iValueUsageList ) {
			// Usage is reported as none, so the scale is not offered as an editable setting here,
			// although all three scales are listed and enabled.
			Usage = PlazaSettingUsage.PlazaUsageNone; 
			iUpper = (int)PlazaThermoCoupleScale.Celsius;
			iLower = (int)PlazaThermoCoupleScale.Kelvin;
			iValueList = new int[] {
										(int)PlazaThermoCoupleScale.Celsius,
										(int)PlazaThermoCoupleScale.Kelvin,
										(int)PlazaThermoCoupleScale.Fahrenheit,
									};
			iValueUsageList = new PlazaEntryEnabled[] {
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
									};
		}

		private static void GetCommonChannelModeCapabilities(
			ref PlazaSettingUsage Usage, 
			ref int iLower, ref int iUpper, 
			ref int[] iValueList,
			ref PlazaEntryEnabled[] iValueUsageList ) {
			// The mode is read-only and the list holds just the thermocouple mode, with lower and
			// upper both set to the same value.
			Usage = PlazaSettingUsage.PlazaUsageReadonly;
			iUpper = 1; 
			iLower = 1;
			iValueList = new int[] { (int)PlazaScMode.ThermoCouple };

			iValueUsageList = new PlazaEntryEnabled[] {
				PlazaEntryEnabled.PlazaEntryEnabled,
			};

		}

		private void GetThermoCoupleTypeCapabilities(
			ref PlazaSettingUsage Usage, ref int iLower, ref int iUpper, ref int[] iValueList,
			ref PlazaEntryEnabled[] iValueUsageList ) {
			// Read-write, and the usage list lines up by index with iValueList.
			Usage = PlazaSettingUsage.PlazaUsageRW;
			iUpper = (int)PlazaThermoCoupleType.ePlazaThermoCoupleType_J; 
			iLower = (int)PlazaThermoCoupleType.ePlazaThermoCoupleType_A;
			iValueList = new int[] {
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_J,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_K,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_N,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_T,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_E,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_S,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_R,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_B,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_C,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_D,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_G,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_L,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_U,
										(int)PlazaThermoCoupleType.ePlazaThermoCoupleType_A,
									};
			// The first nine entries (J, K, N, T, E, S, R, B, C) are enabled; these are the types
			// that have limits in dctRanges and map back in GetThermoCoupleType, while D, G, L, U
			// and A are shown but disabled.
			iValueUsageList = new PlazaEntryEnabled[] {
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryEnabled,
										PlazaEntryEnabled.PlazaEntryDisabled,
										PlazaEntryEnabled.PlazaEntryDisabled,
										PlazaEntryEnabled.PlazaEntryDisabled,
										PlazaEntryEnabled.PlazaEntryDisabled,
										PlazaEntryEnabled.PlazaEntryDisabled
								};
		}

		/// <summary>
		/// Computes the allowed offset range for the current window width, converted from Celsius
		/// to the current scale.
		/// </summary>
		private void GetInputRangeOffsetCapabilities(
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
			out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList) {
			Usage = PlazaSettingUsage.PlazaUsageRW;

			// Example with K limits −100 to 1372 °C and a 0 to 200 °C input range: the span is
			// 200, giving offsets from −1272 to 0 °C.
			GetUpperAndLowerOffset(out double dLowerOffsetC, out double dUpperOffsetC );

			dLower = ConvertUnits( dLowerOffsetC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );

			dUpper = ConvertUnits( dUpperOffsetC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );

			// claiming one degree C step size
			dStepSize = 1;
			// No discrete list is given, so the offset is a continuous value between dLower and
			// dUpper in steps of 1.
			dValueList = null;
			dValueUsageList = null;
		}

		/// <summary>
		/// The span may be anything from 1 up to the full width of the type's limits; for K in
		/// Celsius that is 1372 − (−100) = 1472.
		/// </summary>
		private void GetInputRangeSpanCapabilities(
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
			out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList) {
			Usage = PlazaSettingUsage.PlazaUsageRW;
			dLower = 1;
			dUpper = ConvertUnits( m_dmaxDegreesC - m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			dStepSize = 1;
			dValueList = null;
			dValueUsageList = null;
		}

		/// <summary>
		/// Read-only, with lower and upper both equal to the type's lower limit, so the actual
		/// lower value is a single fixed number.
		/// </summary>
		private void GetInputRangeActualLowerCapabilities(
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
			out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList) {
			Usage = PlazaSettingUsage.PlazaUsageReadonly;
			dLower = ConvertUnits( m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			dUpper = dLower;
			dStepSize = 1;
			dValueList = null;
			dValueUsageList = null;
		}

		/// <summary>
		/// Read-only, with lower and upper both equal to the type's upper limit, converted to the
		/// current scale.
		/// </summary>
		private void GetInputRangeActualUpperCapabilities(
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
			out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList) {
			Usage = PlazaSettingUsage.PlazaUsageReadonly;
			dLower = ConvertUnits( m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			dUpper = dLower;
			dStepSize = 1;
			dValueList = null;
			dValueUsageList = null;
		}

		/// <summary>
		/// The lower input value may move anywhere between the type's Celsius limits, converted to
		/// the current scale; for K in Celsius that is −100 to 1372.
		/// </summary>
		private void GetInputRangeLowerCapabilities(
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
			out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList ) {
			Usage = PlazaSettingUsage.PlazaUsageRW;
			dLower = ConvertUnits( m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			dUpper = ConvertUnits( m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			dStepSize = 1;
			dValueList = null;
			dValueUsageList = null;
		}

		/// <summary>
		/// The upper input value has the same allowed range as the lower one; ordering between the
		/// two is not enforced here.
		/// </summary>
		private void GetInputRangeUpperCapabilities(
			out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
			out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList ) {
			Usage = PlazaSettingUsage.PlazaUsageRW;
			dLower = ConvertUnits( m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			dUpper = ConvertUnits( m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );

			dStepSize = 1;
			dValueList = null;
			dValueUsageList = null;
		}
		#endregion Property getters...

		#region Property writers..

		/// <summary>
		/// The base class handles the write first; the type and scale bits of the mask are then
		/// applied to the sensor through the update helpers.
		/// </summary>
		protected override void WriteThermoCoupleSettings( PlazaScThermoCoupleItem Mask, ref PlazaThermoCoupleType Type,
			ref int TypeConflict, ref PlazaThermoCoupleScale Scale, ref int ScaleConflict ) {
			// Calling the base first lets its handling of the ref arguments run before the sensor
			// is updated here.
			base.WriteThermoCoupleSettings( Mask, ref Type, ref TypeConflict, ref Scale, ref ScaleConflict );

			bool scaleChanged = false;
			// Type is handled before scale, so any range reset from a type change is written in
			// the old scale before a scale change converts the range.
			if( MaskBitSet( (int)Mask, (int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Type ) ) {
				Type = UpdateThermoCoupleType( Type );
				scaleChanged = true;
			}
			if( MaskBitSet( (int)Mask, (int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Scale ) ) {
				Scale = UpdateThermoCoupleScale( Scale );
				scaleChanged = true;
			}

			// A single event is raised here after either update; UpdateThermoCoupleScale also
			// raises one itself when the scale actually changed.
			if( scaleChanged ) {
				FireEventAfterThermoCoupleChange();
			}
		}
		/// <summary>
		/// Attempt to change the current set thermocouple type.  If an error is encountered, a valid result will always be returned.
		/// </summary>
		/// <param name="tcType">requested thermocouple type.  Function will return with this value if unsuccessful.  If successful, will be set to the result of a "get" operation.</param>
		/// <returns>the actual value of the thermocouple type</returns>
		private PlazaThermoCoupleType UpdateThermoCoupleType( PlazaThermoCoupleType tcType ) {
			// The sensor must implement the thermocouple interface; otherwise the write is refused
			// with an assertion and K is reported back.
			IThermoCoupleSensor tc = Sensor as IThermoCoupleSensor;
			if( tc == null ) {
				percLib32.PERC_ASSERT_FAILURE_MSG( "UpdateThermoCoupleType called on a Channel that does not have a ThermoCoupleSensor" );
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_K;
			}
			// Maps the enum to the sensor's type letter; enum values without a letter become
			// "Unknown".
			string newType = ConvertThermoCoupleType( tcType );
			// only update the value if the sensor type has actually changed
			if( tc.ThermoCoupleType != newType ) {
				// string is tc type, "J", "K"... see ConvertThermoCouple
				tc.ThermoCoupleType = ConvertThermoCoupleType( tcType );

				// now, look up the range of numbers with which to set the multiplier/offset

				// mote that this part of the API has no notion of 
				// a table of pair(type, (low,high)).. instead you
				// have to call 64 settings! Ick!
				Tuple<double, double> rangeValues = null;

				// A type letter without an entry in dctRanges, such as "D" or "Unknown", asserts
				// and falls back to K's limits.
				if( dctRanges.ContainsKey( newType ) ) {
					rangeValues = dctRanges[newType];
				} else {
					percLib32.PERC_ASSERT_FAILURE_MSG( "Unable to determine sensor range at channel construction time, defaulting to K type" );
					rangeValues = dctRanges["K"];
				}

				// CheckInputRangeUpdateRequired must run before SetMinMaxDegreesC, because it
				// compares the user's range with the previous type's limits.
				bool ranges_Changed = false;

				// The branch always takes the first path once the lookup above has succeeded or
				// fallen back to K.
				if( rangeValues != null ) {
					ranges_Changed = CheckInputRangeUpdateRequired( rangeValues );
					//this may be the first time the driver is attempting to pull these values
					SetMinMaxDegreesC( rangeValues.Item1, rangeValues.Item2 );
				} else {
					// Reached only if no limits were found for the new type, in which case the old
					// limits are kept.
					percLib32.PERC_ASSERT_FAILURE_MSG( "Unable collect range" );
				}

				//if the ranges are outside of the new thermocouple range, update with the driver defaults
				if( ranges_Changed ) {
					// The mask names only the upper and lower values, so the NaN arguments passed
					// for span, offset, actual values and gain are not meant to be written.
					PlazaScInputRangeItem upper = PlazaScInputRangeItem.PlazaScInputRangeUpperValue |
									PlazaScInputRangeItem.PlazaScInputRangeLowerValue;
					// Only the upper and lower values are meant by the mask; the other arguments
					// are NaN. The limits are written in the current scale, as ClipRanges reads them.
					SetScInputRangeSettings( PlazaScMode.ThermoCouple, (int)upper,
						ConvertUnits( m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value ),
						ConvertUnits( m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value ), Double.NaN, Double.NaN,
						Double.NaN, Double.NaN, Double.NaN, false );
				}
			}  // else we're not changing this
			// Returns the requested type whether or not the sensor was changed, including when the
			// type letter was already current.
			return tcType;
		}

		/// <summary>
		/// Decides whether a type change must reset the user's input range; it reads
		/// m_dminDegreesC/m_dmaxDegreesC while they still hold the previous type's limits.
		/// </summary>
		private bool CheckInputRangeUpdateRequired( Tuple<double, double> range ) {
			// Example: a range equal to K's full −100 to 1372 is treated as "still at defaults"
			// and follows the new type's full range.
			if( m_InputLowerValue.Value == m_dminDegreesC && 
				m_InputUpperValue.Value == m_dmaxDegreesC ) {
				// default values, follow the defaults of the new type.
				return true;
			}
			// Example switching to T (−100 to 400): a 0 to 500 range exceeds 400 and is reset,
			// while a 0 to 300 range is kept.
			if( m_InputLowerValue.Value < range.Item1 ) {
				return true;
			}
			if( m_InputUpperValue.Value > range.Item2 ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Supplies the defaults: the full limits of the current type plus fixed neutral values for
		/// the settings the channel does not use.
		/// </summary>
		protected override void GetDefaultInputRangeSettings( 
			ref double UpperValue, ref int UpperValueConflict, 
			ref double LowerValue, ref int LowerValueConflict, 
			ref double ActualUpperValue, ref int ActualUpperValueConflict, 
			ref double ActualLowerValue, ref int ActualLowerValueConflict, 
			ref double SpanInVolt, ref int SpanInVoltConflict, 
			ref double Offset, ref int OffsetConflict, ref double Gain, 
			ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict,
			ref bool autoRangeEnabled, ref int autoRangeEnabledConflict,
			ref double autoRangeTime, ref int autoRangeTimeConflict,
			ref bool signalInvert, ref int signalInvertConflict) {
			// Initialize these, as they don't exist in this WriteScInputRangeSettings
			Gain = 1;
			// Gain 1, offset 0 and span 2 are fixed placeholder values for settings this channel
			// does not take from hardware.
			Offset = 0;
			SpanInVolt = 2;
			VariableGain = false;
			autoRangeEnabled = false;
			autoRangeTime = 0;
			signalInvert = false;

			// Unlike ReadInputRangeSettings, the limits here are passed in degrees Celsius without
			// converting to the current scale.
			ActualLowerValue = m_dminDegreesC;
			LowerValue = m_dminDegreesC;
			ActualUpperValue = m_dmaxDegreesC;
			UpperValue = m_dmaxDegreesC;

			// Every conflict flag is cleared, so each default is reported as a single agreed
			// value.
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
		/// Always reports the full limits of the current type rather than a stored user range,
		/// converted to the current scale.
		/// </summary>
		protected override void ReadInputRangeSettings( ref double UpperValue,
			ref int UpperValueConflict, ref double LowerValue,
			ref int LowerValueConflict, ref double ActualUpperValue,
			ref int ActualUpperValueConflict, ref double ActualLowerValue,
			ref int ActualLowerValueConflict, ref double Span,
			ref int SpanConflict, ref double Offset, ref int OffsetConflict,
			ref double Gain, ref int GainConflict, ref bool VariableGain,
			ref int VariableGainConflict ) {

			// these are *always* in Celcius, convert to the current units
			UpperValue = ConvertUnits( m_dmaxDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			// Conflict flags are all zero because the values come from one channel and cannot
			// disagree.
			UpperValueConflict = 0;
			LowerValue = ConvertUnits( m_dminDegreesC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			LowerValueConflict = 0;
			// Actual values mirror the configured ones, so actual and configured limits are
			// identical.
			ActualUpperValue = UpperValue;
			ActualUpperValueConflict = 0;
			ActualLowerValue = LowerValue;
			ActualLowerValueConflict = 0;
			// Span is taken after conversion, so it is in the current scale; for K in Celsius it
			// is 1372 − (−100) = 1472.
			Span = UpperValue - LowerValue;
			SpanConflict = 0;

			double dMax = m_dmaxDegreesC;
			double dMin = m_dminDegreesC;
			// Half the span minus the maximum is the negated midpoint: for K, (1472 / 2) − 1372 =
			// −636, and the line below then yields an offset of −636 in Celsius.
			double xOffsetC = ((dMax - dMin) / 2) - dMax;
			// The midpoint is converted and negated again, so the offset matches the limits in
			// every scale.
			Offset = -ConvertUnits( -xOffsetC, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			// Gain is fixed at 1 and variable gain off, consistent with the gain capability being
			// unsupported.
			OffsetConflict = 0;
			Gain = 1;
			GainConflict = 0;
			VariableGain = false;
			VariableGainConflict = 0;

		}

		/// <summary>
		/// Writes the user's range: the base class runs first, then whichever pair was changed is
		/// clipped or derived and the paired values are published.
		/// </summary>
		protected override void WriteInputRangeSettings( PlazaScInputRangeItem Mask,
			ref double UpperValue, ref int UpperValueConflict,
			ref double LowerValue, ref int LowerValueConflict,
			ref double ActualUpperValue, ref int ActualUpperValueConflict,
			ref double ActualLowerValue, ref int ActualLowerValueConflict,
			ref double Span, ref int SpanConflict, ref double Offset,
			ref int OffsetConflict, ref double Gain, ref int GainConflict,
			ref bool VariableGain, ref int VariableGainConflict ) {

			// The base write runs before the pair logic below, so its handling of the ref values
			// comes first.
			base.WriteInputRangeSettings( Mask, ref UpperValue, ref UpperValueConflict,
				ref LowerValue, ref LowerValueConflict, ref ActualUpperValue,
				ref ActualUpperValueConflict, ref ActualLowerValue,
				ref ActualLowerValueConflict, ref Span, ref SpanConflict,
				ref Offset, ref OffsetConflict, ref Gain, ref GainConflict,
				ref VariableGain, ref VariableGainConflict );

			// we've only got 4 controls in the UI, so only 4 cases here...
			if( MaskBitSet( (int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeUpperValue  ) ||
				MaskBitSet( (int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeLowerValue ) ) {

				// make sure that we are within limits of the 809 - clip at the
				// Hardware max/min values
				ClipRanges( ref LowerValue, ref UpperValue );
				
				// there's no direct mapping from Upper/LOwer to span/offset, so we 
				// can write 2 settings at once!
				PlazaScInputRangeItem outMask = UpdateInputRangeHighLow( ref LowerValue, ref UpperValue, 
					out Span, out Offset);
				// Publishes the span and offset that were derived from the clipped upper and lower
				// values.
				UpdateAndFireScInputRangeSettingsChanged( PlazaScMode.ThermoCouple,  outMask );

			} else if( MaskBitSet( (int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt ) ||
							MaskBitSet( (int)Mask, (int)PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt ) ) {

				// there's no direct mapping from Span & Offset to Upper/Lower, so we 
				// can write 2 settings at once!
				PlazaScInputRangeItem outMask = UpdateInputRangeSpanOffset( ref Span, ref Offset,
					out LowerValue, out UpperValue );
				// Upper/lower takes precedence: span and offset are only processed when neither
				// upper nor lower is in the mask.
				UpdateAndFireScInputRangeSettingsChanged( PlazaScMode.ThermoCouple, outMask );
			}
		}

		/// <summary>
		/// Works in Celsius so the comparison uses the type's stored limits; example with K in
		/// Celsius: −150 and 1500 become −100 and 1372.
		/// </summary>
		protected override void ClipRanges( ref double Lower, ref double Upper ) {
			// clip to the min/max of the current thermocouple type, in degrees C
			double lowerClip = Math.Max( ConvertUnits( Lower, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius ), m_dminDegreesC );
			// Each bound is clipped on its own side only; a lower value above the upper limit is
			// not changed here.
			double upperClip = Math.Min( ConvertUnits( Upper, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius ), m_dmaxDegreesC );

			// Results are converted back so the caller continues in the current scale.
			Lower = ConvertUnits( lowerClip, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
			Upper = ConvertUnits( upperClip, PlazaThermoCoupleScale.Celsius, m_ThermoCoupleScale.Value );
		}

		/// <summary>
		/// Derives span and offset from the limits; example: −100 and 1372 give span 1472 and
		/// offset −(−100 + 736) = −636. The returned mask names the two derived items.
		/// </summary>
		private PlazaScInputRangeItem UpdateInputRangeHighLow( ref double LowerValue, ref double UpperValue,
			out double Span, out double Offset ) {
			// The ref limits are not modified; only the out span and offset are produced.
			double u = UpperValue - LowerValue;
			double o = -(LowerValue + (u * 0.5));
			Span = u;
			Offset = o;
			return PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt |
				PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt;
		}

		/// <summary>
		/// Inverse of UpdateInputRangeHighLow: span 1472 and offset −636 give a centre of 636 and
		/// limits 636 − 736 = −100 and 636 + 736 = 1372.
		/// </summary>
		private PlazaScInputRangeItem UpdateInputRangeSpanOffset( ref double Span, ref double Offset,
			out double LowerValue, out double UpperValue ) {
				// The offset is the negated midpoint, so negating it recovers the centre of the
				// window.
				double c = -(Offset);
				LowerValue = c - (0.5 * Span);
				UpperValue = c + (0.5 * Span);
				// The returned mask names the upper and lower values, the items derived here.
				return PlazaScInputRangeItem.PlazaScInputRangeUpperValue |
					PlazaScInputRangeItem.PlazaScInputRangeLowerValue;
		}

		/// <summary>
		/// Looks up the adjusted input range lower and upper values. The returned values are
		/// in C.
		/// </summary>
		/// <param name="dLowerOffsetC">lower limit, in deg C</param>
		/// <param name="dUpperOffsetC">upper limit, in deg C</param>
		private void GetUpperAndLowerOffset( out double dLowerOffsetC, out double dUpperOffsetC) {
			// convert the input range values to degrees C.
			double dLowerInputC = ConvertUnits( m_InputLowerValue.Value, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius );
			// The span comes from the user's current limits after conversion to Celsius, so the
			// offset range below is independent of the displayed scale.
			double dUpperInputC = ConvertUnits( m_InputUpperValue.Value, m_ThermoCoupleScale.Value, PlazaThermoCoupleScale.Celsius );
			// A reversed range (upper below lower) gives a negative span, which widens the offset
			// range instead of narrowing it.
			double span = dUpperInputC - dLowerInputC;
			double xMax = m_dmaxDegreesC;
			double xMin = m_dminDegreesC;
			// The least negative offset puts the window's lower edge on the type's minimum: −(xMin
			// + span/2), for example −(−100 + 100) = 0 with a 200 °C span.
			dUpperOffsetC = ((xMin + (0.5 * span)) * -1);
			// The most negative offset puts the upper edge on the type's maximum: −(xMax −
			// span/2), for example −(1372 − 100) = −1272.
			dLowerOffsetC = ((xMax - (0.5 * span)) * -1);
			
		}

		#endregion Property writers ..

		#endregion Private methods..

		/// <summary>
		/// User scaling is fixed at multiplier 1 and offset 0; only the units vary, taken from the
		/// thermocouple scale.
		/// </summary>
		protected override void ReadUserScalingSettings( ref double Multiplier,
		ref int MultiplierConflict, ref double Offset, ref int OffsetConflict,
		ref string UserUnits, ref int UserUnitsConflict ) {

			// Select 1:0 values.
			Multiplier = 1;
			MultiplierConflict = 0;
			Offset = 0;
			OffsetConflict = 0;

			// User units are dependent on the thermocouple scale.
			PlazaThermoCoupleType type = default;
			// Only the scale output is used; type and both conflict values are placeholders for
			// the out parameters.
			PlazaThermoCoupleScale scale = default;
			int conflict = default;

			// The mask asks only for the scale item, which selects the unit string below.
			GetScThermoCoupleSettings( PlazaScMode.ThermoCouple, (int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Scale, out type, out conflict, out scale, out conflict );

			// Fahrenheit and Kelvin get their own units; any other scale, including Celsius,
			// reports °C.
			if( scale == PlazaThermoCoupleScale.Fahrenheit )
				UserUnits = "°F";
			else if( scale == PlazaThermoCoupleScale.Kelvin )
				UserUnits = "K";
			else
				UserUnits = "°C"; // Default.

			// The units have one value, so no conflict is reported.
			UserUnitsConflict = 0;
		}

		protected override void ReadInfoSettings( ref string PhysicalName,
			ref int PhysicalNameConflict, ref string SerialNumber,
			ref int SerialNumberConflict, ref string Type,
			ref int TypeConflict, ref string SoftwareVersion,
			ref int SoftwareVersionConflict ) {
			// The base class fills all the info fields first; only the type name is overwritten
			// afterwards.
			base.ReadInfoSettings( ref PhysicalName, ref PhysicalNameConflict,
				ref SerialNumber, ref SerialNumberConflict, ref Type, ref TypeConflict,
				ref SoftwareVersion, ref SoftwareVersionConflict );
			// Every channel of this class reports the same fixed type name, whatever the base
			// class read.
			Type = "MX809";
		}

		protected override void GetDefaultTriggerLevels( 
			ref PlazaTriggerMode TriggerMode, ref int ModeConflict, 
			ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, 
			ref PlazaTriggerDirection Direction, ref int DirectionConflict, ref double Hysteresis, 
			ref int HysteresisConflict, ref bool DeltaTimeTriggerWindowEnabled, 
			ref int DeltaTimeTriggerWindowEnabledConflict, ref double DeltaTimeTriggerWindow, 
			ref int DeltaTimeTriggerWindowConflict, ref int ChannelSelect, 
			ref int ChannelSelectConflict ) 
		{
			// The base defaults are kept for all trigger fields except the two changed below.
			base.GetDefaultTriggerLevels( ref TriggerMode, ref ModeConflict, ref PrimaryLevel, ref PrimaryLevelConflict, ref SecondaryLevel, ref SecondaryLevelConflict, ref Direction, ref DirectionConflict, ref Hysteresis, ref HysteresisConflict, ref DeltaTimeTriggerWindowEnabled, ref DeltaTimeTriggerWindowEnabledConflict, ref DeltaTimeTriggerWindow, ref DeltaTimeTriggerWindowConflict, ref ChannelSelect, ref ChannelSelectConflict);
			// Triggering is disabled by default, with primary and secondary levels both at 40.
			TriggerMode = PlazaTriggerMode.ePlazaTriggerMode_Disabled;
			SecondaryLevel = PrimaryLevel = 40;
		}

		#endregion Quantum-specific utility methods..

		/// <summary>
		/// Isolation is a fixed value for this channel class and is not read from hardware.
		/// </summary>
		public override PlazaIsolationType Isolation { get { return PlazaIsolationType.ePlazaIsolationType_1250Vrms; } }

		/// <summary>
		/// always thermocouple
		/// </summary>
		/// <returns></returns>
		protected override PlazaScMode GetCommonChannelMode() {
			// Matches the single thermocouple mode listed in GetCommonChannelModeCapabilities.
			return PlazaScMode.ThermoCouple;
		}

		/// <summary>
		/// Both values are read from the sensor on every call, so they reflect the sensor's state
		/// rather than a cached copy.
		/// </summary>
		protected override void ReadThermoCoupleSettings( ref PlazaThermoCoupleType Type,
								ref int TypeConflict, ref PlazaThermoCoupleScale Scale,
								ref int ScaleConflict) {
			// The type letter is mapped to the enum; letters outside the nine known types read as
			// K.
			Type = GetCurrentThermoCoupleType();
			TypeConflict = 0;
			// The scale comes from the sensor's scaling unit string.
			Scale = GetCurrentThermocoupleScale();
			ScaleConflict = 0;
		}

		/// <summary>
		/// Reads the scale through the Sensor property, which asserts and returns null when no
		/// analog-in channel is bound.
		/// </summary>
		private PlazaThermoCoupleScale GetCurrentThermocoupleScale() {

			return ScalingUnitStringToPlazaThermoCoupleScaling( Sensor.ScalingUnit );
		}

		/// <summary>
		/// Is this channel enabled?
		/// </summary>
		protected override bool ChannelEnabled {
			// Enabled means a recorder is present and its connector is analog-in; there is no
			// separate per-channel switch.
			get {
				percLib32.PERC_ASSERT_ERROR( m_Recorder != null, "" );
				return m_Recorder != null && m_drvQXRecorder.GetConnector().isAnalogInConnector();
			}

			// The setter only asserts on a missing recorder and stores nothing, so enable state is
			// not changed by writes here.
			set {
				percLib32.PERC_ASSERT_ERROR( m_Recorder != null, "" );
				if( m_Recorder != null ) {
				}
			}
		}

		/// <summary>
		/// Returns the APIWrapper formatted thermocouple type (EG, "J","K","Unknown","D"...)
		/// </summary>
		/// <returns></returns>
		private string GetQXThermoCoupleType() {
			// Walks the same fallbacks as the constructor needs: each missing piece asserts and
			// yields "Unknown", which the range lookup then treats as K.
			IConnector conn = m_drvQXRecorder.GetConnector();
			if( m_AnalogInChannel != null ) {
				var tcSens = m_AnalogInChannel.AnalogInSensor as IThermoCoupleSensor;
				if( tcSens != null ) {
					string tcType = tcSens.ThermoCoupleType;
					// A sensor that reports a null type string also falls back to "Unknown".
					if( tcType != null ) {
						return tcType;
					}
					percLib32.PERC_ASSERT_FAILURE_MSG( "GetThermoCoupleType()::Unable to get thermo couple sensor information" );
					return "Unknown";
				} else {
					percLib32.PERC_ASSERT_FAILURE_MSG( "GetThermoCoupleType()::Attempting to read Thermocoupletype on a sensor that is not of type IThermoCoupleSensor" );
					return "Unknown";
				}
			} else {
				percLib32.PERC_ASSERT_FAILURE_MSG( "GetThermoCoupleType()::Unable to get connector interface" );
				return "Unknown";
			}
		}

		/// <summary>
		/// Casts the sensor to the thermocouple interface and maps its type letter to the enum.
		/// </summary>
		internal PlazaThermoCoupleType GetCurrentThermoCoupleType() {
			IThermoCoupleSensor tc = Sensor as IThermoCoupleSensor;
			return GetThermoCoupleType( tc.ThermoCoupleType );
		}


		/// <summary>
		/// Only the nine letters that have limits in dctRanges are mapped; "Unknown" and any other
		/// string assert and return K.
		/// </summary>
		internal PlazaThermoCoupleType GetThermoCoupleType( string tcType ) {

			switch( tcType ) {
			case "J":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_J;
			case "K":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_K;
			case "N":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_N;
			case "T":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_T;
			case "E":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_E;
			case "R":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_R;
			case "S":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_S;
			case "B":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_B;
			case "C":
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_C;
			case "Unknown":
			default:
				percLib32.PERC_ASSERT_FAILURE_MSG( "GetThermoCoupleType(), unknown thermocouple type selected, defaulting to K" );
				return PlazaThermoCoupleType.ePlazaThermoCoupleType_K; // OK For the controller.
			}
		}

		/// <summary>
		/// Ensures user sanity when using csi sensors, by defaulting all channels to thermocouple sensors..
		/// </summary>
		protected override void InitDefaultSettingsInternal() {
			// The sensor is switched to a thermocouple sensor before the base defaults are
			// applied, so base initialisation runs against a thermocouple sensor.
			m_AnalogInChannel.setThermoCoupleSensor();
			base.InitDefaultSettingsInternal();
		}

		/// <summary>
		/// Maps all fourteen listed types to their letter strings, including the disabled D, G, L,
		/// U and A; the unknown value and any other value give "Unknown".
		/// </summary>
		private string ConvertThermoCoupleType( PlazaThermoCoupleType plazaThermoCoupleType ) {
			switch( plazaThermoCoupleType ) {
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_B:
				return "B";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_C:
				return "C";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_E:
				return "E";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_J:
				return "J";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_K:
				return "K";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_N:
				return "N";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_R:
				return "R";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_S:
				return "S";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_T:
				return "T";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_D:
				return "D";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_G:
				return "G";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_L:
				return "L";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_U:
				return "U";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_A:
				return "A";
			case PlazaThermoCoupleType.ePlazaThermoCoupleType_Unknown:
			default:
				return "Unknown";
			}
		}

		/// <summary>
		/// The recording channel type follows the channel's synchronous flag.
		/// </summary>
		public override RWChannelType ChannelType {
			get {
				// Synchronous channels record as plain analog; all others record as peak/valley.
				if( m_AnalogInChannel.IsSynchronous ) {
					// optionally, choose one of the available full-function synch types - RWChannelType.eRecordAnalogSynch
					// median in this case is a cheap way of saying "high quality".
					return RWChannelType.rtAnalog;
				} else {
					return RWChannelType.rtPeakValley;
				}
			}
		}
	}
}
