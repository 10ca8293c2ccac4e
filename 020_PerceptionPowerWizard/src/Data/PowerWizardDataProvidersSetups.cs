/*
 * Provides three IPWDataProvidersSetup implementations, each owning a RangeObservableCollection
 * that SelectedDataProviders exposes and SetInitialDataProviders rebuilds. The async variant
 * filters and sorts the source's async providers and groups them under header entries. The signal
 * variant takes its initial list from DataProviderHelper.GetInitialSignalDataProviders, and the
 * main-meters variant starts empty and leaves callers to fill it. Each stores its
 * IPWDataProvidersSource and reads it only when SetInitialDataProviders is called.
 */
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.Data {
   class PowerWizardAsyncDataProvidersSetup : IPWDataProvidersSetup {

      private IPWDataProvidersSource _dataProvidersSource;
      private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();


      public PowerWizardAsyncDataProvidersSetup(IPWDataProvidersSource dataProvidersSource) {
         _dataProvidersSource = dataProvidersSource;
      }

      RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders => _dataProviders;

      /// <summary>
      /// Builds the initial async list: drops averaged signal types, sorts by group, and puts a
      /// header before each group.
      /// </summary>
      void IPWDataProvidersSetup.SetInitialDataProviders() {

         // A null source or null list gives an empty result, which still clears the selection
         // below.
         IReadOnlyList<IPWDataProvider> sourceDataProviders = _dataProvidersSource?.AvailableAsyncDataProviders;


         List<IPWDataProvider> initialdataProviders = new List<IPWDataProvider>();
         if (sourceDataProviders != null) {
            foreach (IPWDataProvider dataProvider in sourceDataProviders) {
               if (dataProvider != null) {
                  // Any provider with the Averaged flag is dropped, whatever its other flags; null
                  // entries are skipped as well.
                  if ((dataProvider.SignalType & PWSignalType.Averaged) != 0) {
                     continue;
                  }

                  initialdataProviders.Add(dataProvider);
               }
            }
         }

         if (initialdataProviders != null) {

            //  sort by group name... and inside by SignalType
            List<IPWDataProvider> sourceList = new List<IPWDataProvider>(initialdataProviders);

            List<IPWDataProvider> sortedProviders = new List<IPWDataProvider>(initialdataProviders);
            sortedProviders.Sort(delegate (IPWDataProvider dataProvider1, IPWDataProvider dataProvider2) {

               String gs1 = dataProvider1?.GroupName;
               String gs2 = dataProvider2?.GroupName;

               // Within one group, an averaged active power sorts after the others. For example,
               // with source order [averaged P, X], X comes first. Two averaged active powers
               // compared to each other return -1 whichever side is passed first, so
               // their relative order is not stable. Null group names compare equal to each other
               // and sort first.
               if (String.Compare(gs1, gs2) == 0) {

                  PWSignalType signalType1 = dataProvider1.SignalType;
                  PWSignalType signalType2 = dataProvider2.SignalType;

                  switch (signalType2) {
                     case PWSignalType.ActivePower | PWSignalType.Averaged:
                        return -1;
                  }

                  switch (signalType1) {
                     case PWSignalType.ActivePower | PWSignalType.Averaged:
                        return 1;
                  }

                  // Within a group, non-averaged providers keep their filtered source order.
                  // IndexOf is a linear search, so each comparison takes time in proportion to the
                  // list length.
                  Int32 findex1 = sourceList.IndexOf(dataProvider1);
                  Int32 findex2 = sourceList.IndexOf(dataProvider2);

                  return findex1.CompareTo(findex2);
               }
               // Between groups, String.Compare orders by culture-sensitive comparison of the
               // names.
               return String.Compare(gs1, gs2);
            });

            // add header data providers
            List<IPWDataProvider> sourceDataProvidersWithGroupHeaders = new List<IPWDataProvider>();

            // Sorting puts the members of each group next to each other, so one header is added
            // for each distinct non-empty group name, just before its first member. Example: [A1
            // (group A), B1 (group B), A2 (group A)] becomes [header A, A1, A2, header B, B1].
            // Providers with a null or empty group get no header.
            List<String> groupNames = new List<String>();
            foreach (IPWDataProvider dataProvider1 in sortedProviders) {
               String groupname = dataProvider1?.GroupName;

               if (!String.IsNullOrEmpty(groupname) && !groupNames.Contains(groupname)) {
                  IPWDataProvider headerProvider = new HeaderDataProvider() {
                     Properties = {
                        Text = groupname
                     }
                  };
                  sourceDataProvidersWithGroupHeaders.Add(headerProvider);
                  groupNames.Add(groupname);
               }

               sourceDataProvidersWithGroupHeaders.Add(dataProvider1);
            }

            // The whole list is replaced, so any earlier selection is discarded.
            _dataProviders.SuspendNotifications();
            _dataProviders.Clear();
            _dataProviders.AddRange(sourceDataProvidersWithGroupHeaders);
            _dataProviders.ResumeNotifications();
         }

      }



   }


   class PowerWizardSignalDataProvidersSetup : IPWDataProvidersSetup {

      private IPWDataProvidersSource _dataProvidersSource;
      private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();


      public PowerWizardSignalDataProvidersSetup(IPWDataProvidersSource dataProvidersSource) {
         _dataProvidersSource = dataProvidersSource;
      }

      RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders => _dataProviders;

      void IPWDataProvidersSetup.SetInitialDataProviders() {

         IReadOnlyList<IPWDataProvider> sourceDataProviders = DataProviderHelper.GetInitialSignalDataProviders(_dataProvidersSource?.AvailableSignalDataProviders);

         // If the helper returns null, the current selection is left as it is, not cleared.
         if (sourceDataProviders != null) {
            _dataProviders.SuspendNotifications();
            _dataProviders.Clear();
            _dataProviders.AddRange(sourceDataProviders);
            _dataProviders.ResumeNotifications();
         }
      }
   }

   class PowerWizardMainMetersDataProvidersSetup : IPWDataProvidersSetup {

      private IPWDataProvidersSource _dataProvidersSource;
      private RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();


      public PowerWizardMainMetersDataProvidersSetup(IPWDataProvidersSource dataProvidersSource) {
         _dataProvidersSource = dataProvidersSource;
      }

      RangeObservableCollection<IPWDataProvider> IPWDataProvidersSetup.SelectedDataProviders => _dataProviders;

      /// <summary>
      /// Only clears the selection; for main meters, MeasurementPointMainMetersSetup fills it from
      /// the chosen config setup in ApplyConfigSetup.
      /// </summary>
      void IPWDataProvidersSetup.SetInitialDataProviders() {

         _dataProviders.SuspendNotifications();
         _dataProviders.Clear();

         _dataProviders.ResumeNotifications();
      }

   }
}
