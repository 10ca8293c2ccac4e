/*
 * Queries per-channel overflow, TEDS and connection states and per-connector busy state; each
 * answer is an enum whose -1 member means not supported.
 */
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces
{
    public interface IDeviceStatus
    {
        EChannelOverflowValueType getChannelOverflowStatus(IChannel channel);
        ETedsValidationValueType getTedsValidationStatus(IChannel channel);
        /// <summary>
        /// The true argument makes any call a compile error, so callers must use
        /// getChannelConnectedStatus.
        /// </summary>
        [System.Obsolete("This method is now obsolete, please use getChannelConnectedStatus instead", true)]
        EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector);
        EChannelConnectedValueType getChannelConnectedStatus(IChannel channel);
        EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector);
    }
}
