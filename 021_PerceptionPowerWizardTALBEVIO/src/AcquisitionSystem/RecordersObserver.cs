/*
 * Observes every recorder of a mainframe. It builds one RecorderObserver per recorder, listens for
 * their InUse changes, and keeps a RecorderCapabilityRestrictor in step by registering recorders
 * as they become in use and unregistering them when they stop. When the first recorder becomes in
 * use, or earlier setup has not yet succeeded, it applies default mainframe acquisition settings
 * unless a load is running. It also owns a formulas observer whose DataProviders changes are
 * re-raised as AdditionalDataProviders, and it merges channels and in-use state across all
 * recorders.
 */
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    internal class RecordersObserver : PropertyChanged
    {
        private List<RecorderObserver> _recorders = new List<RecorderObserver>();
        private CtrlMainFrame _mainframe;
        private IPWHardwareProvider _provider;
        private RecorderCapabilityRestrictor _capaRestrictor;
        private GHSRTFormulasObserver _formulas;
        /// <summary>
        /// Becomes true once the first-use setup has run, or has been skipped because a load was
        /// running; while it is false, each recorder that becomes in use triggers another attempt.
        /// </summary>
        private bool _inializeMainframeSucceeded;

        /// <summary>
        /// If mainFrame is null, no recorders are observed and no formulas observer is created, but
        /// the capability restrictor is still built.
        /// </summary>
        internal RecordersObserver(CtrlMainFrame mainFrame, IPWHardwareProvider provider, bool initialize)
        {
            _mainframe = mainFrame;
            _provider = provider;

            // create controllers
            var recorders = mainFrame?.Recorders;
            if (recorders != null)
            {
                foreach (CtrlRecorder item in recorders)
                {
                    // Each recorder observer builds and, if initialize is set, disables its own
                    // channel wrappers during construction.
                    var recorder = new RecorderObserver(item, provider, initialize);
                    var hook = recorder as INotifyPropertyChanged;
                    if (hook != null) { hook.PropertyChanged += OnPropertyChanged; }
                    _recorders.Add(recorder);
                }
            }
            // register to observe changes at the Capabilities of the recorder
            // so we can restrict values to ensure the compatibility to other TALBEVIO DAQ Programs
            // (ensure values are in the same range or simply unchangeable)
            _capaRestrictor = new RecorderCapabilityRestrictor(this);

            // gather all LTI-Formulas and turn them into ExternalInput-Channels
            if (_mainframe != null)
            {
                _formulas = new GHSRTFormulasObserver(mainFrame, provider);
                var hook = _formulas as INotifyPropertyChanged;
                if (hook != null) { hook.PropertyChanged += OnGHSRTFormulasObserverPropertyChanged; }
            }
        }

        private void OnGHSRTFormulasObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DataProviders")
            {
                NotifyPropertyChanged("AdditionalDataProviders");
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InUse")
            {
                RecorderObserver recorder = sender as RecorderObserver;
                if (recorder != null)
                {
                    if (recorder.InUse)
                    {
                        // Checked before RegisterRecorder, so the count reflects earlier
                        // recorders. For example, the first recorder sees a count of 0 and runs
                        // the setup, then registers and the count becomes 1; a second recorder
                        // sees 1 with the flag true and only registers.
                        if (_capaRestrictor.RegisteredRecorderCount <= 0 || _inializeMainframeSucceeded == false)
                        {
                            // Set the mainframe up for new regigtered recorders.
                            // necessary if other devices have different settings for that.
                            if (_mainframe.AcquisitionSystem.IsLoading == false)
                            {
                                _inializeMainframeSucceeded = InitializeMainframeForFirstUse();
                            }
                            else
                            {
                                // During a load the loaded mainframe settings are kept, and the
                                // flag is set so that later recorders do not overwrite them.
                                _inializeMainframeSucceeded = true;
                            }
                        }
                        // track which recorders have already been added to the restricitons update process
                        // the very first recorder should set the global mainframe settings
                        _capaRestrictor.RegisterRecorder(recorder.Recorder);
                    }
                    else
                    {
                        // A recorder that is no longer in use is dropped from the restrictor's
                        // set.
                        _capaRestrictor.UnregisterRecorder(recorder.Recorder);
                    }
                }
            }
            // Every change, InUse included, is passed on unchanged to this observer's subscribers.
            NotifyPropertyChanged(e);
        }

        /// <summary>
        /// Existing start and trigger-source flags are kept and only the hardware-input start and
        /// external trigger bits are added. Both external inputs are replaced by new digital-in
        /// inputs that keep their debounce time; the start input is forced to a positive edge,
        /// while the trigger input keeps its behavior. The method always returns true.
        /// </summary>
        private bool InitializeMainframeForFirstUse()
        {
            IAcquisitionSetup acquisition = _mainframe.AcquisitionSystem.AcquisitionSetup;
            IAcquisitionTriggerSetup trigger = acquisition.TriggerSetup;

            // set Start on Hardware Input by default
            acquisition.StartFlags |= CtrlRecordingStartMode.icStartOnHardwareInput;
            acquisition.ExternalStart = new ExternalInput(CtrlDirection.icDigitalIn, acquisition.ExternalStart.DebounceTime, CtrlExternalInputBehavior.icPositiveEdge);

            // enable hw trigger-in
            trigger.TriggerSourceMask |= CtrlTriggerSourceMask.External;
            acquisition.ExternalTriggerIn = new ExternalInput(CtrlDirection.icDigitalIn, acquisition.ExternalTriggerIn.DebounceTime, acquisition.ExternalTriggerIn.Behavior);

            return true;
        }
        /// <summary>
        /// Recomputed on every read: true as soon as any recorder observer is in use.
        /// </summary>
        internal bool InUse
        {
            get
            {
                foreach (var recorder in _recorders)
                {
                    if (recorder.InUse)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal CtrlMainFrame Mainframe
        {
            get { return _mainframe; }
        }
        /// <summary>
        /// Builds a new list on each read, with channels grouped in recorder order.
        /// </summary>
        internal IReadOnlyList<IPWChannel> Channels
        {
            get
            {
                List<IPWChannel> list = new List<IPWChannel>();
                foreach (var recorder in _recorders)
                {
                    list.AddRange(recorder.Channels);
                }
                return list;
            }
        }

        /// <summary>
        /// Returns a new list copied from the formulas observer's providers on each read.
        /// </summary>
        internal IReadOnlyList<IPWDataProvider> AdditionalDataProviders
        {
            get
            {
                List<IPWDataProvider> list = new List<IPWDataProvider>();
                list.AddRange(_formulas.DataProviders);
                return list;
            }
        }
        internal bool IsUsed(CtrlTimerCounterChannel item)
        {
            foreach (var recorder in _recorders)
            {
                if (recorder.IsUsed(item) == true)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The restrictor is disposed first, and the event handlers are detached before the
        /// recorder observers and the formulas observer are disposed.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _capaRestrictor.Dispose();
                _capaRestrictor = null;
                Unhook();
                _mainframe = null;
                _recorders.Dispose();
                _recorders = null;
                _formulas.Dispose();
                _formulas = null;
            }
            base.DisposeInternal(disposing);
        }

        private void Unhook()
        {
            // The loop runs over a copy of the recorder list rather than the live list.
            List<RecorderObserver> collection = new List<RecorderObserver>(_recorders);
            foreach (var recorder in collection)
            {
                var hook = recorder as INotifyPropertyChanged;
                if (hook != null) { hook.PropertyChanged -= OnPropertyChanged; }
            }
            var hookForExternalFormulasRelevantChanges = _formulas as INotifyPropertyChanged;
            if (hookForExternalFormulasRelevantChanges != null) { hookForExternalFormulasRelevantChanges.PropertyChanged -= OnGHSRTFormulasObserverPropertyChanged; }
        }
    }
}
