// Stand-in for the Hbm.Api device library (simulated QuantumX system): status entry telling whether the channel's input is over range.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.Statuses
{
    public class ChannelOverflowStatus : DeviceStatus
    {
        internal ChannelOverflowStatus(ChannelOverflowValueType value)
        {
            Value = value;
        }

        public override StatusType StatusType
        {
            get { return StatusType.ChannelOverflow; }
        }

        public ChannelOverflowValueType Value { get; private set; }
    }
}
