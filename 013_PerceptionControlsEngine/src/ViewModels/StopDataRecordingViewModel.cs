/*
 * Presents the acquisition setup's post-trigger choice to a WPF view as radio-style booleans,
 * enable flags and a seconds text field, reading and writing IAcquisitionSetup directly. The
 * constructor hooks the setup's PropertyChanged and, when the setup implements
 * INotifyDataErrorInfo, its ErrorsChanged, and DisposeInternal unhooks both. The handlers map
 * changes of DataStorageMode, PostTriggerMode and PostTriggerInSeconds onto the derived
 * properties. The static _nonOffMode remembers the last mode other than Off, so choosing "end of
 * post-trigger" or switching to Dual storage can restore it.
 */
using System.ComponentModel;
using System.Windows;
using Core = Perception.Core;

namespace Perception.Controls.Engine.ViewModels {
    using ILO = Perception.ILO.Engine;
    using Interfaces = Perception.ILO.Engine.Interfaces;
    public class StopDataRecordingViewModel : AcquisitionStateViewModel {
        /// <summary>
        /// Static, so all instances share it: the last non-Off mode seen by any instance is what
        /// every instance restores. It starts as Immediate until a non-Off mode is observed.
        /// </summary>
        private static ILO.CtrlPostTriggerMode _nonOffMode = ILO.CtrlPostTriggerMode.Immediate;
        private Interfaces.IAcquisitionSetup _setup;
        private INotifyDataErrorInfo _errorInfo;

        private StopDataRecordingViewModel() : base(null) {
        }

        public StopDataRecordingViewModel(
           Interfaces.IAcquisitionSetup setup,
           Interfaces.IAcquisitionSystem acquisitionSystem) : base(acquisitionSystem) {
            _setup = setup;
            // The cast gives null when the setup does not report data errors, and error forwarding
            // is then skipped.
            _errorInfo = _setup as INotifyDataErrorInfo;
            if (_setup != null) {
                if (_setup.PostTriggerMode != ILO.CtrlPostTriggerMode.Off) {
                    _nonOffMode = _setup.PostTriggerMode;
                }
                Core.Property.PropertyChanged.HookPropertyChanged(_setup, OnPropertyChanged);
            }
            if (_errorInfo != null) {
                Core.Property.PropertyChangedErrorInfo.HookDataErrorChanged(_errorInfo, OnErrorChanged);
                // Copies errors already present on PostTriggerInSeconds onto PostTrigger, so the
                // view shows them at once instead of only after the next ErrorsChanged.
                SetErrors(nameof(PostTrigger), _errorInfo.GetErrors(nameof(Interfaces.IAcquisitionSetup.PostTriggerInSeconds)));
            }
        }

        protected override void DisposeInternal(
           bool disposing) {
            if (disposing) {
                Core.Property.PropertyChanged.UnhookPropertyChanged(_setup, OnPropertyChanged);
                Core.Property.PropertyChangedErrorInfo.UnhookDataErrorChanged(_errorInfo, OnErrorChanged);
            }
            base.DisposeInternal(disposing);
        }

        private void OnPropertyChanged(
           object sender,
           PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(Interfaces.IAcquisitionSetup.DataStorageMode):
                    // Dual storage does not keep Off. For example, with the mode Off and
                    // _nonOffMode EachTrigger, switching storage to Dual sets the mode back to
                    // EachTrigger.
                    if (_setup.DataStorageMode == ILO.CtrlDataStorageMode.Dual) {
                        _setup.PostTriggerMode = _nonOffMode;
                    }
                    // Both properties read DataStorageMode, so they must be refreshed here as well
                    // as through NotifyPostTrigger.
                    NotifyPropertyChanged(nameof(IsEnabledStopAcquisition));
                    NotifyPropertyChanged(nameof(IsStopAcquisition));
                    NotifyPostTrigger();
                    break;
                case nameof(Interfaces.IAcquisitionSetup.PostTriggerMode):
                    // Off is never stored, so _nonOffMode always holds a real post-trigger mode to
                    // return to.
                    if (_setup.PostTriggerMode != ILO.CtrlPostTriggerMode.Off) {
                        _nonOffMode = _setup.PostTriggerMode;
                    }
                    NotifyPostTrigger();
                    break;
                // Only the text depends on the seconds value; the mode flags are untouched.
                case nameof(Interfaces.IAcquisitionSetup.PostTriggerInSeconds):
                    NotifyPropertyChanged(nameof(PostTrigger));
                    break;
                default:
                    break;
            }
        }

