// Stand-in for the Hbm.Api device library (simulated QuantumX system): status entry telling whether a sensor is plugged into the channel.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.Statuses
{
    public class ChannelConnectedStatus : DeviceStatus
    {
        internal ChannelConnectedStatus(ChannelConnectedValueType value)
        {
            Value = value;
        }

        public override StatusType StatusType
        {
            get { return StatusType.ChannelConnected; }
        }

        public ChannelConnectedValueType Value { get; private set; }
    }
}
