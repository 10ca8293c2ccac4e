// Stand-in for the Hbm.Api device library (simulated QuantumX system): an analog input connector of a QuantumX module.
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Connectors;

namespace Hbm.Api.QuantumX.Connectors
{
    public class QuantumXAnalogInConnector : Connector
    {
        internal QuantumXAnalogInConnector(Device device, int number)
            : base(device, number)
        {
        }
    }
}
