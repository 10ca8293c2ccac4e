using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System.Drawing;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// One bit of a recorder's event channel as a wizard channel (also a pulse input of a digital
    /// speed or torque channel). While in use, the capability restrictor locks the bit's settings.
    /// A counter without its bits gets a channel over no bit, which is never in use.
    /// </summary>
    internal class TALBEVIOEventBitChannel : TALBEVIOChannelBase, IPWEventBitChannel
    {
        private readonly CtrlEventBit _bit;
        private readonly EventBitCapabilityRestrictor _capaRestrictor;
        private bool _invert;

        public TALBEVIOEventBitChannel(CtrlEventBit bit, IPWHardwareProvider provider, EventBitCapabilityRestrictor capaRestrictor)
            : base(bit?.EventChannel?.Recorder, bit?.EventChannel?.Recorder?.PhysicalName + ".Event." + BitNumber(bit), provider)
        {
            _bit = bit;
            _capaRestrictor = capaRestrictor;
        }

        /// <summary>
        /// The 1-based position of the bit in its event channel, 0 without a bit.
        /// </summary>
        private static int BitNumber(CtrlEventBit bit)
        {
            return bit?.EventChannel == null ? 0 : bit.EventChannel.EventBits.ToList().IndexOf(bit) + 1;
        }

        internal CtrlEventBit EventBit => _bit;

        protected override string EngineName => _bit == null ? null : "EventBit" + BitNumber(_bit);

        protected override bool InUse => _bit != null && base.InUse;

        /// <summary>
        /// Locks or frees the bit, also for the digital channel that uses it as a pulse input.
        /// </summary>
        internal void Restrict(bool restrict)
        {
            if (_bit == null || _capaRestrictor == null)
                return;
            if (restrict)
                _capaRestrictor.RegisterChannel(_bit);
            else
                _capaRestrictor.UnregisterChannel(_bit);
        }

        protected override void OnInUseChanged(bool inUse)
        {
            Restrict(inUse);
        }

        void IPWEventBitChannel.SetSettings(bool enabled, string name, Color color)
        {
            if (_bit != null)
                _bit.Enabled = enabled;
            SetUserName(name);
        }

        bool IPWEventBitChannel.Invert
        {
            get { return _invert; }
            set
            {
                if (_invert == value)
                    return;
                _invert = value;
                NotifyPropertyChanged(nameof(IPWEventBitChannel.Invert));
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                Restrict(false);
            base.DisposeInternal(disposing);
        }
    }
}
