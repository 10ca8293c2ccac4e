/*
 * Connects the control acquisition system to PowerWizard in both directions. The constructor
 * creates the system through a factory, logging the exception and carrying on with null parts if
 * creation fails. It then listens for AcquisitionState changes on the system and for StorageActive
 * events on the all-group. Each notification combines the current control state with the cached
 * storage flag into a PowerWizard state and raises AcquisitionState only when that state differs.
 * Setting AcquisitionState stores nothing itself: it sends Run, Stop or Pause through an
 * asynchronous command handler, and the stored state follows once the hardware reports back.
 */
namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    using Perception.Core.Diagnostics;
    using Perception.Core.Property;
    using Perception.EngineCommon;
    using Perception.ILO.Engine;
    using Perception.ILO.Engine.Interfaces;
    using Perception.PowerWizard.Interfaces;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Class responsible to connect CtrlAcquisitionSytem to PowerWizard
    /// </summary>
    internal class TALBEVIOAcquisitionStateObserver : PropertyChanged
    {
        #region Fields

        /// <summary>
        /// Hardware provided by creation and owner of this object
        /// </summary>
        IPWHardwareProvider _provider;
        /// <summary>
        /// Last mapped state, written only by AcquisitionStateOrStorageActiveChanged; it holds the
        /// enum default until the first mapping succeeds.
        /// </summary>
        PWAcquisitionState _acquisitionState;
        CtrlGroup _groupall;
        AsynchCommandHandler _asynchCommandHandler;
        /// <summary>
        /// Cached storage flag, needed because the AcquisitionState property change carries no
        /// storage information.
        /// </summary>
        bool _storageActive = false;

        CtrlAcquisitionSystem _acquisitionSystem;

        #endregion Fields

        #region Constructors

        public TALBEVIOAcquisitionStateObserver(IPWHardwareProvider provider)
        {
            // Create Ctrl Objects to Control Acquisition System
            try
            {
                _acquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
            this._provider = provider;

            // Both stay null when the factory threw, and every later use is null-guarded, so the
            // object still constructs.
            _groupall = _acquisitionSystem?.Groups?.GroupAll;

            if (_groupall != null)
            {
                // Without the all-group no handler exists and the recording command methods do
                // nothing.
                _asynchCommandHandler = new AsynchCommandHandler(null, _groupall);
            }

            if (_acquisitionSystem != null) //ignore if it is forced (viewer like)
                HookPropertyChanged(this._acquisitionSystem.AcquisitionSystem, this.OnAcquisitionSystemPropertyChanged);

            HookGroup(_groupall);
            // Initial sync, because the events only report later changes.
            UpdateAcquisitionState();
        }
        #endregion Constructors        

        #region Functions

        private void HookGroup(CtrlGroup group)
        {
            if (group == null)
                return;

            group.StorageActiveChanged += Group_StorageActiveChanged;
        }

        private void UnhookGroup(CtrlGroup group)
        {
            if (group == null)
                return;

            group.StorageActiveChanged -= Group_StorageActiveChanged;
        }

        void OnAcquisitionSystemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AcquisitionState":
                    CtrlAcquisitionState? asn = this._acquisitionSystem?.AcquisitionSystem?.AcquisitionState;
                    if (asn.HasValue)
                        AcquisitionStateOrStorageActiveChanged(asn.Value, _storageActive);
                    break;
            }
        }

        private void Group_StorageActiveChanged(object e, bool newVal)
        {
            _storageActive = newVal;
            CtrlAcquisitionState? asn = this._acquisitionSystem?.AcquisitionSystem?.AcquisitionState;
            if (asn.HasValue)
                AcquisitionStateOrStorageActiveChanged(asn.Value, _storageActive);
        }

        /// <summary>
        /// Example: Acquiring with storage active gives Record, and without it gives Preview.
        /// Control states not listed keep the current state, so they raise no notification.
        /// </summary>
        private void AcquisitionStateOrStorageActiveChanged(CtrlAcquisitionState acquisitionState, bool storageActive)
        {
            var newState = AcquisitionState;

            switch (acquisitionState)
            {
                case CtrlAcquisitionState.Idle:
                    newState = PWAcquisitionState.Idle;
                    break;

                case CtrlAcquisitionState.Starting:
                    newState = PWAcquisitionState.Starting;
                    break;

                case CtrlAcquisitionState.Acquiring:
                    if (storageActive)
                        newState = PWAcquisitionState.Record;
                    else
                        newState = PWAcquisitionState.Preview;
                    break;

                default:
                    break;
            }
            // Prevents duplicate notifications, for example when storage toggles while the system
            // is Idle.
            if (newState == this.AcquisitionState)
                return;

            this._acquisitionState = newState;
            base.NotifyPropertyChanged("AcquisitionState");
        }

        private void UpdateAcquisitionState()
        {
            if (_groupall == null) return;

            // Reads the flag directly, since the event fires only on changes after hooking.
            _storageActive = _groupall.StorageActive;
            var _asn = _acquisitionSystem?.AcquisitionSystem?.AcquisitionState;
            if (_asn.HasValue)
                AcquisitionStateOrStorageActiveChanged(_asn.Value, _storageActive);
        }

        /// <summary>
        /// Detaches both listeners and disposes the handler, so no event reaches a disposed object.
        /// </summary>
        protected override void DisposeInternal(
            bool disposing)
        {
            if (disposing)
            {
                if (this._acquisitionSystem != null) //ignore if it is forced (viewer like)
                    UnhookPropertyChanged(this._acquisitionSystem.AcquisitionSystem, this.OnAcquisitionSystemPropertyChanged);

                if (_asynchCommandHandler != null)
                {
                    _asynchCommandHandler.Dispose();
                    _asynchCommandHandler = null;
                }

                UnhookGroup(_groupall);
                _groupall = null;
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Each of these command methods silently does nothing when no handler exists.
        /// </summary>
        private void StartRecording()
        {
            if (_asynchCommandHandler == null)
                return;

            _asynchCommandHandler.Run();
        }

        private void StopRecording()
        {
            if (_asynchCommandHandler == null)
                return;

            _asynchCommandHandler.Stop();
        }

        private void PauseRecording()
        {
            if (_asynchCommandHandler == null)
                return;

            _asynchCommandHandler.Pause();
        }

        private void PreviewRecording()
        {
            if (_asynchCommandHandler == null)
                return;

            _asynchCommandHandler.Pause(); // NOTE: PowerWizard calls StopRecording before it calls PreviewRecording
        }

        #endregion

        #region Properties

        /// <summary>
        /// <see cref="IPWAcquisitionStateObserver.AcquisitionState"/>
        /// </summary>
        internal PWAcquisitionState AcquisitionState
        {
            get { return _acquisitionState; }
            set
            {
                var state = value;

                // A request for the state already stored sends no command; for example, asking for
                // Record while in Record does nothing.
                if (this.AcquisitionState == state)
                    return;

                switch (value)
                {
                    case PWAcquisitionState.Idle:
                        StopRecording();
                        break;

                    case PWAcquisitionState.Record:
                        StartRecording();
                        break;

                    case PWAcquisitionState.Preview:
                        PreviewRecording();
                        break;

                    case PWAcquisitionState.Starting:
                        // Asking for Starting sends Run to the hardware as well.
                        StartRecording();
                        break;

                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
