/*
 * Shows the stop conditions of an acquisition setup: bits of the setup's StopFlags, a duration in
 * whole seconds and a sweep count. One handler on the setup turns its changes into two group
 * refreshes, UpdateDuration and UpdateSweepCount. The storage mode decides which group applies:
 * Continuous shows the duration, any other mode shows the sweep count. MultipleSweeps also reports
 * the sweep count as checked, disabled and equal to 1. Enable flags also require an idle
 * acquisition and are re-raised by AcquisitionIdleChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Core.Conversion;
using Perception.Controls.Engine.Properties;

namespace Perception.Controls.Engine.ViewModels
{
   public class StopAcquisitionViewModel : AcquisitionStateViewModel
   {
      #region Members

      IAcquisitionSetup _setup;


      #endregion

      #region Constructor and Destructor

      /// <summary>
      /// Hooks the setup's property changes. DisposeInternal removes the hook.
      /// </summary>
      public StopAcquisitionViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem) : base(acquisitionSystem)
      {
         _setup = setup;
         _setup.HookPropertyChanged(OnPropertyChanged);
      }

      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
            _setup.UnhookPropertyChanged(OnPropertyChanged);

         base.DisposeInternal(disposing);
      }
      #endregion

      #region HandlePropertyChanges

      /// <summary>
      /// Re-raises every flag whose getter reads IsAcquisitionIdle.
      /// </summary>
      protected override void AcquisitionIdleChanged()
      {
         NotifyPropertyChanged(nameof(IsEnabledSweepCountSelection));
         NotifyPropertyChanged(nameof(IsEnabledDuration));
         NotifyPropertyChanged(nameof(IsEnabledDurationValue));

         base.AcquisitionIdleChanged();
      }

      /// <summary>
      /// A change to DataStorageMode or StopFlags refreshes both groups, since the mode drives
      /// visibility and enabling and the flags drive both checkboxes. A change to SweepCount or
      /// DurationInSeconds touches only its own group.
      /// </summary>
      void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            case nameof(_setup.DataStorageMode):
               UpdateDuration();
               UpdateSweepCount();
               break;
            case nameof(_setup.StopFlags):
               UpdateSweepCount();
               UpdateDuration();
               break;
            case nameof(_setup.SweepCount):
               UpdateSweepCount();
               break;
            case nameof(_setup.DurationInSeconds):
               UpdateDuration();
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Raises everything the duration row binds to, including its visibility.
      /// </summary>
      void UpdateDuration()
      {
         NotifyPropertyChanged(nameof(IsEnabledDuration));
         NotifyPropertyChanged(nameof(IsCheckedDuration));
         NotifyPropertyChanged(nameof(IsEnabledDurationValue));
         NotifyPropertyChanged(nameof(Duration));
         NotifyPropertyChanged(nameof(VisibilityDuration));
      }

      void UpdateSweepCount()
      {
         NotifyPropertyChanged(nameof(VisibilitySweepCount));
         NotifyPropertyChanged(nameof(IsCheckedSweepCount));
         NotifyPropertyChanged(nameof(IsEnabledSweepCountSelection));
         NotifyPropertyChanged(nameof(SweepCount));
      }

      #endregion

      #region Manual Stop

      /// <summary>
      /// Fixed values: manual stop is always collapsed and external stop is always visible.
      /// </summary>
      public Visibility VisibilityManualStop
      {
         get => Visibility.Collapsed;
      }

      public Visibility VisibilityExternalStop
      {
         get => Visibility.Visible;
      }

      /// <summary>
      /// Complements VisibilitySweepCount, so exactly one of the two rows is visible for any
      /// storage mode.
      /// </summary>
      public Visibility VisibilityDuration
      {
         get => (_setup.DataStorageMode == CtrlDataStorageMode.Continuous) ? Visibility.Visible : Visibility.Collapsed;
      }

      public Visibility VisibilitySweepCount
      {
         get => (_setup.DataStorageMode != CtrlDataStorageMode.Continuous) ? Visibility.Visible : Visibility.Collapsed;
      }

      #endregion

      #region PerceptionSettings

      /// <summary>
      /// Sets or clears only its own StopFlags bit and keeps the other stop conditions.
      /// </summary>
      public bool IsCANStopEnabled
      {
         get => _setup.StopFlags.HasFlag(CtrlRecordingStopMode.OnCANAcqStopSignal);
         set
         {
            if (value)
               _setup.StopFlags |= CtrlRecordingStopMode.OnCANAcqStopSignal;
            else
               _setup.StopFlags &= ~CtrlRecordingStopMode.OnCANAcqStopSignal;
         }
      }
      public bool IsManualStopEnabled
      {
         get => _setup.StopFlags.HasFlag(CtrlRecordingStopMode.OnManualStop);
         set
         {
            if (value)
               _setup.StopFlags |= CtrlRecordingStopMode.OnManualStop;
            else
               _setup.StopFlags &= ~CtrlRecordingStopMode.OnManualStop;
         }
      }

      public bool IsCheckedDuration
      {
         get => _setup.StopFlags.HasFlag(CtrlRecordingStopMode.OnRecordingTimeReached);
         set
         {
            if (value)
               _setup.StopFlags |= CtrlRecordingStopMode.OnRecordingTimeReached;
            else
               _setup.StopFlags &= ~CtrlRecordingStopMode.OnRecordingTimeReached;
         }
      }


      /// <summary>
      /// Also reports true in MultipleSweeps whatever the bit says. The setter changes only the
      /// OnRecordingCountReached bit, so unchecking in that mode clears the bit while the getter
      /// still returns true.
      /// </summary>
      public bool IsCheckedSweepCount
      {
         get => (_setup.StopFlags.HasFlag(CtrlRecordingStopMode.OnRecordingCountReached)) || (_setup.DataStorageMode == CtrlDataStorageMode.MultipleSweeps);
         set
         {
            if (value)
               _setup.StopFlags |= CtrlRecordingStopMode.OnRecordingCountReached;
            else
               _setup.StopFlags &= ~CtrlRecordingStopMode.OnRecordingCountReached;
         }
      }

      /// <summary>
      /// Disabled in MultipleSweeps even when idle. In other modes it follows the idle state.
      /// </summary>
      public bool IsEnabledSweepCountSelection
      {
         get
         {
            if  (_setup.DataStorageMode == CtrlDataStorageMode.MultipleSweeps)
               return false;
            return IsAcquisitionIdle;
         }
      }

      /// <summary>
      /// Enabled only in Continuous mode and only while idle.
      /// </summary>
      public bool IsEnabledDuration
      {
         get
         {
            if (_setup.DataStorageMode != CtrlDataStorageMode.Continuous)
               return false;
            return IsAcquisitionIdle;
         }
      }

      /// <summary>
      /// Follows the duration checkbox together with the idle state.
      /// </summary>
      public bool IsEnabledDurationValue
      {
         get => IsCheckedDuration && IsAcquisitionIdle;
      }

      /// <summary>
      /// The setter rounds up to whole seconds. For 12.3 s, Ceiling gives 13, adding 0.1 gives
      /// 13.1, and the cast to long gives 13. A value of 0 stores 0.
      /// </summary>
      public TimeSpan Duration
      {
         get => TimeSpan.FromSeconds(_setup.DurationInSeconds);
         set
         {
            _setup.DurationInSeconds = (long)(Math.Ceiling(value.TotalSeconds) + 0.1);
         }
      }

      /// <summary>
      /// Reports 1 in MultipleSweeps regardless of the stored count. The setter casts the decimal
      /// to int, which truncates toward zero (3.7 becomes 3). A value outside the int range throws
      /// OverflowException.
      /// </summary>
      public decimal SweepCount
      {
         get => _setup.DataStorageMode == CtrlDataStorageMode.MultipleSweeps ? 1 : _setup.SweepCount;
         set
         {
            _setup.SweepCount = (int)value;
         }
      }
      #endregion
   }
}
