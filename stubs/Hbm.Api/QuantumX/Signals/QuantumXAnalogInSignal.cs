// Stand-in for the Hbm.Api device library (simulated QuantumX system): an analog input signal with its selectable filter.
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Filters;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.QuantumX.Signals
{
    public class QuantumXAnalogInSignal : Signal
    {
        internal QuantumXAnalogInSignal(Channel channel, decimal sampleRate, Filter filter)
            : base(channel, SynchronousMode.Synchronous, sampleRate)
        {
            SelectedFilter = filter;
        }

        public Filter SelectedFilter { get; set; }

        internal override double Gain(double frequency)
        {
            return SelectedFilter != null ? SelectedFilter.Gain(frequency) : 1;
        }
    }
}
