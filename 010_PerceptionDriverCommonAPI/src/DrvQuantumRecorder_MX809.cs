/*
 * Gives this recorder's connectors their own channel type and answers both the high and the low
 * sample-rate capability queries from one fixed list of three rates. Because both queries share a
 * single helper, they always report the same read-write range and the same values.
 */
using System.Runtime.InteropServices;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
  /// <summary>
  /// A connector of the MX809 thermocouple module: one thermocouple channel.
  /// </summary>
  [ComVisible(true)]
  [ComSourceInterfaces(typeof(_IDrvCtrlRecorderEvents))]
  [ClassInterface(ClassInterfaceType.None)]
  public class DrvQuantumRecorder_MX809 : DrvQXRecorder
  {
    public DrvQuantumRecorder_MX809(DrvQXMainframe mf, int recorderIndex)
      : base(mf, recorderIndex)
    {
    }

    /// <summary>
    /// Every channel this recorder creates is of the MX809 channel type, bound to this recorder and
    /// the given index.
    /// </summary>
    protected override DrvChannel CreateChannel(int Index)
    {
      return new DrvQuantumChannel_MX809(this, Index);
    }

    protected override void GetHighSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      GetSampleRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
    }

    protected override void GetLowSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      GetSampleRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
    }

    /// <summary>
    /// The lower and upper bounds are the first and last list entries, so the list must stay in
    /// ascending order: with 100, 200 and 600 the range is 100 to 600. The usage list holds one
    /// enabled flag per rate and must keep the same length as the rate list.
    /// </summary>
    void GetSampleRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      Usage = PlazaSettingUsage.PlazaUsageRW;
      dLower = c_SupportedSampleRates[0];
      dUpper = c_SupportedSampleRates[c_SupportedSampleRates.Length - 1];
      dValueList = c_SupportedSampleRates;
      dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled };
    }

    private readonly double[] c_SupportedSampleRates = new double[] { 100.0, 200.0, 600.0 };
  }
}
