using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// A CAN channel of a recorder (not one of its analog channels): listed as a CAN source.
    /// </summary>
    internal class TALBEVIONativeCANChannel : TALBEVIOChannelBase
    {
        private readonly CtrlCANChannel _channel;

        public TALBEVIONativeCANChannel(CtrlCANChannel channel, IPWHardwareProvider provider)
            : base(channel?.Recorder, channel?.Recorder?.PhysicalName + ".CAN." + channel?.Name, provider)
        {
            _channel = channel;
            SignalType = PWSignalType.CAN;
        }

        protected override string EngineName => _channel?.Name;
    }
}
