/*
 * Holds the main-meter part of a measurement point's setup: the meter style and the data providers
 * selected for the main meters, taken from one of the measurement method's possible main-meter
 * config setups. Deserialize only records the saved config setup id, and InitMainMeterConfigSetup
 * must run later, once the measurement method is available, to resolve that id against
 * PossibleMainMeterConfigSetups and apply it. ApplyConfigSetup replaces the selected providers
 * with a setup's providers and raises the ConfigSetupInfo change. Handlers on the measurement
 * point and its method re-apply the current setup by Id when the method or its formulas change,
 * and DisposeInternal detaches them.
 */
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data {
   [Serializable()]
   public class MeasurementPointMainMetersSetup : PropertyChanged, IPWMainMeterSetup, IPWMeterSetup {

      /// <summary>
      /// Taken from the measurement point's Parent at construction and cleared only on dispose.
      /// </summary>
      private IPWBlockConnector _blockConnector;
      private IPWMeasurementPoint _measurementPoint;
      private IPWMeasurementMethod _measurementMethod;
      /// <summary>
      /// The config setup whose providers were last applied, or null until ApplyConfigSetup runs
      /// with a non-null setup. Serialize writes its Id, and ReApplyConfigSetup matches offered
      /// setups against that Id.
      /// </summary>
      private IPWMainMeterConfigSetupInfo _currentMainMeterConfigSetupInfo;
      /// <summary>
      /// Id read by Deserialize and held until InitMainMeterConfigSetup finds a matching offered
      /// setup; PWConfigSetupInfoId.Empty means nothing is pending.
      /// </summary>
      private PWConfigSetupInfoId _loadedCurrentMainMeterConfigSetupInfoId;

      /// <summary>
      /// Each key is appended to a prefix the caller passes, so several setups can share one
      /// SerializationInfo without clashing.
      /// </summary>
      private const string serDataProviderIDs = "MainMetersDataProviderIDs";
      private const string serMeterStyle = "MainMetersMeterStyle";
      private const string serMainMeterConfigSetupInfoId = "MainMeterConfigSetupInfoId";






      /// <summary>
      /// MeterDataProvidersSetup is still null when SetDataProvidersSource runs here, so the
      /// selection starts empty instead of copying an earlier one. MeterStyle is set through the
      /// auto-property, which raises no change notification. A null measurement point leaves the
      /// block connector and the measurement method null.
      /// </summary>
      public MeasurementPointMainMetersSetup(IPWMeasurementPoint measurementPoint, IPWDataProvidersSource source) {
         _measurementPoint = measurementPoint;
         HookMeasurementPoint(_measurementPoint);

         _blockConnector = _measurementPoint?.Parent;

         SetDataProvidersSource(source);

         MeterStyle = PWMeterStyles.Large;

         _measurementMethod = _measurementPoint?.MeasurementMethod;
         HookMeasurementMethod(_measurementMethod);
      }

      /// <summary>
      /// The selection is rebuilt straight from the saved provider ids, with an empty id list as
      /// the fallback. The config setup itself is not resolved here; only its id is stored for
      /// InitMainMeterConfigSetup.
      /// </summary>
      public void Deserialize(String prefix, SerializationInfo info, StreamingContext context) {
         IEnumerable<IPWDataProvider> dataProviders = DataProviderHelper.GetDataProviders(SerializationHelper.GetValue(info, prefix + serDataProviderIDs, new List<String>()));

         MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
         MeterDataProvidersSetup.SelectedDataProviders.Clear();
         MeterDataProvidersSetup.SelectedDataProviders.AddRange(dataProviders);
         MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();

         // The enum is stored as Int32, and the current style is passed as the default, so a
         // missing key leaves MeterStyle unchanged.
         MeterStyle = (PWMeterStyles)SerializationHelper.GetValue(info, prefix + serMeterStyle, (Int32)MeterStyle);

         _loadedCurrentMainMeterConfigSetupInfoId = SerializationHelper.GetValue(info, prefix + serMainMeterConfigSetupInfoId, PWConfigSetupInfoId.Empty);
      }

      /// <summary>
      /// The config setup id is written only while a setup is applied; otherwise the key is absent
      /// and Deserialize reads PWConfigSetupInfoId.Empty.
      /// </summary>
      public void Serialize(String prefix, SerializationInfo info, StreamingContext context) {
         List<String> dataProviderIDs = DataProviderHelper.GetDataProviderIDs(MeterDataProvidersSetup.SelectedDataProviders);
         info.AddValue(prefix + serDataProviderIDs, dataProviderIDs, typeof(List<String>));

         info.AddValue(prefix + serMeterStyle, (Int32)MeterStyle, typeof(Int32));

         if (_currentMainMeterConfigSetupInfo != null) {
            info.AddValue(prefix + serMainMeterConfigSetupInfoId, _currentMainMeterConfigSetupInfo.Id);
         }
      }

      public IPWDataProvidersSetup MeterDataProvidersSetup { get; set; }
      public PWMeterStyles MeterStyle { get; set; }

      /// <summary>
      /// Replaces the providers setup with one built on the new source and copies the items of the
      /// previous selection into it, if there was one, so changing the source keeps the chosen
      /// providers. The new setup gets its own collection; the old one is not reused.
      /// </summary>
      public void SetDataProvidersSource(IPWDataProvidersSource source) {
         RangeObservableCollection<IPWDataProvider> currentSelection = MeterDataProvidersSetup?.SelectedDataProviders;

         MeterDataProvidersSetup = new PowerWizardMainMetersDataProvidersSetup(source);

         if (currentSelection != null) {
            MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            MeterDataProvidersSetup.SelectedDataProviders.Clear();
            MeterDataProvidersSetup.SelectedDataProviders.AddRange(currentSelection);
            MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
         }
      }

      /// <summary>
      /// Passing null clears both the selection and the current config setup. Otherwise the
      /// selection becomes exactly the setup's DataProviders, and earlier choices are discarded.
      /// ConfigSetupInfo observers are notified in both cases.
      /// </summary>
      private void ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo) {
         _currentMainMeterConfigSetupInfo = mainMeterConfigSetupInfo;

         MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
         MeterDataProvidersSetup.SelectedDataProviders.Clear();

         IReadOnlyList<IPWDataProvider> dataProviders = mainMeterConfigSetupInfo?.DataProviders;
         if (dataProviders != null) {
            MeterDataProvidersSetup.SelectedDataProviders.AddRange(dataProviders);
         }

         MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();

         NotifyPropertyChanged(nameof(IPWMainMeterSetup.ConfigSetupInfo));
      }

      // ###################################################################################################
      // internal
      internal void InitMainMeterConfigSetup(IPWMeasurementPoint measurementPoint) {

         // With no pending loaded id, the current setup is kept if it is still offered, and
         // otherwise the first offered one is chosen. With a pending id, the offered setup with
         // that Id is chosen and the id is reset. If nothing is offered, or no Id matches, null is
         // applied and the selection is cleared; an unmatched id stays pending for a later call.
         // Example: a loaded id, with offered [S1, S2] where S2 has that Id, applies S2 and resets
         // the id to Empty.
         IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo = null;

         IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleConfigSetups = measurementPoint?.MeasurementMethod?.PossibleMainMeterConfigSetups;
         if (possibleConfigSetups != null && possibleConfigSetups.Count > 0) {

            if (_loadedCurrentMainMeterConfigSetupInfoId == PWConfigSetupInfoId.Empty) {

               // first load or wizard step was not changed...
               List<IPWMainMeterConfigSetupInfo> currentList = new List<IPWMainMeterConfigSetupInfo>(possibleConfigSetups);
               // Returning early skips ApplyConfigSetup, so the selection as it now stands is kept
               // and no change is raised.
               if (currentList.Contains(_currentMainMeterConfigSetupInfo)) {
                  // the current item exist and we should keep the current setup
                  return;
               }

               // initial load... -> select first item 
               mainMeterConfigSetupInfo = possibleConfigSetups[0];
            }
            else {

               // try the load current config setup info...
               foreach (IPWMainMeterConfigSetupInfo setupInfo in possibleConfigSetups) {
                  if (setupInfo != null && _loadedCurrentMainMeterConfigSetupInfoId == setupInfo.Id) {
                     mainMeterConfigSetupInfo = setupInfo;

                     _loadedCurrentMainMeterConfigSetupInfoId = PWConfigSetupInfoId.Empty;
                     break;
                  }
               }
            }
         }

         ApplyConfigSetup(mainMeterConfigSetupInfo);
      }

      /// <summary>
      /// Handlers are detached from the method and the point before those references are dropped.
      /// MeterDataProvidersSetup is disposed and set to null, so members that use it later would
      /// find null.
      /// </summary>
      protected override void DisposeInternal(Boolean disposing) {
         if (disposing) {
            MeterDataProvidersSetup?.Dispose();
            MeterDataProvidersSetup = null;

            UnHookMeasurementMethod(_measurementMethod);
            _measurementMethod = null;

            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = null;

            _blockConnector = null;
         }

         base.DisposeInternal(disposing);
      }

      // IPWMeterSetup
      IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup => MeterDataProvidersSetup;

      /// <summary>
      /// Unlike the public MeterStyle property, this setter ignores an unchanged value and raises a
      /// MeterStyle change notification.
      /// </summary>
      PWMeterStyles IPWMeterSetup.MeterStyle {
         get {
            return MeterStyle;
         }
         set {
            if (MeterStyle == value) {
               return;
            }

            MeterStyle = value;
            NotifyPropertyChanged(nameof(MeterStyle));
         }
      }


      /// <summary>
      /// A main meter always reports one column, shows all entries and has no linked display name;
      /// these setters discard any value assigned.
      /// </summary>
      Int32 IPWMeterSetup.NumberOfColumns {
         get { return 1; }
         set { }
      }
      Boolean IPWMeterSetup.ShowAll {
         get { return true; }
         set { }
      }

      String IPWMeterSetup.LinkedDisplayName {
         get { return String.Empty; }
         set { }
      }

      //IPWMainMeterSetup
      IPWMeterSetup IPWMainMeterSetup.MeterSetup => this;

      /// <summary>
      /// Read live through the measurement point, not from the cached _measurementMethod.
      /// </summary>
      IReadOnlyList<IPWMainMeterConfigSetupInfo> IPWMainMeterSetup.PossibleConfigSetups => _measurementPoint?.MeasurementMethod?.PossibleMainMeterConfigSetups;

      void IPWMainMeterSetup.ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo) {
         ApplyConfigSetup(mainMeterConfigSetupInfo);
      }

      IPWMainMeterConfigSetupInfo IPWMainMeterSetup.ConfigSetupInfo => _currentMainMeterConfigSetupInfo;



      #region Hooks

      private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint) {
         HookPropertyChanged(measurementPoint as INotifyPropertyChanged, OnMeasurementPointPropertyChanged);
      }

      private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint) {
         UnhookPropertyChanged(measurementPoint as INotifyPropertyChanged, OnMeasurementPointPropertyChanged);
      }

      private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod) {
         HookPropertyChanged(measurementMethod as INotifyPropertyChanged, OnMeasurementMethodPropertyChanged);
      }

      private void UnHookMeasurementMethod(IPWMeasurementMethod measurementMethod) {
         UnhookPropertyChanged(measurementMethod as INotifyPropertyChanged, OnMeasurementMethodPropertyChanged);
      }

      /// <summary>
      /// Only a Formulas change leads to re-applying; other property changes of the method are
      /// ignored.
      /// </summary>
      private void OnMeasurementMethodPropertyChanged(Object sender, PropertyChangedEventArgs e) {

         if (_measurementMethod?.PossibleMainMeterConfigSetups == null) {
            return;
         }

         // if the formulas have changed we need to check if our main meter configuration has changed. This is the case if the formulas
         // contain a different SetBlock
         if (e.PropertyName == nameof(IPWMeasurementMethod.Formulas)) {
            ReApplyConfigSetup();
         }
      }

      /// <summary>
      /// When the point switches measurement method, the handler moves from the old method to the
      /// new one. The current setup is re-applied by Id from the new method's offered setups before
      /// the new method is hooked.
      /// </summary>
      private void OnMeasurementPointPropertyChanged(Object sender, PropertyChangedEventArgs e) {

         if (e.PropertyName == nameof(IPWMeasurementPoint.MeasurementMethod)) {
            UnHookMeasurementMethod(_measurementMethod);
            _measurementMethod = _measurementPoint?.MeasurementMethod;
            ReApplyConfigSetup();
            HookMeasurementMethod(_measurementMethod);
         }
      }

      /// <summary>
      /// Looks up the offered setup whose Id equals the current one and applies it, so the
      /// selection takes that setup's providers as the method now defines them. If no Id matches,
      /// the selection and the current setup stay unchanged.
      /// </summary>
      private void ReApplyConfigSetup() {
         if (_measurementMethod?.PossibleMainMeterConfigSetups == null) {
            return;
         }

         foreach (IPWMainMeterConfigSetupInfo setupInfo in _measurementMethod.PossibleMainMeterConfigSetups) {
            if (_currentMainMeterConfigSetupInfo?.Id == setupInfo?.Id) {
               // found the currnet main meter config...
               ApplyConfigSetup(setupInfo);
               return;
            }
         }
      }
      #endregion


   }

}
