// Stand-in for the Hbm.Api device library (simulated QuantumX system): a channel decoding one signal from a CAN bus.
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.SensorDB.Entities.Sensors;

namespace Hbm.Api.Common.Entities.Channels
{
    public class CanInChannel : Channel
    {
        internal CanInChannel(Connector connector, string name, CanBusSensor sensor, double phase, bool plugged)
            : base(connector, name, sensor, phase, plugged)
        {
            IsActivated = true;
        }

        public new CanBusSensor Sensor
        {
            get { return (CanBusSensor)base.Sensor; }
        }

        /// <summary>
        /// Set by Device.SetCanChannelActivation; a deactivated channel is left out of acquisition.
        /// </summary>
        public bool IsActivated { get; internal set; }
    }
}
