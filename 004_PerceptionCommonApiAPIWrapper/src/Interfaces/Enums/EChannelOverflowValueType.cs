/*
 * Whether a channel's measured values overflowed, with -1 when the device cannot tell.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum EChannelOverflowValueType
    {
        NotSupported         = -1,
        NoMeasValOverflow    = 0,
        MeasValOverflow      = 1
    }
}
