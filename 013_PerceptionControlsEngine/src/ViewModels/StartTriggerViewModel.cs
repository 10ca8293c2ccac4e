/*
 * Exposes the start-trigger section of the acquisition setup. This covers which trigger sources
 * are set in the trigger setup's source mask, the external trigger edge and debounce, the
 * auto-trigger timeout and trigger arming, plus captions and visibilities. The constructor hooks
 * three notifiers: the setup, its TriggerSetup and that object's Capabilities. Each handler maps a
 * changed source property to the view-model properties derived from it, and DisposeInternal
 * unhooks them in reverse order. Source checkboxes toggle single mask bits with OR and AND-NOT, so
 * the other sources stay as they are. Each external-input edit builds a new ExternalInput from the
 * current values with one field replaced.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Core.Binding;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.Controls.Engine.Properties;

namespace Perception.Controls.Engine.ViewModels
{
   class StartTriggerViewModel : AcquisitionStateViewModel
   {
      #region Members

      /// <summary>
      /// Optional. Only the link visibilities read it, and they collapse when it is null.
      /// </summary>
      IAcquisitionSetupCockpitViewModel _owner;
      IAcquisitionSetup _setup;
      /// <summary>
      /// Read once in the constructor. Later replacement of the setup's TriggerSetup is not
      /// followed here.
      /// </summary>
      IAcquisitionTriggerSetup _triggerSetup;
      ICapabilitiesCollection _triggerCapas;

      /// <summary>
      /// Filled on first read of the matching command property and reused afterwards.
      /// </summary>
      ICommand _commandChannelTrigger;
      ICommand _commandRTFDB;

      #endregion

      #region Constructor and Destructor

      StartTriggerViewModel() : base(null) { }

      /// <summary>
      /// Both trigger references are derived from the setup before any handler is hooked.
      /// </summary>
      internal StartTriggerViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem, IAcquisitionSetupCockpitViewModel owner = null) 
         : base(acquisitionSystem)
      {
         _owner = owner;
         _setup = setup;
         _triggerSetup = _setup?.TriggerSetup;
         _triggerCapas = _triggerSetup?.Capabilities;

         _setup.HookPropertyChanged(OnSetupChanged);
         _triggerSetup.HookPropertyChanged(OnTriggerSetupChanged);
         _triggerCapas.HookPropertyChanged(OnCapabilitiesSetupChanged);

      }

      /// <summary>
      /// Unhooks in the reverse of the hook order, and only on explicit disposal.
      /// </summary>
      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
         {
            _triggerCapas.UnhookPropertyChanged(OnCapabilitiesSetupChanged);
            _triggerSetup.UnhookPropertyChanged(OnTriggerSetupChanged);
            _setup.UnhookPropertyChanged(OnSetupChanged);
         }

         base.DisposeInternal(disposing);
      }

      #endregion

      #region Commands

      /// <summary>
      /// Resolves the command from CommandProvider by key on the first read and returns the cached
      /// instance after that.
      /// </summary>
      public ICommand CommandChannelTrigger
      {
         get
         {
            if (_commandChannelTrigger == null)
               _commandChannelTrigger = CommandProvider.GetCommand("settings://ChannelTrigger");

            return _commandChannelTrigger;
         }
      }

      public ICommand CommandRTFDB
      {
         get
         {
            if (_commandRTFDB == null)
               _commandRTFDB = CommandProvider.GetCommand("settings://RTFDB");

            return _commandRTFDB;
         }
      }

      #endregion

      #region HandlePropertyChanges
      /// <summary>
      /// Re-raises the enable flags and the whole external-trigger group, then lets the base class
      /// handle the idle change.
      /// </summary>
      protected override void AcquisitionIdleChanged()
      {
         NotifyPropertyChanged(nameof(IsEnabledExternalTrigger));
         NotifyPropertyChanged(nameof(IsEnabledTriggerArm));
         NotifyPropertyChanged(nameof(IsEnabledTimeoutTrigger));
         NotifyPropertyChanged(nameof(IsEnabledTimeoutTriggerValue));
         NotifyPropertyChanged(nameof(IsEnabledChannelTrigger));

         UpdateExternalTrigger();

         base.AcquisitionIdleChanged();
      }

      /// <summary>
      /// A storage-mode change switches both captions between their continuous and non-continuous
      /// texts. It also re-raises the start-trigger visibility.
      /// </summary>
      void OnSetupChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_setup.DataStorageMode):
               NotifyPropertyChanged(nameof(VisibiltyStartTrigger));
               NotifyPropertyChanged(nameof(CaptionAutoTrigger));
               NotifyPropertyChanged(nameof(CaptionStartTrigger));
               break;
            case nameof(_setup.ExternalTriggerIn):
               UpdateExternalTrigger();
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Refreshes every external-trigger binding at once. It is called for idle changes,
      /// ExternalTriggerIn changes and source-mask changes.
      /// </summary>
      void  UpdateExternalTrigger()
      {
         NotifyPropertyChanged(nameof(IsCheckedExternalTriggerRising));
         NotifyPropertyChanged(nameof(IsCheckedExternalTriggerFalling));
         NotifyPropertyChanged(nameof(IsEnabledExternalTrigger));
         NotifyPropertyChanged(nameof(IsCheckedExternalTrigger));
         NotifyPropertyChanged(nameof(ExternalTriggerDebounceTime));
      }
      /// <summary>
      /// A mask change affects both the external and the auto checkboxes.
      /// IsEnabledTimeoutTriggerValue is raised for mask and timeout changes because it reads
      /// IsCheckedTimeoutTrigger, which comes from the mask.
      /// </summary>
      void OnTriggerSetupChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_triggerSetup.TriggerSourceMask):
               UpdateExternalTrigger();
               NotifyPropertyChanged(nameof(IsEnabledTimeoutTrigger));
               NotifyPropertyChanged(nameof(IsCheckedTimeoutTrigger));
               NotifyPropertyChanged(nameof(IsEnabledTimeoutTriggerValue));
               break;
            case nameof(_triggerSetup.TriggerArmEnabled):
               NotifyPropertyChanged(nameof(IsCheckedTriggerArm));
               break;
            case nameof(_triggerSetup.AutoTriggerTimeout):
               NotifyPropertyChanged(nameof(TimeoutTriggerTime));
               NotifyPropertyChanged(nameof(IsEnabledTimeoutTriggerValue));
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Capability changes are keyed by the trigger setup's property names. A mask capability
      /// change affects the RTFDB visibility, because that visibility reads the mask capability's
      /// maximum.
      /// </summary>
      void OnCapabilitiesSetupChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_triggerSetup.TriggerSourceMask):
               NotifyPropertyChanged(nameof(VisibilityRTFDB));
               break;
            case nameof(_triggerSetup.TriggerArmEnabled):
               NotifyPropertyChanged(nameof(IsEnabledTriggerArm));
               break;
            case nameof(_triggerSetup.AutoTriggerTimeout):
               NotifyPropertyChanged(nameof(IsEnabledTimeoutTrigger));
               NotifyPropertyChanged(nameof(IsEnabledTimeoutTriggerValue));
               break;
            default:
               break;
         }
      }


      #endregion

      #region Auto Trigger

      public Visibility VisibiltyStartTrigger
      {
         get => Visibility.Visible;
      }
      #endregion

      #region RTFDB

      /// <summary>
      /// Wraps the mask's capability entry in TypedCapabilities&lt;CtrlTriggerSourceMask&gt; and
      /// shows the section only when the RTab flag is part of MaximumValue. It is Collapsed when
      /// there is no capabilities collection.
      /// </summary>
      public Visibility VisibilityRTFDB
      {
         get => ((_triggerCapas != null) && 
                  (new TypedCapabilities<CtrlTriggerSourceMask>(_triggerCapas[nameof(_triggerSetup.TriggerSourceMask)]).MaximumValue.HasFlag(CtrlTriggerSourceMask.RTab)))
                ? Visibility.Visible : Visibility.Collapsed;
      }

      

      /// <summary>
      /// Visible only when an owner exists and that owner's settings grid is Visible. Every other
      /// case collapses the link.
      /// </summary>
      public Visibility VisibilityRTFDBLink
      {
         get => ((_owner == null) || (_owner.VisibilitySettingsGrid != Visibility.Visible))
                ? Visibility.Collapsed : Visibility.Visible;
      }

      /// <summary>
      /// Follows the link: collapsed exactly when the link is collapsed.
      /// </summary>
      public Visibility VisibilityRTFDBText
      {
         get => (VisibilityRTFDBLink == Visibility.Collapsed) ? Visibility.Collapsed : Visibility.Visible;
      }

      #endregion

      #region ChannelTrigger

      public Visibility VisibilityChannelTrigger
      {
         get => Visibility.Visible;
      }

      public Visibility VisibilityChannelTriggerText
      {
         get => (VisibilityChannelTriggerLink == Visibility.Collapsed) ? Visibility.Collapsed : Visibility.Visible;
      }

      public Visibility VisibilityChannelTriggerLink
      {
         get => ((_owner == null) || (_owner.VisibilitySettingsGrid != Visibility.Visible))
                ? Visibility.Collapsed : Visibility.Visible;
      }

      #endregion

      #region PerceptionSettings

      /// <summary>
      /// Picks one of two resource strings depending on whether the setup is in Continuous storage
      /// mode.
      /// </summary>
      public string CaptionAutoTrigger
      {
         get
         {
            if (_setup.DataStorageMode == CtrlDataStorageMode.Continuous)
               return Resources.IDS_STARTTRIGGER_AUTOTRIGGER_CAPTION_CONTINUOUS;
            else
               return Resources.IDS_STARTTRIGGER_AUTOTRIGGER_CAPTION;
         }
      }

      public string CaptionStartTrigger
      {
         get
         {
            if (_setup.DataStorageMode == CtrlDataStorageMode.Continuous)
               return Resources.IDS_STARTTRIGGER_CAPTION_CONTINUOUS;
            else
               return Resources.IDS_STARTTRIGGER_CAPTION;
         }
      }
      /// <summary>
      /// Sets or clears only the External bit. For a mask of Auto|External, unchecking leaves Auto
      /// alone.
      /// </summary>
      public bool IsCheckedExternalTrigger
      {
         get => _triggerSetup.TriggerSourceMask.HasFlag(CtrlTriggerSourceMask.External);
         set
         {
            if (value)
               _triggerSetup.TriggerSourceMask |= CtrlTriggerSourceMask.External;
            else
               _triggerSetup.TriggerSourceMask &= ~CtrlTriggerSourceMask.External;
         }
      }

      /// <summary>
      /// True only when the External bit is set and the acquisition is idle.
      /// </summary>
      public bool IsEnabledExternalTrigger
      {
         get => _triggerSetup.TriggerSourceMask.HasFlag(CtrlTriggerSourceMask.External) && IsAcquisitionIdle;
      }

      /// <summary>
      /// Rebuilds the external input with the Rising direction, keeping the current debounce time
      /// and using CtrlExternalInputBehavior.Both. A false value is ignored, so the Falling option
      /// decides the direction.
      /// </summary>
      public bool IsCheckedExternalTriggerRising
      {
         get => _setup.ExternalTriggerIn.Direction == CtrlDirection.Rising;
         set
         {
            if (value)
               _setup.ExternalTriggerIn = new ExternalInput(CtrlDirection.Rising, _setup.ExternalTriggerIn.DebounceTime, CtrlExternalInputBehavior.Both);
         }
      }

      public bool IsCheckedExternalTriggerFalling
      {
         get => _setup.ExternalTriggerIn.Direction == CtrlDirection.Falling;
         set
         {
            if (value)
               _setup.ExternalTriggerIn = new ExternalInput(CtrlDirection.Falling, _setup.ExternalTriggerIn.DebounceTime, CtrlExternalInputBehavior.Both);
         }
      }

      /// <summary>
      /// Keeps the current direction and replaces only the debounce time in the new ExternalInput.
      /// </summary>
      public CtrlDebounceFilterTime ExternalTriggerDebounceTime
      {
         get => _setup.ExternalTriggerIn.DebounceTime;
         set
         {
            _setup.ExternalTriggerIn = new ExternalInput(_setup.ExternalTriggerIn.Direction, value, CtrlExternalInputBehavior.Both);
         }
      }

      /// <summary>
      /// Same single-bit toggling as the external checkbox, applied to the Auto bit.
      /// </summary>
      public bool IsCheckedTimeoutTrigger
      {
         get => _triggerSetup.TriggerSourceMask.HasFlag(CtrlTriggerSourceMask.Auto);
         set
         {
            if (value)
               _triggerSetup.TriggerSourceMask |= CtrlTriggerSourceMask.Auto;
            else
               _triggerSetup.TriggerSourceMask &= ~CtrlTriggerSourceMask.Auto;
         }
      }

      public bool IsEnabledTimeoutTrigger
      {
         get => IsCapabilityEnabled(_triggerSetup.Capabilities, nameof(_triggerSetup.AutoTriggerTimeout));
      }

      /// <summary>
      /// Needs all three conditions. When the acquisition is idle and the capability is enabled but
      /// Auto is unchecked, the result is false.
      /// </summary>
      public bool IsEnabledTimeoutTriggerValue
      {
         get => IsAcquisitionIdle && IsCheckedTimeoutTrigger && IsEnabledTimeoutTrigger;
      }

      /// <summary>
      /// AutoTriggerTimeout is held as seconds. For example, 90 reads as 00:01:30, and the setter
      /// stores TotalSeconds back.
      /// </summary>
      public TimeSpan TimeoutTriggerTime
      {
         get => TimeSpan.FromSeconds(_triggerSetup.AutoTriggerTimeout);
         set
         {
            double sec = value.TotalSeconds;
            if (!Double.IsNaN(sec))
               _triggerSetup.AutoTriggerTimeout = sec;
            else
               NotifyPropertyChanged(nameof(TimeoutTriggerTime));
         }
      }

      /// <summary>
      /// The setter discards its value, so the RTab bit is shown here but only changed elsewhere.
      /// </summary>
      public bool IsCheckedRTFDBTrigger
      {
         get => _triggerSetup.TriggerSourceMask.HasFlag(CtrlTriggerSourceMask.RTab);
         set
         {
         }
      }

      public bool IsCheckedTriggerArm
      {
         get => _triggerSetup.TriggerArmEnabled;
         set => _triggerSetup.TriggerArmEnabled = value;
      }

      public bool IsEnabledTriggerArm
      {
         get => IsCapabilityEnabled(_triggerCapas, nameof(_triggerSetup.TriggerArmEnabled));
      }

      /// <summary>
      /// Always reports true. The setter ignores its value and only re-raises the property, so a
      /// bound control re-reads true.
      /// </summary>
      public bool IsEnabledChannelTrigger
      {
         get => true;
         set
         {
            NotifyPropertyChanged(nameof(IsEnabledChannelTrigger));
         }
      }

      #endregion
   }
}
