/*
 * Holds the saved layout of a live view: display flags for overlap and grid, a display providers
 * setup, a meter providers setup, two splitter distances, layout type flags, meter style, column
 * count, a show-all flag and a linked display name. The constructor assigns defaults, and
 * Deserialize passes each current value as the fallback, so a key missing from older data keeps
 * that default. Serialize and Deserialize use the same prefixed keys; the meter selection also
 * carries per-provider properties, while the display selection carries IDs only.
 * SetDataProvidersSource rebuilds both setups on a new source, copying their selections, and
 * disposal releases both.
 */
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using Perception.Core.Extensions;
using Perception.Core.Serialization;

namespace Perception.PowerWizard.Data
{
    [System.Serializable]
    public class LiveLayoutSetup : System.IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Source last passed to SetDataProvidersSource.
        /// </summary>
        IPWDataProvidersSource _source;

        #endregion Private Fields

        #region Constructor

        public LiveLayoutSetup(IPWDataProvidersSource source)
        {
            // Both setups are still null here, so this just creates empty ones before the other
            // defaults are set.
            SetDataProvidersSource(source);

            SetupOverlapped = false;
            SetupShowGrid = false;
            
            Splitter1Distance = 50;
            Splitter2Distance = 50;

            // Default layout combines both the scope and the meter flags.
            LiveLayoutSetupType = PWLiveLayoutSetupType.SCOPE | PWLiveLayoutSetupType.METER;

            MeterStyle = PWMeterStyles.Large;
            NumberOfColumns = 4;
            ShowAllMeters = true;

            LinkedDisplayName = string.Empty;
        }

        #endregion Constructor

        #region Serialization

        const string serDisplayOverlapped = "DisplaySetup.Overlapped";
        const string serDisplayShowGrid = "DisplaySetup.ShowGrid";
        const string serDisplayDataProviderIDs = "DisplaySetup.DataProviderIDs";

        const string serDataProviderIDs = "DataProviderIDs";
        const string serDataProviderProps = "DataProviderProps";

        /// <summary>
        /// Splitter1 is stored under "SplitterDistance" while Splitter2 has a numbered key;
        /// renaming either stops existing saved values from loading.
        /// </summary>
        const string serSplitter1Distance = "SplitterDistance";
        const string serSplitter2Distance = "Splitter2Distance";

        const string serLiveLayoutSetupType = "LiveLayoutSetupType";

        const string serMeterStyle = "MeterStyle";
        const string serNumberOfColumns = "NumberOfColumns";
        const string serShowAllMeters = "ShowAllMeters";

        const string serLinkedDisplayName = "LinkedDisplayName";

        public void Deserialize(string prefix, System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Each read passes the constructor default as the fallback value.
            SetupOverlapped =  
                SerializationHelper.GetValue(info, prefix + serDisplayOverlapped, SetupOverlapped);

            SetupShowGrid =
                SerializationHelper.GetValue(info, prefix + serDisplayShowGrid, SetupShowGrid);

            // Display providers are restored from their IDs alone, with no per-provider
            // properties.
            List<string> selectedDataProviderIDs =
                SerializationHelper.GetValue(info, prefix + serDisplayDataProviderIDs, new List<string>());

            List<IPWDataProvider> selectedDataProviders = DataProviderHelper.GetDataProviders(selectedDataProviderIDs);

            DisplayDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            DisplayDataProvidersSetup.SelectedDataProviders.Clear();
            DisplayDataProvidersSetup.SelectedDataProviders.AddRange(selectedDataProviders);
            DisplayDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
            //Live Layout Data providers
            List<string> dataProviderIDs =
                SerializationHelper.GetValue(info, prefix + serDataProviderIDs, new List<string>());

            // IDs and properties are kept as two separate lists; the properties are applied to the
            // resolved providers before they enter the selection.
            List<DataProviderProperties> dataProviderProperties =
                SerializationHelper.GetValue(info, prefix + serDataProviderProps, new List<DataProviderProperties>());

            List<IPWDataProvider> dataProviders =
                DataProviderHelper.GetDataProviders(dataProviderIDs);
            DataProviderHelper.ApplyDataProviderProperties(dataProviders, dataProviderProperties);

            MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            MeterDataProvidersSetup.SelectedDataProviders.Clear();
            MeterDataProvidersSetup.SelectedDataProviders.AddRange(dataProviders);
            MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();

            Splitter1Distance = SerializationHelper.GetValue(info, prefix + serSplitter1Distance, Splitter1Distance);
            Splitter2Distance = SerializationHelper.GetValue(info, prefix + serSplitter2Distance, Splitter2Distance);

            // The flags are stored as an int so combined values round-trip; SCOPE | METER is
            // written and read back as one number.
            LiveLayoutSetupType = (PWLiveLayoutSetupType)SerializationHelper.GetValue(info, prefix + serLiveLayoutSetupType, (int)LiveLayoutSetupType);

            MeterStyle = (PWMeterStyles)SerializationHelper.GetValue(info, prefix + serMeterStyle, (int)MeterStyle);

            NumberOfColumns = SerializationHelper.GetValue(info, prefix + serNumberOfColumns, NumberOfColumns);
            ShowAllMeters = SerializationHelper.GetValue(info, prefix + serShowAllMeters, ShowAllMeters);

            LinkedDisplayName = SerializationHelper.GetValue(info, prefix + serLinkedDisplayName, LinkedDisplayName);
        }

