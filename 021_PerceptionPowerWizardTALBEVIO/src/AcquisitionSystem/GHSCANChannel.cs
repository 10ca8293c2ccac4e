using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// A channel of a CAN bus recorder: its signals come from the bus, so it is listed as a CAN
    /// source and takes no electrical or mechanical slot.
    /// </summary>
    internal class GHSCANChannel : TALBEVIOPowerChannel
    {
        public GHSCANChannel(CtrlChannel channel, IPWHardwareProvider provider)
            : base(channel, provider, null)
        {
            SignalType = PWSignalType.CAN;
        }
    }
}