        private void OnErrorChanged(
           object sender,
           DataErrorsChangedEventArgs e) {
            // Only PostTriggerInSeconds errors are forwarded, and they are re-filed under
            // PostTrigger, the name the view binds to.
            if (e.PropertyName == nameof(Interfaces.IAcquisitionSetup.PostTriggerInSeconds)) {
                SetErrors(nameof(PostTrigger), _errorInfo.GetErrors(e.PropertyName));
            }
        }

        protected override void AcquisitionIdleChanged(
           ) {
            // The enable flags depend on IsAcquisitionIdle, so they are refreshed before the base
            // handling runs.
            NotifyPostTrigger();
            NotifyPropertyChanged(nameof(IsEnabledStopAcquisition));
            base.AcquisitionIdleChanged();
        }

        /// <summary>
        /// Raises every property derived from PostTriggerMode, DataStorageMode or the idle state. A
        /// new derived property must be added here, or the view will show stale values.
        /// </summary>
        private void NotifyPostTrigger(
           ) {
            NotifyPropertyChanged(nameof(PostTrigger));
            NotifyPropertyChanged(nameof(VisibilityPostTrigger));
            NotifyPropertyChanged(nameof(IsEndOfPosttrigger));
            NotifyPropertyChanged(nameof(IsEnabledEndOfPosttrigger));
            NotifyPropertyChanged(nameof(IsPosttriggerEachTrigger));
            NotifyPropertyChanged(nameof(IsPosttriggerImmediate));
            NotifyPropertyChanged(nameof(IsPosttriggerStopTrigger));
            NotifyPropertyChanged(nameof(IsEnabledEachTrigger));
            NotifyPropertyChanged(nameof(IsEnabledStopTrigger));
            NotifyPropertyChanged(nameof(IsEnabledImmediate));
        }

        /// <summary>
        /// Continuous storage always reads as "stop at once", whatever PostTriggerMode holds.
        /// </summary>
        public bool IsStopAcquisition {
            get { return _setup.PostTriggerMode == ILO.CtrlPostTriggerMode.Off || _setup.DataStorageMode == ILO.CtrlDataStorageMode.Continuous; }
            // A false write is ignored, so unchecking one radio option never changes the mode.
            // Only the option set to true writes.
            set {
                if (value) {
                    _setup.PostTriggerMode = ILO.CtrlPostTriggerMode.Off;
                }
            }
        }

        public bool IsEndOfPosttrigger {
            get {
                // The exact complement of IsStopAcquisition, which makes it Continuous storage or
                // the Off mode.
                return !IsStopAcquisition;
            }
            set {
                if (value) {
                    // Restores the remembered mode rather than picking one. For example, after
                    // Immediate and then Off, it writes Immediate.
                    _setup.PostTriggerMode = _nonOffMode;
                }
            }
        }

        /// <summary>
        /// The three mode flags are false whenever IsStopAcquisition is true, even if
        /// PostTriggerMode holds their value under Continuous storage.
        /// </summary>
        public bool IsPosttriggerImmediate {
            get {
                return !IsStopAcquisition && _setup.PostTriggerMode == ILO.CtrlPostTriggerMode.Immediate;
            }

            set {
                if (value) {
                    _setup.PostTriggerMode = ILO.CtrlPostTriggerMode.Immediate;
                }
            }
        }

