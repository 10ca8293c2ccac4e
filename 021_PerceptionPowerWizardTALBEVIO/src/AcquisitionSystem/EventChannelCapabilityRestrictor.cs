/*
 * Capability updater for event channels, with the same life cycle as the analog and event-bit
 * restrictors: it registers with CtrlEventChannel on construction and unregisters on Dispose. It
 * keeps its own list of CtrlEventChannel objects that callers add and remove.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    // impacts all EventChannels which will re used by timecounters AND eventbits
    internal class EventChannelCapabilityRestrictor : ICapabilitiesUpdater<CtrlEventChannelCapabilities>, IDisposable
    {
        private bool _disposedValue;
        private Object m_objCapslock = new Object();
        /// <summary>
        /// Filled through RegisterChannel, which keeps each event channel in the list at most once.
        /// </summary>
        List<CtrlEventChannel> _registeredChannels = new List<CtrlEventChannel>();

        public EventChannelCapabilityRestrictor()
        {
            // The instance stays registered with CtrlEventChannel until it is disposed.
            CtrlEventChannel.RegisterCapabilitiesUpdater(this);
        }
        internal void RegisterChannel(CtrlEventChannel recorder)
        {
            if (_registeredChannels.Contains(recorder) == false)
            {
                _registeredChannels.Add(recorder);
            }
        }
        internal void UnregisterChannel(CtrlEventChannel recorder)
        {
            // Removing a channel that was never added does nothing.
            if (_registeredChannels.Contains(recorder) == true)
            {
                _registeredChannels.Remove(recorder);
            }
        }

        void ICapabilitiesUpdater<CtrlEventChannelCapabilities>.Update(CtrlEventChannelCapabilities SettingItem, object sender, ref Perception.ILO.Engine.Capabilities args)
        {
            // Senders that are not CtrlEventChannel objects return without touching args.
            var channel = sender as CtrlEventChannel;
            if (channel == null)
            {
                return;
            }

            if (RestrictionHelper.UnblockAllSettings == true)
            {
                return;
            }

        }


        /// <summary>
        /// The flag makes repeated Dispose calls harmless; unregistering happens only on the
        /// disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    CtrlEventChannel.UnregisterCapabilitiesUpdater(this);
                }
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
