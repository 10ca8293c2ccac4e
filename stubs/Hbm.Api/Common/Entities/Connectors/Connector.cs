// Stand-in for the Hbm.Api device library (simulated QuantumX system): a connector (input socket) of a device with its channels.
using System.Collections.Generic;
using Hbm.Api.Common.Entities.Channels;

namespace Hbm.Api.Common.Entities.Connectors
{
    public abstract class Connector
    {
        protected Connector(Device device, int number)
        {
            Device = device;
            ShortLocationHint = "CON " + number;
            Channels = new List<Channel>();
        }

        public List<Channel> Channels { get; private set; }

        public string ShortLocationHint { get; private set; }

        internal Device Device { get; private set; }
    }
}
