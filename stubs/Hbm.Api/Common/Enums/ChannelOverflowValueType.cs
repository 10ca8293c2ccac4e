// Stand-in for the Hbm.Api device library (simulated QuantumX system): value of a ChannelOverflowStatus; numbered like EChannelOverflowValueType.
namespace Hbm.Api.Common.Enums
{
    public enum ChannelOverflowValueType
    {
        NotSupported = -1,
        NoMeasValOverflow = 0,
        MeasValOverflow = 1
    }
}
