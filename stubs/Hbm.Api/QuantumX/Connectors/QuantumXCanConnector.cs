// Stand-in for the Hbm.Api device library (simulated QuantumX system): a CAN bus connector of a QuantumX module.
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Connectors;

namespace Hbm.Api.QuantumX.Connectors
{
    public class QuantumXCanConnector : Connector
    {
        internal QuantumXCanConnector(Device device, int number)
            : base(device, number)
        {
        }
    }
}
