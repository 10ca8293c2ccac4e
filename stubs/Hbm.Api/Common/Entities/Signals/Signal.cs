// Stand-in for the Hbm.Api device library (simulated QuantumX system): the signal a channel delivers, with its rate and its last block of values.
using System;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.Signals
{
    public class Signal
    {
        decimal m_sampleRate;

        internal Signal(Channel channel, SynchronousMode mode, decimal sampleRate)
        {
            Channel = channel;
            Name = channel.Name;
            SynchronousMode = mode;
            SampleRate = sampleRate;
            ContinuousMeasurementValues = new MeasurementValues(new double[0], new double[0], new MeasurementValueState[0], false);
        }

        public string Name { get; set; }

        public SynchronousMode SynchronousMode { get; private set; }

        public bool HasSampleRate
        {
            get { return m_sampleRate > 0; }
        }

        /// <summary>
        /// Samples per second; a rate that is not positive is refused.
        /// </summary>
        public decimal SampleRate
        {
            get { return m_sampleRate; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", value, "The sample rate must be positive.");
                m_sampleRate = value;
            }
        }

        public MeasurementValues ContinuousMeasurementValues { get; internal set; }

        /// <summary>
        /// A CAN signal whose channel is deactivated takes no part in acquisition.
        /// </summary>
        public bool IsExcludedFromDaq
        {
            get
            {
                CanInChannel can = Channel as CanInChannel;
                return can != null && !can.IsActivated;
            }
        }

        /// <summary>
        /// The unit of the values: the engineering unit of the channel's sensor.
        /// </summary>
        public string Unit
        {
            get { return Channel.Sensor != null ? Channel.Sensor.Scaling.EngineeringUnit : null; }
        }

        internal Channel Channel { get; private set; }

        /// <summary>
        /// The simulated value at t seconds after the start: a sine of the device's signal
        /// frequency, shaped by the signal's filter and scaled by the channel's sensor. A channel
        /// with no input reads the top of its sensor range, or 0 without a sensor.
        /// </summary>
        internal double ValueAt(double t)
        {
            if (!Channel.HasInput)
                return Channel.Sensor != null ? Channel.Sensor.Scaling.MaxEngineeringRange : 0;
            double f = Channel.Connector.Device.SignalFrequency;
            return Channel.Sensor.ValueFor(Gain(f) * Math.Sin(2 * Math.PI * f * t + Channel.Phase));
        }

        internal virtual double Gain(double frequency)
        {
            return 1;
        }
    }
}
