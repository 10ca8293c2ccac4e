// Stand-in for the Hbm.Api device library (simulated QuantumX system): one entry of a device's status list.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.Statuses
{
    public abstract class DeviceStatus
    {
        public abstract StatusType StatusType { get; }
    }
}
