using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Capability updater for timer counter channels: registered channels are blocked except their
    /// active state and excitation ports.
    /// </summary>
    internal class TimerCounterChannelCapabilityRestrictor : ICapabilitiesUpdater<CtrlTCCapabilities>, IDisposable
    {
        #region Private members and construction
        private bool _disposedValue;
        private readonly object m_objCapslock = new object();
        private List<CtrlTimerCounterChannel> _registeredChannels = new List<CtrlTimerCounterChannel>();

        public TimerCounterChannelCapabilityRestrictor()
        {
            //Register this as the updater
            CtrlTimerCounterChannel.RegisterCapabilitiesUpdater(this);
        }
        #endregion Private members and construction

        #region Internal / Public members
        /// <summary>
        /// Internal method to register a channel with the restriction. Must be called when the channel is used in the formula.
        /// </summary>
        /// <param name="channel"></param>
        internal void RegisterChannel(CtrlTimerCounterChannel channel)
        {
            // Registering or unregistering a channel fires no capability change.
            lock (m_objCapslock)
            {
                if (!_registeredChannels.Contains(channel))
                {
                    //Add to the restrction
                    _registeredChannels.Add(channel);
                }
            }
        }

        /// <summary>
        /// Internal method to unregister a channel with the restriction. Must be called when the channel is not used in the formula anymore.
        /// </summary>
        /// <param name="channel"></param>
        internal void UnregisterChannel(CtrlTimerCounterChannel channel)
        {
            lock (m_objCapslock)
            {
                if (_registeredChannels.Contains(channel))
                {
                    //Remove from the restrction
                    _registeredChannels.Remove(channel);
                }
            }
        }
        #endregion Internal / Public members

        #region ICapabilitiesUpdater
        void ICapabilitiesUpdater<CtrlTCCapabilities>.Update(CtrlTCCapabilities SettingItem, object sender, ref Capabilities args)
        {
            //Try to cast to the channel
            var channel = sender as CtrlTimerCounterChannel;
            if (channel == null)
                //if not possible return
                return;

            //Check if the restriction is bypassed
            if (RestrictionHelper.UnblockAllSettings)
                return;

            lock (m_objCapslock)
            {
                //Directly allow some settings....
                switch (SettingItem)
                {
                    // These settings stay editable on registered channels as well.
                    case CtrlTCCapabilities.CTRL_TC_CAPABILITIES_ISACTIVE:
                        return;
                    case CtrlTCCapabilities.CTRL_TC_CAPABILITIES_EXCITEPORTS:
                        return;
                    default:
                        break;
                }

                //Check if we must restrict the channel, if it is one of the registered channels limit it
                if (_registeredChannels != null && _registeredChannels.Contains(channel))
                {
                    args = RestrictionHelper.RestictCapability(args);
                }
            }
        }
        #endregion ICapabilitiesUpdater
        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    CtrlTimerCounterChannel.UnregisterCapabilitiesUpdater(this);
                }

                _disposedValue = true;
            }
        }
        #endregion IDisposable Support
    }
}
