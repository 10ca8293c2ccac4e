/*
 * Wraps one ITimebaseGroup for binding: its name, its full and reduced sample-rate lists, the
 * current rate of each, and which of the two is stored, as a pair of flag booleans. Changes are
 * followed from three sources. The group's PropertyChanged is forwarded by name, the acquisition
 * setup's DataStorageMode drives the second-rate visibility, and the group's sample-rate
 * collection drives the group visibility. The rate lists are wrapped on first read and disposed
 * with the view model. Equality and hashing use only Name.
 */
using Core = Perception.Core;
using CProperty = Perception.Core.Property;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Perception.Core.Extensions;
using System.Collections.Specialized;

namespace Perception.Controls.Engine.ViewModels {
    using ILO = Perception.ILO.Engine;
    using Interfaces = Perception.ILO.Engine.Interfaces;
   public class TimebaseGroupViewModel : AcquisitionStateViewModel {

      private SampleRatesCollection _fastRates;
      private SampleRatesCollection _slowRates;
      private readonly Interfaces.ITimebaseGroup _timebaseGroup;
      private readonly Interfaces.IAcquisitionSystem _acquisitionSystem;
      private bool _acquisitionIdle;

      private object _fastLock = new object();
      private object _slowLock = new object();


      public TimebaseGroupViewModel(
         Interfaces.ITimebaseGroup timebaseGroup,
         Interfaces.IAcquisitionSystem acquisitionSystem) : base(acquisitionSystem) {
         _timebaseGroup = timebaseGroup;
         _acquisitionSystem = acquisitionSystem;
         _acquisitionIdle = _acquisitionSystem.AcquisitionState == ILO.CtrlAcquisitionState.Idle;
         CProperty.PropertyChanged.HookPropertyChanged(_timebaseGroup, OnTimebaseGroupChanged);
         // Only DataStorageMode of this setup is used, for VisibilitySecondRate.
         CProperty.PropertyChanged.HookPropertyChanged(acquisitionSystem.AcquisitionSetup, OnAcquisitionSetupChanged);
         // When the group's rate list does not raise collection changes, VisibilityGroup is
         // refreshed only by other notifications.
         INotifyCollectionChanged sampleRates = _timebaseGroup?.SampleRates as INotifyCollectionChanged;
         if (sampleRates != null) {
            sampleRates.CollectionChanged += SampleRateCollectionChanged;
         }

      }

      private void SampleRateCollectionChanged(
         object sender,
         NotifyCollectionChangedEventArgs e) {
            NotifyPropertyChanged(nameof(VisibilityGroup));
      }

      private void OnAcquisitionSetupChanged(
         object sender,
         PropertyChangedEventArgs e) {
         if (e.PropertyName == nameof(Interfaces.IAcquisitionSetup.DataStorageMode)) {
            NotifyPropertyChanged(nameof(VisibilitySecondRate));
         }
      }

      protected override void DisposeInternal(
         bool disposing) {
         if (disposing) {
            INotifyCollectionChanged sampleRates = _timebaseGroup?.SampleRates as INotifyCollectionChanged;
            if (sampleRates != null) {
               sampleRates.CollectionChanged -= SampleRateCollectionChanged;
            }
            // Unhooks in the reverse order of the constructor, then disposes whichever rate
            // wrappers were created.
            CProperty.PropertyChanged.UnhookPropertyChanged(_acquisitionSystem.AcquisitionSetup, OnAcquisitionSetupChanged);
            CProperty.PropertyChanged.UnhookPropertyChanged(_timebaseGroup, OnTimebaseGroupChanged);
            Core.Extensions.DisposeExtensions.Dispose(_fastRates);
            Core.Extensions.DisposeExtensions.Dispose(_slowRates);
         }
         base.DisposeInternal(disposing);
      }

      [ExcludeFromCodeCoverage]
      protected override bool IsDataBindingUsed {
         get {
            return true;
         }
      }

