using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Capability updater for recorders: blocks the settings of registered recorders, except status
    /// and error values and the sampling rate of timer counter channel 1 or 3 when that channel is
    /// not in use.
    /// </summary>
    internal class RecorderCapabilityRestrictor : ICapabilitiesUpdater<CtrlRecorderCapabilities>, IDisposable
    {
        #region Private members and construction
        /// <summary>
        /// Used to ask whether a timer counter channel is part of the active setup.
        /// </summary>
        private RecordersObserver _Observer;

        private bool _disposedValue;
        private readonly object m_objCapslock = new object();
        private List<CtrlRecorder> _registeredRecorders = new List<CtrlRecorder>();

        public RecorderCapabilityRestrictor(RecordersObserver observer)
        {
            _Observer = observer;
            //Register this as the updater
            CtrlRecorder.RegisterCapabilitiesUpdater(this);
        }
        #endregion Private members and construction

        #region Internal / Public members

        internal int RegisteredRecorderCount
        {
            get
            {
                if (_registeredRecorders == null)
                {
                    return 0;
                }

                return _registeredRecorders.Count;
            }
        }

        /// <summary>
        /// Internal method to register a recorder with the restriction. Must be called when the recorder is used in the formula.
        /// </summary>
        /// <param name="recorder"></param>
        internal void RegisterRecorder(CtrlRecorder recorder)
        {
            // Registering or unregistering a recorder fires no capability change, so open views
            // keep their state until the next query.
            lock (m_objCapslock)
            {
                if (!_registeredRecorders.Contains(recorder))
                {
                    //Add to the restrction
                    _registeredRecorders.Add(recorder);
                }
            }
        }

        /// <summary>
        /// Internal method to unregister a recorder with the restriction. Must be called when the recorder is not used in the formula anymore.
        /// </summary>
        /// <param name="recorder"></param>
        internal void UnregisterRecorder(CtrlRecorder recorder)
        {
            lock (m_objCapslock)
            {
                if (_registeredRecorders.Contains(recorder))
                {
                    //Remove from the restrction
                    _registeredRecorders.Remove(recorder);
                }
            }
        }
        #endregion Internal / Public members

        #region ICapabilitiesUpdater
        void ICapabilitiesUpdater<CtrlRecorderCapabilities>.Update(CtrlRecorderCapabilities SettingItem, object sender, ref Capabilities args)
        {
            //Try to cast to the recorder
            var recorder = sender as CtrlRecorder;
            if (recorder == null)
                //if not possible return
                return;

            //Check if the restriction is bypassed
            if (RestrictionHelper.UnblockAllSettings)
                return;


            //Directly allow some settings....
            switch (SettingItem)
            {
                case CtrlRecorderCapabilities.CTRL_RECORDER_CAPABILITIES_RECORDERSTATUS://802
                    return;
                case CtrlRecorderCapabilities.CTRL_RECORDER_CAPABILITIES_LASTERRORRESULT://605
                    return;
                case CtrlRecorderCapabilities.CTRL_RECORDER_CAPABILITIES_LASTERRORDESCRIPTION://604
                    return;
                case CtrlRecorderCapabilities.CTRL_RECORDER_CAPABILITIES_LASTERROROCCURRED://751
                    return;
                default:
                    break;
            }


            //Check if we must restrict the recorder, if it is one of the registered recorders limit it
            lock (m_objCapslock)
            {
                //Allow Channel 1 and 3 rate change
                if(SettingItem == CtrlRecorderCapabilities.CTRL_RECORDER_CAPABILITIES_SAMPLINGRATE_CHANNEL_1)
                {
                    // The count check guards the index; a recorder with fewer channels falls
                    // through to the normal restriction.
                    if (recorder.TimerCounterChannels.Count > 1)
                    {
                        var ch = recorder.TimerCounterChannels[1];
                        // The rate of an unused channel stays editable even on a registered
                        // recorder.
                        if (!_Observer.IsUsed(ch))
                            return;
                    }
                }

                if (SettingItem == CtrlRecorderCapabilities.CTRL_RECORDER_CAPABILITIES_SAMPLINGRATE_CHANNEL_3)
                {
                    if (recorder.TimerCounterChannels.Count > 3)
                    {
                        var ch = recorder.TimerCounterChannels[3];
                        if (!_Observer.IsUsed(ch))
                            return;
                    }
                }

                // The channel rate checks come first, so they apply whether or not the recorder is
                // registered.
                if (_registeredRecorders == null)
                    return;

                if (_registeredRecorders.Contains(recorder))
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
                    CtrlRecorder.UnregisterCapabilitiesUpdater(this);
                }

                _disposedValue = true;
            }
        }
        #endregion IDisposable Support
    }
}