        /// <summary>
        /// Every value is written unconditionally under the same keys Deserialize reads, so prefix
        /// and key names must match between the two methods.
        /// </summary>
        public void Serialize(string prefix, System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue(prefix + serDisplayOverlapped, SetupOverlapped);

            info.AddValue(prefix + serDisplayShowGrid, SetupShowGrid);

            List<string> selectedDataProviderIDs =
                DataProviderHelper.GetDataProviderIDs(DisplayDataProvidersSetup.SelectedDataProviders);

            info.AddValue(prefix + serDisplayDataProviderIDs, selectedDataProviderIDs);

            //Live Layout Data providers
            List<string> dataProviderIDs = 
                DataProviderHelper.GetDataProviderIDs(MeterDataProvidersSetup.SelectedDataProviders);

            info.AddValue(prefix + serDataProviderIDs, dataProviderIDs);

            // Properties are taken only from the meter selection.
            List<DataProviderProperties> dataProviderProperties = 
                DataProviderHelper.GetDataProviderProperties(MeterDataProvidersSetup.SelectedDataProviders);

            info.AddValue(prefix + serDataProviderProps, dataProviderProperties);

            info.AddValue(prefix + serSplitter1Distance, Splitter1Distance);

            info.AddValue(prefix + serSplitter2Distance, Splitter2Distance);

            info.AddValue(prefix + serLiveLayoutSetupType, (int)LiveLayoutSetupType);

            info.AddValue(prefix + serMeterStyle, (int)MeterStyle);

            info.AddValue(prefix + serNumberOfColumns, NumberOfColumns);
            info.AddValue(prefix + serShowAllMeters, ShowAllMeters);

            info.AddValue(prefix + serLinkedDisplayName, LinkedDisplayName);
        }

        #endregion Serialization

        #region Properties
        #region Display
        public bool SetupOverlapped { get; set; }
        public bool SetupShowGrid { get; set; }

        /// <summary>
        /// Created in SetDataProvidersSource as a PowerWizardSignalDataProvidersSetup.
        /// </summary>
        public IPWDataProvidersSetup DisplayDataProvidersSetup { get; set; }
        #endregion

        #region Meter
        /// <summary>
        /// Created in SetDataProvidersSource as a PowerWizardAsyncDataProvidersSetup.
        /// </summary>
        public IPWDataProvidersSetup MeterDataProvidersSetup { get; set; }

        /// <summary>
        /// Both splitter distances default to 50 and are saved as they are.
        /// </summary>
        public double Splitter1Distance { get; set; }

        public double Splitter2Distance { get; set; }

        public PWLiveLayoutSetupType LiveLayoutSetupType { get; set; }

        public PWMeterStyles MeterStyle { get; set; }

        public int NumberOfColumns { get; set; }

        public bool ShowAllMeters { get; set; }

        public string LinkedDisplayName { get; set; }
        #endregion

        #endregion Properties

        #region Public Method

        /// <summary>
        /// The meter setup is rebuilt first and then the display setup, each time capturing the old
        /// selection before the property is overwritten and copying it into the new setup only when
        /// one existed.
        /// </summary>
        public void SetDataProvidersSource(IPWDataProvidersSource source)
        {
            _source = source;

            RangeObservableCollection<IPWDataProvider> selectedDataProviders = 
                MeterDataProvidersSetup?.SelectedDataProviders;

            MeterDataProvidersSetup = new PowerWizardAsyncDataProvidersSetup(source);

            if (selectedDataProviders != null)
            {
                MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
                MeterDataProvidersSetup.SelectedDataProviders.Clear();
                MeterDataProvidersSetup.SelectedDataProviders.AddRange(selectedDataProviders);
                MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
            }

            // The same local now holds the display selection; reading it before the assignment
            // below is what preserves it.
            selectedDataProviders = DisplayDataProvidersSetup?.SelectedDataProviders;

            DisplayDataProvidersSetup = new PowerWizardSignalDataProvidersSetup(source);

            if (selectedDataProviders != null)
            {
                DisplayDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
                DisplayDataProvidersSetup.SelectedDataProviders.Clear();
                DisplayDataProvidersSetup.SelectedDataProviders.AddRange(selectedDataProviders);
                DisplayDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
            }
        }

        #endregion Public Method

        #region IDisposable Support
        /// <summary>
        /// Set after the first Dispose call so later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// When disposing is false only the flag is set; the two setups are released and nulled
        /// only for true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    MeterDataProvidersSetup?.Dispose();
                    MeterDataProvidersSetup = null;

                    DisplayDataProvidersSetup?.Dispose();
                    DisplayDataProvidersSetup = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so callers reach it through an IDisposable reference; it always
        /// passes true.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