      private void OnTimebaseGroupChanged(
         object sender,
         PropertyChangedEventArgs e) {
         switch (e.PropertyName) {
            case nameof(Interfaces.ITimebaseGroup.Name):
            case nameof(Interfaces.ITimebaseGroup.SampleRate):
            case nameof(Interfaces.ITimebaseGroup.ReducedSampleRate):
               // These view-model properties share the group's property names, so the name is
               // forwarded unchanged.
               NotifyPropertyChanged(e.PropertyName);
               break;
            case nameof(Interfaces.ITimebaseGroup.RateStorageSelection):
               // One flag field backs both booleans, so both are refreshed.
               NotifyPropertyChanged(nameof(IsSampleRateSelected));
               NotifyPropertyChanged(nameof(IsReducedRateSelected));
               break;
            default:
               break;
         }
      }

      public override bool Equals(object obj) {
         var group = obj as TimebaseGroupViewModel;
         // Two view models are equal when their groups have the same Name, even if they wrap
         // different group objects.
         return group != null &&
                Name == group.Name;
      }

      public override int GetHashCode() {
         // Combines a fixed seed with the Name hash, so equal Names give equal hashes, as Equals
         // requires.
         return 539060726 + EqualityComparer<string>.Default.GetHashCode(Name);
      }

      public ObservableCollection<SampleRate> SampleRates {
         get {
            // Created once on first read and kept until disposal; later reads return the same
            // wrapper.
            if (_fastRates == null) {
               _fastRates = new SampleRatesCollection(_timebaseGroup.SampleRates);
            }
            return _fastRates;
         }
      }

      public ObservableCollection<SampleRate> ReducedSampleRates {
         get {
            if (_slowRates == null) {
               _slowRates = new SampleRatesCollection(_timebaseGroup.ReducedSampleRates);
            }
            return _slowRates;
         }
      }

      public SampleRate SampleRate {
         // A new SampleRate is built on each read from the group's current rate.
         get { return new SampleRate(_timebaseGroup.SampleRate); }
         set {
            // A null value, as a selector can write while its list changes, is ignored.
            if (value == null) {
               return;
            }
            // Writes only on a real change, so re-selecting the current rate does not touch the
            // group.
            if (_timebaseGroup.SampleRate != value.Rate) {
               _timebaseGroup.SampleRate = value.Rate;
            }
         }
      }

      public SampleRate ReducedSampleRate {
         get { return new SampleRate(_timebaseGroup.ReducedSampleRate); }
         set {
            if (value == null) {
               return;
            }
            if (_timebaseGroup.ReducedSampleRate != value.Rate) {
               _timebaseGroup.ReducedSampleRate = value.Rate;
            }
         }
      }

      public string Name { get { return _timebaseGroup.Name; } }

      public bool IsSampleRateSelected {
         get {
            return _timebaseGroup.RateStorageSelection.HasFlag(ILO.CtrlRateStorageSelection.StorageSampleRate);
         }
         set {
            if (value) {
               // Sets or clears only the StorageSampleRate bit, leaving StorageReducedRate as it
               // is. Both, one or neither can be selected.
               _timebaseGroup.RateStorageSelection |= ILO.CtrlRateStorageSelection.StorageSampleRate;
            } else {
               _timebaseGroup.RateStorageSelection &= ~ILO.CtrlRateStorageSelection.StorageSampleRate;
            }
         }
      }

      public bool IsReducedRateSelected {
         get {
            return _timebaseGroup.RateStorageSelection.HasFlag(ILO.CtrlRateStorageSelection.StorageReducedRate);
         }
         set {
            if (value) {
               // Same bit handling for StorageReducedRate.
               _timebaseGroup.RateStorageSelection |= ILO.CtrlRateStorageSelection.StorageReducedRate;
            } else {
               _timebaseGroup.RateStorageSelection &= ~ILO.CtrlRateStorageSelection.StorageReducedRate;
            }
         }
      }


      public Visibility VisibilityGroup {
         get {
            // A null group or list makes the comparison null > 0, which is false, so the group
            // collapses. It also collapses with zero rates.
            if (_timebaseGroup?.SampleRates?.Count > 0) {
               return Visibility.Visible;
            }
            return Visibility.Collapsed;
         }
      }

      public Visibility VisibilitySecondRate {
         get {
            // The reduced rate is shown only in Dual storage mode.
            if (_acquisitionSystem.AcquisitionSetup.DataStorageMode == ILO.CtrlDataStorageMode.Dual) {
               return Visibility.Visible;
            }
            return Visibility.Collapsed;
         }
      }

   }
}
