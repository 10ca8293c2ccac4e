// Stand-in for the Hbm.Api device library (simulated QuantumX system): status entry telling whether the connector is busy taking parameters.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.Statuses
{
    public class ConnectorParamBusyStatus : DeviceStatus
    {
        internal ConnectorParamBusyStatus(ConnectorParamBusyValueType value)
        {
            Value = value;
        }

        public override StatusType StatusType
        {
            get { return StatusType.ConnectorParamBusy; }
        }

        public ConnectorParamBusyValueType Value { get; private set; }
    }
}