        public bool IsPosttriggerEachTrigger {
            get {
                return !IsStopAcquisition && _setup.PostTriggerMode == ILO.CtrlPostTriggerMode.EachTrigger;
            }

            set {
                if (value) {
                    _setup.PostTriggerMode = ILO.CtrlPostTriggerMode.EachTrigger;
                }
            }
        }

        public bool IsPosttriggerStopTrigger {
            get {
                return !IsStopAcquisition && _setup.PostTriggerMode == ILO.CtrlPostTriggerMode.StopTrigger;
            }

            set {
                if (value) {
                    _setup.PostTriggerMode = ILO.CtrlPostTriggerMode.StopTrigger;
                }
            }
        }

        public string PostTrigger {
            get {
                // Formats the seconds with a precision limit of 4 and an "s" postfix.
                return Core.Conversion.FloatingPoint.ConvertDoubleToString(_setup.PostTriggerInSeconds, authorizedMaximumFloatingPointPrecision : 4, postfix : "s");
            }
            set {
                double newValue = Core.Conversion.FloatingPoint.ConvertStringToDouble(value);
                // When the conversion returns NaN, the setup is left unchanged. The notification
                // then makes the view re-read the getter, which replaces the typed text with the
                // stored value.
                if (!double.IsNaN(newValue)) {
                    _setup.PostTriggerInSeconds = newValue;
                } else {
                    NotifyPropertyChanged(nameof(PostTrigger));
                }
            }
        }

        public bool IsEnabledEndOfPosttrigger {
            // Disabled under Continuous storage, where IsStopAcquisition is forced, and while an
            // acquisition is running.
            get { return _setup.DataStorageMode != ILO.CtrlDataStorageMode.Continuous && IsAcquisitionIdle; }
        }

        public bool IsEnabledImmediate {
            // Also needs a mode other than Off, so the mode options stay disabled while "stop at
            // once" is chosen.
            get { return IsEnabledEndOfPosttrigger && IsAcquisitionIdle && _setup.PostTriggerMode != ILO.CtrlPostTriggerMode.Off; }
        }

        public bool IsEnabledStopAcquisition {
            // "Stop at once" can be chosen only in FastSweep or SwitchableASAP storage. In Dual
            // mode, a setup switched to Dual is moved off Off by the handler above.
            get { return (_setup.DataStorageMode == ILO.CtrlDataStorageMode.FastSweep || _setup.DataStorageMode == ILO.CtrlDataStorageMode.SwitchableASAP) && IsAcquisitionIdle; }
        }

        public bool IsEnabledStopTrigger {
            get {
                // Stop-trigger mode is offered only in SwitchableASAP and Dual storage while idle.
                // Any other mode, including values not listed, gives false.
                switch (_setup.DataStorageMode) {
                    case ILO.CtrlDataStorageMode.FastSweep:
                    case ILO.CtrlDataStorageMode.Continuous:
                        return false;
                    case ILO.CtrlDataStorageMode.SwitchableASAP:
                    case ILO.CtrlDataStorageMode.Dual:
                        return IsAcquisitionIdle;
                    default:
                        return false;
                }
            }
        }

        public bool IsEnabledEachTrigger {
            get {
                // Same storage-mode rule as IsEnabledStopTrigger.
                switch (_setup.DataStorageMode) {
                    case ILO.CtrlDataStorageMode.FastSweep:
                    case ILO.CtrlDataStorageMode.Continuous:
                        return false;
                    case ILO.CtrlDataStorageMode.SwitchableASAP:
                    case ILO.CtrlDataStorageMode.Dual:
                        return IsAcquisitionIdle;
                    default:
                        return false;
                }
            }
        }

        public Visibility VisibilityPostTrigger {
            // Hidden, not Collapsed, so the post-trigger field keeps its layout space when "stop
            // at once" is chosen.
            get { return IsEndOfPosttrigger ? Visibility.Visible : Visibility.Hidden; }
        }
    }
}
