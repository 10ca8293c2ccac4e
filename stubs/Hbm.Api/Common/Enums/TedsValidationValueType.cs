// Stand-in for the Hbm.Api device library (simulated QuantumX system): value of a ChannelTedsStatus; numbered like ETedsValidationValueType.
namespace Hbm.Api.Common.Enums
{
    public enum TedsValidationValueType
    {
        NotSupported = -1,
        TedsNotAvailable = 0
    }
}
