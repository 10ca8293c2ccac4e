/*
 * Describes a thermocouple recorder. Each channel is built as a K-type or T-type channel object,
 * chosen by the sensor that the connector reports on that analog input. The high-rate and low-rate
 * sample capabilities both offer the same fixed list of three rates, all read-write.
 */
using System;
using System.Runtime.InteropServices;
using PerceptionDriver;
using Perception.Driver.Base;
using Perception.Common;

namespace Perception.Driver.CommonAPI
{
	[ComVisible(true)]
	[ComSourceInterfaces(typeof(_IDrvCtrlRecorderEvents))]
	[ClassInterface(ClassInterfaceType.None)]
  public class DrvQuantumRecorder_MX1609 : DrvQXRecorder
  {
    #region constructor and destructor

    public DrvQuantumRecorder_MX1609(DrvQXMainframe mf, int recorderIndex)
      : base(mf, recorderIndex)
    {
    }

    #endregion constructor and destructor

    #region Recorder Capabilities

    /// <summary>
    /// Create a channel based on kind of thermocouple chosen.
    /// </summary>
    protected override DrvChannel CreateChannel(int Index)
    {
      // With no connector there is no sensor information to inspect, so the channel falls back to
      // the K-type class.
      Perception.CommonApi.APIWrapper.Interfaces.IConnector conn = GetConnector();
      if (conn == null)
      {
        //Return a default K-type sensor.
        return new DrvQuantumChannel_MX1609_K(this, Index);
      }

      // The "as" cast yields null when the analog input's sensor is not a thermocouple sensor, and
      // that case also falls back to K-type below.
      Perception.CommonApi.APIWrapper.Interfaces.IThermoCoupleSensor thermo =
        conn.GetAnalogInChannel(Index).AnalogInSensor as
        Perception.CommonApi.APIWrapper.Interfaces.IThermoCoupleSensor;
      if (thermo == null)
      {
        //Return a default K-type sensor.
        return new DrvQuantumChannel_MX1609_K(this, Index);
      }

      // The comparison is exact and case-sensitive. Only "K" and "T" produce a channel; any other
      // type string returns null for this index.
      if (thermo.ThermoCoupleType == "K")
      {
        return new DrvQuantumChannel_MX1609_K(this, Index);
      }
      else if (thermo.ThermoCoupleType == "T")
      {
        return new DrvQuantumChannel_MX1609_T(this, Index);
      }
      else
        return null;
    }

    /// <summary>
    /// The high sample rates supported by this amplifier.
    /// </summary>
    protected override void GetHighSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      Usage = PlazaSettingUsage.PlazaUsageRW;
      // The rate list is in ascending order, so its first and last entries give the bounds: 100
      // and 600.
      dLower = c_SupportedSampleRates[0];
      dUpper = c_SupportedSampleRates[c_SupportedSampleRates.Length - 1];
      dValueList = c_SupportedSampleRates;
      dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled ,PlazaEntryEnabled.PlazaEntryEnabled ,
        PlazaEntryEnabled.PlazaEntryEnabled ,PlazaEntryEnabled.PlazaEntryEnabled ,PlazaEntryEnabled.PlazaEntryEnabled ,
        PlazaEntryEnabled.PlazaEntryEnabled };
    }

    /// <summary>
    /// The low sample rates supported by this amplifier.
    /// </summary>
    protected override void GetLowSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      // These are the same values as the high-rate case, so low and high rates offer one shared
      // set of choices.
      Usage = PlazaSettingUsage.PlazaUsageRW;
      dLower = c_SupportedSampleRates[0];
      dUpper = c_SupportedSampleRates[c_SupportedSampleRates.Length - 1];
      dValueList = c_SupportedSampleRates;
      dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled ,PlazaEntryEnabled.PlazaEntryEnabled ,
        PlazaEntryEnabled.PlazaEntryEnabled ,PlazaEntryEnabled.PlazaEntryEnabled ,PlazaEntryEnabled.PlazaEntryEnabled ,
        PlazaEntryEnabled.PlazaEntryEnabled };
    }
    #endregion Recorder Capabilities

    /// <summary>
    /// This array is handed to callers by reference as the value list in both capability methods.
    /// </summary>
    private readonly double[] c_SupportedSampleRates = new double[] { 100.0, 200.0, 600.0 };
  }
}
