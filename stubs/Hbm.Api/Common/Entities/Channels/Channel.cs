// Stand-in for the Hbm.Api device library (simulated QuantumX system): a measurement channel of a connector, with its sensor and signals.
using System.Collections.Generic;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Hbm.Api.SensorDB.Entities;

namespace Hbm.Api.Common.Entities.Channels
{
    public class Channel
    {
        internal Channel(Connector connector, string name, Sensor sensor, double phase, bool plugged)
        {
            Connector = connector;
            Name = name;
            Sensor = sensor;
            Phase = phase;
            Plugged = plugged;
            Signals = new List<Signal>();
            TedsUsageMode = TedsUsageMode.UseIfAvailable;
        }

        public string Name { get; set; }

        public List<Signal> Signals { get; private set; }

        public TedsUsageMode TedsUsageMode { get; set; }

        /// <summary>
        /// The sensor the channel measures with; it decides the unit and the simulated values.
        /// </summary>
        public Sensor Sensor { get; set; }

        internal Connector Connector { get; private set; }

        /// <summary>
        /// Phase of the channel's simulated sine, so channels can be told apart.
        /// </summary>
        internal double Phase { get; private set; }

        /// <summary>
        /// False when the simulated hardware lists the connector as unplugged: no sensor signal
        /// reaches the channel, its values are invalid and it reports an overflow.
        /// </summary>
        internal bool Plugged { get; private set; }

        internal bool HasInput
        {
            get { return Plugged && Sensor != null; }
        }
    }
}
