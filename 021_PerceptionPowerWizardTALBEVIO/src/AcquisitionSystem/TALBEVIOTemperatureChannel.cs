using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// An analog channel that measures temperature only (a thermo amplifier without voltage input):
    /// listed with the hardware, but no voltage, current, speed or torque slot takes it.
    /// </summary>
    internal class TALBEVIOTemperatureChannel : TALBEVIOPowerChannel
    {
        public TALBEVIOTemperatureChannel(CtrlChannel channel, IPWHardwareProvider provider)
            : base(channel, provider, null)
        {
            SignalType = PWSignalType.Temperature;
        }
    }
}
