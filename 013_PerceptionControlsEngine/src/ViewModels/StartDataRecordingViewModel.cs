/*
 * Turns an acquisition setup into bindable values for the data-recording start section: one
 * boolean per storage mode, a pre-trigger text value, its visibility and two enable flags. The
 * constructor hooks three sources: the setup's property changes, the change notifications of its
 * capabilities collection, and, when the setup implements INotifyDataErrorInfo, its error changes.
 * Each handler turns a setup property name into the view-model property names that depend on it,
 * so bound views re-read them. DisposeInternal unhooks the same handlers. The storage mode is the
 * shared state behind every mode boolean. Each mode setter writes it only when given true.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Core.Conversion;
using Perception.Controls.Engine.Commands;

namespace Perception.Controls.Engine.ViewModels
{
   public class StartDataRecordingViewModel : AcquisitionStateViewModel
   {
      #region Members

      /// <summary>
      /// Holds every value shown here: each property reads from it or writes to it, and none keeps
      /// a copy.
      /// </summary>
      IAcquisitionSetup _setup;
      /// <summary>
      /// The setup cast to INotifyDataErrorInfo. It is null when the setup does not implement it,
      /// and then the constructor forwards no errors.
      /// </summary>
      INotifyDataErrorInfo _errorInfo;
      ICapabilitiesCollection _capas;

      #endregion

      #region Constructor and Destructor

      /// <summary>
      /// Leaves every field null. Only members that use null-conditional access, such as
      /// DataStorageMode, have a fallback value.
      /// </summary>
      StartDataRecordingViewModel() : base(null) { }

      /// <summary>
      /// The optional acquisition system goes to the base class, which drives
      /// AcquisitionIdleChanged.
      /// </summary>
      public StartDataRecordingViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem = null) : base(acquisitionSystem)
      {
         _setup = setup;
         _errorInfo = _setup as INotifyDataErrorInfo;
         _capas = _setup?.Capabilties;

         // The fields are assigned before hooking, so a handler called at any time sees all three
         // references.
         _capas.HookPropertyChanged(OnCapabilityChanged);
         _setup.HookPropertyChanged(OnPropertyChanged);

         if (_errorInfo != null)
         {
            _errorInfo.HookDataErrorChanged(OnErrorChanged);

            // Copies the errors that already exist into this view model, under PreTrigger instead
            // of the setup's PreTriggerInSeconds, so a bound field shows them before any change
            // event arrives.
            SetErrors(nameof(PreTrigger), _errorInfo.GetErrors(nameof(_setup.PreTriggerInSeconds)));
         }
      }

      /// <summary>
      /// Unhooks only on explicit disposal, then lets the base class finish.
      /// </summary>
      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
         {
            _capas.UnhookPropertyChanged(OnCapabilityChanged);
            _setup.UnhookPropertyChanged(OnPropertyChanged);
            _errorInfo.UnhookDataErrorChanged(OnErrorChanged);
         }

         base.DisposeInternal(disposing);
      }
      #endregion

      #region Commands

      /// <summary>
      /// Builds a new command instance on each read.
      /// </summary>
      public ICommand ExplainStorageModesCommand { get => new ExplainStorageModesCommand(); }

      #endregion


      #region HandlePropertyChanges

      /// <summary>
      /// Only PreTriggerInSeconds errors are forwarded, again under the PreTrigger key. All other
      /// property errors are ignored.
      /// </summary>
      void OnErrorChanged(object sender, DataErrorsChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_setup.PreTriggerInSeconds):
               SetErrors(nameof(PreTrigger), _errorInfo.GetErrors(e.PropertyName));
               break;
            case nameof(_setup.PostTriggerInSeconds):
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// A storage-mode change raises all four mode booleans and the visibility, because each one
      /// is derived from that single value. Switching from Continuous to Dual flips IsContinousMode
      /// to false, flips IsDualMode to true, and changes PreTriggerVisibility from Hidden to
      /// Visible.
      /// </summary>
      void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_setup.DataStorageMode):
               NotifyPropertyChanged(nameof(IsContinousMode));
               NotifyPropertyChanged(nameof(IsDualMode));
               NotifyPropertyChanged(nameof(IsSlowSweepMode));
               NotifyPropertyChanged(nameof(IsFastSweepMode));
               NotifyPropertyChanged(nameof(PreTriggerVisibility));
               break;
            case nameof(_setup.PreTriggerInSeconds):
               NotifyPropertyChanged(nameof(PreTrigger));
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Enable flags can depend on the idle state, so they are re-raised before the base class
      /// handles the change.
      /// </summary>
      protected override void AcquisitionIdleChanged()
      {
         NotifyPropertyChanged(nameof(IsEnabledDataStorageMode));
         NotifyPropertyChanged(nameof(IsEnabledPretrigger));
         base.AcquisitionIdleChanged();
      }


      /// <summary>
      /// Capability entries use the setup's property names as keys, so the same nameof values
      /// select the matching enable flag.
      /// </summary>
      void OnCapabilityChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_setup.DataStorageMode):
               NotifyPropertyChanged(nameof(IsEnabledDataStorageMode));
               break;
            case nameof(_setup.PreTriggerInSeconds):
               NotifyPropertyChanged(nameof(IsEnabledPretrigger));
               break;
            default:
               break;
         }
      }


      #endregion

      #region PerceptionSettings

      /// <summary>
      /// Falls back to Continuous when there is no setup. The setter writes only when the value
      /// differs, so an unchanged mode is never written back to the setup.
      /// </summary>
      CtrlDataStorageMode DataStorageMode
      {
         get => _setup?.DataStorageMode ?? CtrlDataStorageMode.Continuous;
         set
         {
            if (_setup == null)
               return;
            if (_setup.DataStorageMode != value)
               _setup.DataStorageMode = value;
         }
      }

      #endregion

      #region IAcquisitionSetup Members

      /// <summary>
      /// Re-raised both on capability changes and on idle-state changes.
      /// </summary>
      public bool IsEnabledDataStorageMode => IsCapabilityEnabled(_capas, nameof(_setup.DataStorageMode));


      public bool IsEnabledPretrigger => IsCapabilityEnabled(_capas, nameof(_setup.PreTriggerInSeconds));


      /// <summary>
      /// A false value is ignored. If unchecking one mode option sends false, it cannot overwrite
      /// the mode that another option just set.
      /// </summary>
      public bool IsContinousMode
      {
         get => DataStorageMode == CtrlDataStorageMode.Continuous;
         set
         {
            if (value)
               DataStorageMode = CtrlDataStorageMode.Continuous;
         }
      }

      public bool IsDualMode
      {
         get => DataStorageMode == CtrlDataStorageMode.Dual;
         set
         {
            if (value)
               DataStorageMode = CtrlDataStorageMode.Dual;
         }
      }

      public bool IsSlowSweepMode
      {
         get => DataStorageMode == CtrlDataStorageMode.MultipleSweeps;
         set
         {
            if (value)
            {
               // Slow sweep mode also forces the post-trigger mode to SingleSweep unless it is
               // Off, which stays as it is.
               DataStorageMode = CtrlDataStorageMode.MultipleSweeps;
               // Checked because the DataStorageMode setter above also tolerates a missing setup.
               if (_setup != null)
               {
                  if (_setup.PostTriggerMode != CtrlPostTriggerMode.Off)
                     _setup.PostTriggerMode = CtrlPostTriggerMode.SingleSweep;
               }
            }
         }
      }

      public bool IsFastSweepMode
      {
         get => DataStorageMode == CtrlDataStorageMode.FastSweep;
         set
         {
            if (value)
               DataStorageMode = CtrlDataStorageMode.FastSweep;
         }
      }

      /// <summary>
      /// Hidden rather than Collapsed, so the pre-trigger area keeps its layout space in Continuous
      /// mode.
      /// </summary>
      public Visibility PreTriggerVisibility
      {
         get => DataStorageMode == CtrlDataStorageMode.Continuous ? Visibility.Hidden : Visibility.Visible;
      }
      #endregion

      #region Pre and Post-Trigger Setup


      /// <summary>
      /// Formats the stored seconds with the "s" unit. The setter stores the value only when
      /// conversion does not yield NaN. Otherwise it re-raises PreTrigger, so the view re-reads the
      /// stored value instead of keeping the rejected text.
      /// </summary>
      public string PreTrigger
      {
         get => FloatingPoint.ConvertDoubleToString(_setup.PreTriggerInSeconds, 4, "s");
         set
         {
            double sec = FloatingPoint.ConvertStringToDouble(value);
            if (!Double.IsNaN(sec))
               _setup.PreTriggerInSeconds = sec;
            else
               NotifyPropertyChanged(nameof(PreTrigger));
         }
      }

      #endregion
   }
}
