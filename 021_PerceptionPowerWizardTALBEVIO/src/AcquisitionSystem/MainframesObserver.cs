/*
 * Keeps one recorders observer for each connected mainframe of the acquisition system and offers
 * the channels and additional data providers of all of them as single combined lists. Mainframes
 * are picked up when the hardware reports them connected, when applying default settings finishes,
 * when the acquisition returns to idle, and when a deferred update ends. In that last case the
 * pickup runs on a background task. A mainframe with a busy recorder is skipped and marked for a
 * later retry. The dictionary of observers is the shared state, guarded by a lock on itself, and a
 * capability restrictor is told which mainframes are in use.
 */
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using Perception.Common;
using System.ComponentModel;
using System.Threading.Tasks;
namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Observes the mainframe collection and turns per-mainframe connect and disconnect into
    /// changes of the Channels and AdditionalDataProviders lists.
    /// </summary>
    internal class MainframesObserver : PropertyChanged
    {
        private CtrlMainFrames _mainframes;
        /// <summary>
        /// Maps each picked-up mainframe to its observer; it is also the lock object for every read
        /// and write of this map.
        /// </summary>
        private Dictionary<CtrlMainFrame, RecordersObserver> _mainframeObservers = new Dictionary<CtrlMainFrame, RecordersObserver>();
        private IPWHardwareProvider _provider;
        private CtrlAcquisitionSystem _acquisitionSystem;
        private MainframeCapabilityRestrictor _capabilityRestrictor = new MainframeCapabilityRestrictor();
        /// <summary>
        /// Set when a connect had to be skipped because a recorder was not idle; a single flag for
        /// all mainframes, so the idle retry rescans every mainframe.
        /// </summary>
        private bool _performMainframeConnectedWhenIdle;
        private TALBEVIOAcquisitionStateObserver _acquisitionStateObserver;
        /// <summary>
        /// The background refresh started on the end of a deferred update; only one runs at a time.
        /// </summary>
        private Task _updatingMainframesTask;

        /// <summary>
        /// Hooks the static end-of-deferred-update event before anything else. If the acquisition
        /// system cannot be created, the exception is logged and the observer stays empty, with no
        /// mainframe events hooked.
        /// </summary>
        public MainframesObserver(IPWHardwareProvider provider, TALBEVIOAcquisitionStateObserver acquisitionStateObserver)
        {
            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
            _provider = provider;
            _acquisitionStateObserver = acquisitionStateObserver;
            try
            {
                _acquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }

            if (_acquisitionSystem != null)
            {
                _acquisitionSystem.SetDefaultSettingsStarted += AcquisitionSystem_SetDefaultSettingsStarted;
                _acquisitionSystem.SetDefaultSettingsFinished += AcquisitionSystem_SetDefaultSettingsFinished;
            }
            if (_acquisitionStateObserver != null)
            {
                _acquisitionStateObserver.HookPropertyChanged(OnAcquisitionStateObserverPropertyChanged);
            }
            _mainframes = _acquisitionSystem?.MainFrames;
            if (_mainframes != null)
            {
                _mainframes.MainFrameConnected += OnMainframeConnected;
                _mainframes.MainFrameDisconnected += OnMainframeDisconnected;
            }
            // Initial pickup with force false: if a deferred update is under way, every mainframe
            // is skipped here and picked up later by the end-of-deferred-update handler, which
            // forces it.
            UpdatedMainframesCollection(false, true);
        }

        private void OnAcquisitionStateObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TALBEVIOAcquisitionStateObserver.AcquisitionState):
                    // Acts only on the change to Idle; other states leave the pending flag set.
                    if (_acquisitionStateObserver?.AcquisitionState != PWAcquisitionState.Idle)
                        return;

                    if (_performMainframeConnectedWhenIdle)
                    {
                        // The flag is cleared before the rescan, so a rescan that meets a busy
                        // recorder can set it again.
                        _performMainframeConnectedWhenIdle = false;
                        OnMainframesConnected(false,false);
                    }
                    break;
            }
        }

        private void UpdatedMainframesCollection(bool force, bool initialize)
        {
            if (_mainframes != null)
            {
                OnMainframesConnected( force, initialize);
            }
        }

        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // Acts only when no deferred update is still pending, and never for the end of a
            // replay start or of a background refresh (Busy), its own or another observer's.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                return;

            if (action == UpdatePerformanceManager.Action.ReplayStarted || (action & UpdatePerformanceManager.Action.Busy) != 0)
                return;
            // Remembered here because the task below reads it later, after the action value passed
            // to it has been widened with Busy.
            bool initialize = action == UpdatePerformanceManager.Action.ApplicationInitializing;
            // An end event that arrives while a refresh is still running is dropped, not queued.
            if (_updatingMainframesTask != null && !_updatingMainframesTask.IsCompleted)
                return;

            // The refresh is wrapped in its own begin and end of deferred updates, marked Busy.
            // force is true, so mainframes are not skipped because of that deferral.
            _updatingMainframesTask = Task.Factory.StartNew(() =>
            {
                UpdatePerformanceManager.Action asyncAction = action | UpdatePerformanceManager.Action.Busy;
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(asyncAction);
                try
                {
                    UpdatedMainframesCollection(true, initialize);
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.LogInfo("Exception while performing ApplicationInitializing\n");
                    DiagnosticsLogger.ReportException(e);
                }
                finally
                {
                    // In finally, so every begin is matched by an end even when the refresh
                    // throws.
                    UpdatePerformanceManager.FireEndDeferUpdatesEvent(asyncAction);
                }
            }, Task.Factory.CancellationToken, TaskCreationOptions.None, TaskScheduler.Default);
        }

        private void AcquisitionSystem_SetDefaultSettingsFinished()
        {
            // Applying default settings drops all observers when it starts and builds them again
            // here, from the new configuration.
            OnMainframesConnected(false, false);
        }

        private void AcquisitionSystem_SetDefaultSettingsStarted()
        {
            OnMainframesDisconnected();
        }

        /// <summary>
        /// Connects every mainframe without per-mainframe notifications, then raises one pair of
        /// notifications if any mainframe was added. Because it uses |= and not ||, every mainframe
        /// is still visited after the first addition.
        /// </summary>
        private void OnMainframesConnected(bool force, bool initialize)
        {
            bool modified = false;
            foreach (CtrlMainFrame mainFrame in _mainframes)
            {
                modified |= OnMainframeConnected(mainFrame, false, force, initialize);
            }
            if (modified)
            {
                NotifyPropertyChanged(nameof(Channels));
                NotifyPropertyChanged(nameof(AdditionalDataProviders));
            }
        }

        private void OnMainframesDisconnected()
        {
            bool modified = false;
            foreach (CtrlMainFrame mainFrame in _mainframes)
            {
                modified |= OnMainframeDisconnected(mainFrame, false);
            }

            if (modified)
            {
                NotifyPropertyChanged(nameof(Channels));
                NotifyPropertyChanged(nameof(AdditionalDataProviders));
            }
        }

        /// <summary>
        /// Builds a new list under the lock on each call, so callers can enumerate the result
        /// without holding the lock. The order follows the dictionary's enumeration.
        /// </summary>
        internal IReadOnlyCollection<IPWChannel> Channels
        {
            get
            {
                List<IPWChannel> channels = new List<IPWChannel>();
                lock (_mainframeObservers)
                {
                    foreach (var obs in _mainframeObservers)
                    {
                        channels.AddRange(obs.Value.Channels);
                    }
                }
                return channels;
            }
        }

        internal IReadOnlyCollection<IPWDataProvider> AdditionalDataProviders
        {
            get
            {
                List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
                lock (_mainframeObservers)
                {
                    foreach (var obs in _mainframeObservers)
                    {
                        dataProviders.AddRange(obs.Value.AdditionalDataProviders);
                    }
                }
                return dataProviders;
            }
        }
        private void OnMainframeDisconnected(object sender, CtrlMainFrame MainFrame)
        {
            // The channels of a mainframe that is gone leave the wizard at once, as a connected
            // mainframe's channels join it.
            OnMainframeDisconnected(MainFrame, true);
        }

        /// <summary>
        /// Returns true only if an observer existed and was removed. The restrictor unregisters the
        /// mainframe in either case. Notifications and disposal happen after the lock is released,
        /// and the observer is disposed after it has been unhooked.
        /// </summary>
        private bool OnMainframeDisconnected(CtrlMainFrame MainFrame, bool fireEventAllowed)
        {
            bool retVal = false;
            RecordersObserver recordersObserver;
            lock (_mainframeObservers)
            {
                if (_mainframeObservers.TryGetValue(MainFrame, out recordersObserver))
                {
                    _mainframeObservers.Remove(MainFrame);
                    recordersObserver.UnhookPropertyChanged(OnPropertyChanged);
                    retVal = true;
                }

                _capabilityRestrictor?.UnregisterMainframe(MainFrame);
            }

            if (fireEventAllowed && retVal)
            {
                NotifyPropertyChanged(nameof(Channels));
                NotifyPropertyChanged(nameof(AdditionalDataProviders));
            }

            if (recordersObserver != null)
                DisposeExtensions.Dispose(recordersObserver);

            return retVal;
        }

        private void OnMainframeConnected(object sender, CtrlMainFrame MainFrame)
        {
            OnMainframeConnected(MainFrame, true, false,false);
        }

        /// <summary>
        /// A null mainframe, or one with no recorders, counts as idle.
        /// </summary>
        private bool AreAllRecordersIdle(CtrlMainFrame mainFrame)
        {
            if(mainFrame != null)
            {
                foreach(CtrlRecorder recorder in mainFrame.Recorders)
                {
                    if (recorder.AcquisitionState != CtrlAcquisitionState.Idle)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when a new observer was created. A mainframe that already has one
        /// keeps it, so repeated connects are no-ops. Non-forced calls return false while any
        /// deferred update is under way.
        /// </summary>
        private bool OnMainframeConnected(CtrlMainFrame MainFrame, bool fireEventAllowed, bool force, bool initialize)
        {
            if (!AreAllRecordersIdle(MainFrame))
            {
                _performMainframeConnectedWhenIdle = true;
                return false;
            }
            if (!force && UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                return false;

            bool retVal = false;
            lock (_mainframeObservers)
            {
                RecordersObserver recordersObserver;
                if (!_mainframeObservers.TryGetValue(MainFrame, out recordersObserver))
                {
                    recordersObserver = new RecordersObserver(MainFrame, _provider, initialize);
                    recordersObserver.HookPropertyChanged(OnPropertyChanged);
                    _mainframeObservers.Add(MainFrame, recordersObserver);
                    retVal = true;
                }
            }

            if (fireEventAllowed && retVal)
            {
                NotifyPropertyChanged(nameof(Channels));
                NotifyPropertyChanged(nameof(AdditionalDataProviders));
            }

            return retVal;
        }

        /// <summary>
        /// An InUse change registers or unregisters that observer's mainframe in the restrictor.
        /// Every event from any observer, including that one, is then passed on unchanged to this
        /// object's listeners.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RecordersObserver.InUse))
            {
                var observer = sender as RecordersObserver;
                if (observer != null)
                {
                    if (observer.InUse)
                        _capabilityRestrictor?.RegisterMainframe(observer.Mainframe);
                    else
                        _capabilityRestrictor?.UnregisterMainframe(observer.Mainframe);
                }
            }

            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// Unhooks the static event first, so that no new refresh task is started during teardown.
        /// The restrictor is nulled so that later ?. calls on it do nothing.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;

                DisposeExtensions.Dispose(_capabilityRestrictor);
                _capabilityRestrictor = null;

                if (_acquisitionSystem != null)
                {
                    _acquisitionSystem.SetDefaultSettingsStarted -= AcquisitionSystem_SetDefaultSettingsStarted;
                    _acquisitionSystem.SetDefaultSettingsFinished -= AcquisitionSystem_SetDefaultSettingsFinished;
                    _acquisitionSystem = null;
                }

                if (_acquisitionStateObserver != null)
                {
                    _acquisitionStateObserver.UnhookPropertyChanged(OnAcquisitionStateObserverPropertyChanged);
                    _acquisitionStateObserver = null;
                }

                // The field is nulled before unhooking; the local keeps the collection reachable
                // for the unhook calls.
                var mainframes = _mainframes;
                _mainframes = null;
                if (mainframes != null)
                {
                    mainframes.MainFrameConnected -= OnMainframeConnected;
                    mainframes.MainFrameDisconnected -= OnMainframeDisconnected;
                }

                foreach (var observer in _mainframeObservers)
                {
                    if(observer.Value != null)
                    { 
                        DisposeExtensions.Dispose(observer.Value);
                    }
                }
                DisposeExtensions.Dispose(_mainframeObservers);
                _mainframeObservers.Clear();
            }
            base.DisposeInternal(disposing);
        }

        internal void GenerateTrigger()
        {
            // Triggers only when the acquisition system, its groups and the all-channels group all
            // exist; otherwise it does nothing.
            if (_acquisitionSystem != null && _acquisitionSystem.Groups != null && _acquisitionSystem.Groups.GroupAll != null)
                _acquisitionSystem.Groups.GroupAll.ManualTrigger();
        }
    }
}
