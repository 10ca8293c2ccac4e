/*
 * Restricts the capabilities the engine reports for chosen analog channels and event bits, so
 * those settings stay narrowed while a channel is registered. Each class registers itself as a
 * capabilities updater for its engine type when constructed and unregisters on Dispose. Callers
 * add or remove individual channel objects in a list held under a per-instance lock. When Update
 * runs for a channel in that list, the capability value is replaced by the result of
 * RestrictionHelper.RestictCapability, unless RestrictionHelper.UnblockAllSettings is set or, for
 * analog channels, the setting is the sensor list.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    // impacts all analog channels
    internal class AnalogChannelCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<Perception.ILO.Engine.CtrlChannelCapabilities>, IDisposable
    {
        /// <summary>
        /// Ensures UnregisterCapabilitiesUpdater runs at most once, however often Dispose is
        /// called.
        /// </summary>
        private bool _disposedValue;
        /// <summary>
        /// Shared by RegisterChannel, UnregisterChannel and Update, so the list is never changed
        /// while Update checks whether a channel is in it.
        /// </summary>
        private Object m_objCapslock = new Object();

        /// <summary>
        /// Only channels in this list get restricted; any other CtrlChannel passes through Update
        /// unchanged.
        /// </summary>
        List<CtrlChannel> _registeredChannels = new List<CtrlChannel>();

        public AnalogChannelCapabilityRestrictor()
        {
            // The updater is live from construction until Dispose, so every instance must be
            // disposed or it stays registered with CtrlChannel.
            CtrlChannel.RegisterCapabilitiesUpdater(this);
        }
        internal void RegisterChannel(CtrlChannel channel)
        {
            lock (m_objCapslock)
            {
                // The Contains check keeps duplicates out, so one UnregisterChannel call fully
                // removes a channel even though List.Remove removes only the first match.
                if (_registeredChannels.Contains(channel) == false)
                {
                    _registeredChannels.Add(channel);
                }
            }
        }
        internal void UnregisterChannel(CtrlChannel channel)
        {
            lock (m_objCapslock)
            {
                // Unregistering a channel that was never registered does nothing.
                if (_registeredChannels.Contains(channel) == true)
                {
                    _registeredChannels.Remove(channel);
                }
            }
        }

        void Perception.ILO.ICapabilitiesUpdater<Perception.ILO.Engine.CtrlChannelCapabilities>.Update(CtrlChannelCapabilities SettingItem, object sender, ref Perception.ILO.Engine.Capabilities args)
        {
            // Senders that are not CtrlChannel objects leave args untouched.
            var channel = sender as CtrlChannel;
            if (channel == null)
            {
                return;
            }

            // Global switch: when set, nothing is narrowed, not even for registered channels.
            if (RestrictionHelper.UnblockAllSettings == true)
            {
                return;
            }

            lock (m_objCapslock)
            {
                if (SettingItem == CtrlChannelCapabilities.icSensorList)
                {
                    // Sensor list is not restricted
                    return;
                }
                if (_registeredChannels != null && _registeredChannels.Contains(channel) == true)
                {
                    // args is passed by ref, so this assignment replaces the capability value the
                    // caller sees.
                    args = RestrictionHelper.RestictCapability(args);
                }
            }
        }


        /// <summary>
        /// Only the disposing path unregisters, but the flag is set either way, so a second call is
        /// a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    CtrlChannel.UnregisterCapabilitiesUpdater(this);
                }
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so callers must cast to IDisposable, as RecorderObserver does.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }

    // impacts all EventBits which will re used by timecounters
    internal class EventBitCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<Perception.ILO.Engine.CtrlEventBitCapabilities> , IDisposable
    {
        private bool _disposedValue;
        private Object m_objCapslock = new Object();
        /// <summary>
        /// Event bits whose capabilities are narrowed; duplicates are kept out by RegisterChannel.
        /// </summary>
        List<CtrlEventBit> _registeredChannels = new List<CtrlEventBit>();

        public EventBitCapabilityRestrictor()
        {
            // Registered for CtrlEventBit for the lifetime of the instance; Dispose undoes it.
            CtrlEventBit.RegisterCapabilitiesUpdater(this);
        }
        internal void RegisterChannel(CtrlEventBit bit)
        {
            lock (m_objCapslock)
            {
                if (_registeredChannels.Contains(bit) == false)
                {
                    _registeredChannels.Add(bit);
                }
            }
        }
        internal void UnregisterChannel(CtrlEventBit bit)
        {
            lock (m_objCapslock)
            {
                if (_registeredChannels.Contains(bit) == true)
                {
                    _registeredChannels.Remove(bit);
                }
            }
        }

        void ICapabilitiesUpdater<CtrlEventBitCapabilities>.Update(CtrlEventBitCapabilities SettingItem, object sender, ref Perception.ILO.Engine.Capabilities args)
        {
            // Only CtrlEventBit senders are considered; others leave args as they are.
            var channel = sender as CtrlEventBit;
            if (channel == null)
            {
                return;
            }

            // With the global unblock flag set, registered bits keep their full capabilities.
            if (RestrictionHelper.UnblockAllSettings == true)
            {
                return;
            }

            lock (m_objCapslock)
            {
                // Unlike the analog restrictor, no setting is exempt: every capability of a
                // registered bit is passed through RestictCapability.
                if (_registeredChannels != null && _registeredChannels.Contains(channel) == true)
                {
                    args = RestrictionHelper.RestictCapability(args);
                }
            }
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    CtrlEventBit.UnregisterCapabilitiesUpdater(this);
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
