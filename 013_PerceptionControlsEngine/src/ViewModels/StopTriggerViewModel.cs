/*
 * Backs the stop-trigger section of the acquisition setup view: its visibility, the
 * external-trigger checkbox and drawing, the RTFDB option and link, and a help message. It listens
 * to three sources, the acquisition setup, its trigger setup and that trigger setup's
 * capabilities, and turns their property changes into notifications for the derived properties.
 * DisposeInternal unhooks the three sources in the reverse order of the constructor. The optional
 * owner only decides whether the RTFDB settings link or plain text is shown.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CProperty = Perception.Core.Property;
using CBinding = Perception.Core.Binding;
using Perception.Core.Extensions;

namespace Perception.Controls.Engine.ViewModels {
    using ILO = Perception.ILO.Engine;
    using Interfaces = Perception.ILO.Engine.Interfaces;
    internal class StopTriggerViewModel : AcquisitionStateViewModel {
        private Interfaces.IAcquisitionSetup _setup;
        private Interfaces.IAcquisitionTriggerSetup _triggerSetup;
        private Interfaces.ICapabilitiesCollection _triggerCapas;
        private IAcquisitionSetupCockpitViewModel _owner;
        private ICommand _explanationClickCommand;
        private ICommand _commandRTFDB;

        private StopTriggerViewModel() : base(null) {
        }

        internal StopTriggerViewModel(
           Interfaces.IAcquisitionSetup setup,
           Interfaces.IAcquisitionSystem acquisitionSystem,
           IAcquisitionSetupCockpitViewModel owner = null) : base(acquisitionSystem) {
            _setup = setup;
            _owner = owner;
            // Null-conditional reads, so a null setup leaves the trigger setup and capabilities
            // null as well.
            _triggerSetup = _setup?.TriggerSetup;
            _triggerCapas = _triggerSetup?.Capabilities;
            CProperty.PropertyChanged.HookPropertyChanged(_setup, OnSetupChanged);
            CProperty.PropertyChanged.HookPropertyChanged(_triggerSetup, OnTriggerSetupChanged);
            CProperty.PropertyChanged.HookPropertyChanged(_triggerCapas, OnCapabilitiesSetupChanged);
        }

        protected override void DisposeInternal(
           bool disposing) {
            if (disposing) {
                CProperty.PropertyChanged.UnhookPropertyChanged(_triggerCapas, OnCapabilitiesSetupChanged);
                CProperty.PropertyChanged.UnhookPropertyChanged(_triggerSetup, OnTriggerSetupChanged);
                CProperty.PropertyChanged.UnhookPropertyChanged(_setup, OnSetupChanged);
            }
            base.DisposeInternal(disposing);
        }

        public ICommand CommandExplanationClick {
            get {
                // Created once on first read. CanExplain is constant true, so the command is
                // always executable.
                return _explanationClickCommand ??
                    (_explanationClickCommand = new CBinding.CommandHandler(() => CommandExplanationClicked(), () => CanExplain));
            }
        }


        public ICommand CommandRTFDB {
            get {
                // Looked up by its settings URI on first read and cached afterwards.
                return _commandRTFDB ?? (_commandRTFDB = CBinding.CommandProvider.GetCommand("settings://RTFDB"));
            }
        }

        void CommandExplanationClicked() {
            MessageBox.Show("Auto trigger and analog channel trigger are not supported as stop trigger.\n", "Perception", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public bool CanExplain { get { return true; } }


        private void OnCapabilitiesSetupChanged(
            object sender,
            PropertyChangedEventArgs e) {
            // A capability change to StopTriggerSourceMask can change its maximum value, which
            // decides VisibilityRTFDB.
            if (e.PropertyName == nameof(Interfaces.IAcquisitionTriggerSetup.StopTriggerSourceMask)) {
                NotifyPropertyChanged(nameof(VisibilityRTFDB));
            }
        }

        protected override void AcquisitionIdleChanged() {
            // Only the checkbox state is refreshed on idle changes before the base handling.
            NotifyPropertyChanged(nameof(IsCheckedExternalTrigger));
            base.AcquisitionIdleChanged();
        }

        private void OnTriggerSetupChanged(
            object sender,
            PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(Interfaces.IAcquisitionTriggerSetup.TriggerSourceMask):
                // Both masks feed the external-trigger checkbox and drawing, so a change to either
                // refreshes the same set.
                case nameof(Interfaces.IAcquisitionTriggerSetup.StopTriggerSourceMask):
                    NotifyTriggerProperties();
                    break;
                default:
                    break;
            }
        }

        private void OnSetupChanged(
           object sender,
           PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(Interfaces.IAcquisitionSetup.PostTriggerMode):
                case nameof(Interfaces.IAcquisitionSetup.DataStorageMode):
                    NotifyPropertyChanged(nameof(VisibilityStopTrigger));
                    break;
                case nameof(Interfaces.IAcquisitionSetup.ExternalTriggerIn):
                    // The trigger direction decides the alignment of the drawing parts.
                    NotifyPropertyChanged(nameof(AlignmentNotTriggeredPart));
                    NotifyPropertyChanged(nameof(AlignmentTriggeredPart));
                    NotifyPropertyChanged(nameof(IsCheckedExternalTrigger));
                    NotifyPropertyChanged(nameof(VisibilityExternalTriggerDrawing));
                    break;
                default:
                    break;
            }
        }

        private void NotifyTriggerProperties() {
            NotifyPropertyChanged(nameof(AlignmentNotTriggeredPart));
            NotifyPropertyChanged(nameof(AlignmentTriggeredPart));
            NotifyPropertyChanged(nameof(IsCheckedExternalTrigger));
            NotifyPropertyChanged(nameof(IsCheckedRTFDBTrigger));
            NotifyPropertyChanged(nameof(VisibilityExternalTriggerDrawing));
        }

        public Visibility VisibilityStopTrigger {
            get {
                // Shown only in StopTrigger mode, and never with Continuous storage, which matches
                // IsStopAcquisition forcing "stop at once" there.
                if (_setup.PostTriggerMode == ILO.CtrlPostTriggerMode.StopTrigger && _setup.DataStorageMode != ILO.CtrlDataStorageMode.Continuous) {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility VisibilityExternalTriggerDrawing {
            get {
                // Visible only when External is set in both the start and the stop mask. It is
                // Hidden rather than Collapsed, so its space stays reserved.
                if (_triggerSetup.TriggerSourceMask.HasFlag(ILO.CtrlTriggerSourceMask.External) &&
                     _triggerSetup.StopTriggerSourceMask.HasFlag(ILO.CtrlStopTriggerSourceMask.External)) {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        public Visibility VisibilityRTFDB {
            get {
                // RTFDB is offered only when the largest allowed value of StopTriggerSourceMask in
                // the capabilities contains the RTFDBEvent flag.
                if (_triggerCapas != null && new ILO.TypedCapabilities<ILO.CtrlStopTriggerSourceMask>(_triggerCapas[nameof(Interfaces.IAcquisitionTriggerSetup.StopTriggerSourceMask)]).MaximumValue.HasFlag(ILO.CtrlStopTriggerSourceMask.RTFDBEvent)) {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility VisibilityRTFDBLink {
            get {
                // Shown only when an owner was given and its settings grid is visible.
                if (_owner == null || _owner.VisibilitySettingsGrid != Visibility.Visible) {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility VisibilityRTFDBText {
            get {
                // The exact complement of VisibilityRTFDBLink, so exactly one of link and text is
                // visible.
                if (VisibilityRTFDBLink == Visibility.Visible) {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public VerticalAlignment AlignmentTriggeredPart {
            get {
                // Trigger0Out puts the triggered part at the top. Every other direction puts it at
                // the bottom, and AlignmentNotTriggeredPart always takes the opposite side.
                if (_setup.ExternalTriggerIn.Direction == ILO.CtrlDirection.Trigger0Out) {
                    return VerticalAlignment.Top;
                } else {
                    return VerticalAlignment.Bottom;
                }
            }
        }

        public VerticalAlignment AlignmentNotTriggeredPart {
            get {
                if (AlignmentTriggeredPart == VerticalAlignment.Top) {
                    return VerticalAlignment.Bottom;
                } else {
                    return VerticalAlignment.Top;
                }
            }
        }

        public bool IsCheckedExternalTrigger {
            get {
                // True only when External is in both masks, matching
                // VisibilityExternalTriggerDrawing.
                if (_triggerSetup.TriggerSourceMask.HasFlag(ILO.CtrlTriggerSourceMask.External) &&
                    _triggerSetup.StopTriggerSourceMask.HasFlag(ILO.CtrlStopTriggerSourceMask.External)) {
                    return true;
                }
                return false;
            }
            set {
                // Checking sets External in both masks. Unchecking clears it only from the stop
                // mask, so the start mask keeps External and the getter then reads false.
                if (value) {
                    _triggerSetup.TriggerSourceMask |= ILO.CtrlTriggerSourceMask.External;
                    _triggerSetup.StopTriggerSourceMask |= ILO.CtrlStopTriggerSourceMask.External;
                } else {
                    _triggerSetup.StopTriggerSourceMask &= ~ILO.CtrlStopTriggerSourceMask.External;
                }
            }
        }

        public bool IsCheckedRTFDBTrigger {
            get {
                // Reflects whether RTFDBEvent is set in the stop mask.
                return _triggerSetup.StopTriggerSourceMask.HasFlag(ILO.CtrlStopTriggerSourceMask.RTFDBEvent);
            }
            set {
            }
        }
    }
}
