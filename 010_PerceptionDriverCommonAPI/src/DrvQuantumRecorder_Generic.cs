using System.Runtime.InteropServices;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
  /// <summary>
  /// A connector of a QuantumX module of unknown layout. The driver has no channel kind for such
  /// modules, so the recorder has no channels; its rates are read-only.
  /// </summary>
  [ComVisible(true)]
  [ComSourceInterfaces(typeof(_IDrvCtrlRecorderEvents))]
  [ClassInterface(ClassInterfaceType.None)]
  public class DrvQuantumRecorder_Generic : DrvQXRecorder
  {
    public DrvQuantumRecorder_Generic(DrvQXMainframe mf, int recorderIndex)
      : base(mf, recorderIndex)
    {
    }

    protected override DrvChannel CreateChannel(int Index)
    {
      return null;
    }

    protected override void GetHighSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      Usage = PlazaSettingUsage.PlazaUsageReadonly;
      dValueList = new double[0];
      dValueUsageList = new PlazaEntryEnabled[0];
    }

    protected override void GetLowSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      GetHighSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
    }
  }
}
