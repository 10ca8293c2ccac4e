/*
 * Names the double-valued capabilities that ChannelBase.GetDoubleCapabilities answers for. The
 * members have no explicit values, so FilterFrequency is 0 and each following member is one more.
 * Inserting or reordering a member changes the number of every member after it.
 */
namespace Perception.Driver.Base
{
    /// <summary>
    /// The floating-point settings of an analog channel whose capabilities a driver reports.
    /// </summary>
    public enum AnalogChannel_DoubleCaps
    {
        FilterFrequency,
        FilterFrequencyLow,
        InputRangeUpper,
        InputRangeLower,
        InputRangeActualUpper,
        InputRangeActualLower,
        InputRangeSpan,
        InputRangeOffset,
        e_ANALOGCHANNEL_GAIN,
        scaleMultiplier,
        BalancingSBThresholdMax,
        BalancingValue,
        CmrAt50Hz,
        CmrAt60Hz,
        CompensationRangeMax,
        CompensationRangeMin,
        ElectricalPower,
        ExConnectedGridVoltage,
        Impedance,
        LinearizationNumericString,
        MeasuringPeriod,
        MultiplierSlopeValue,
        OffsetValue,
        PulseDetectorWindow,
        TestSignalAmplitude,
        TestSignalFrequency,
        TestSignalOffset,
        TrackingRatio,
        TrackingRatioLow
    }
}
