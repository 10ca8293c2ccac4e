// Stand-in for the Hbm.Api device library (simulated QuantumX system): status entry telling the TEDS state of the channel.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.Statuses
{
    public class ChannelTedsStatus : DeviceStatus
    {
        internal ChannelTedsStatus(TedsValidationValueType value)
        {
            Value = value;
        }

        public override StatusType StatusType
        {
            get { return StatusType.ChannelTeds; }
        }

        public TedsValidationValueType Value { get; private set; }
    }
}
