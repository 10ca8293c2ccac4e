/*
 * Holds a meter layout (style, column count, show-all flag, linked display name) together with its
 * own data providers setup. It can be built from explicit values, copied from another
 * IPWMeterSetup, or restored from serialization. When serialized, the providers are stored as a
 * list of IDs plus a list of their properties, and on load they are resolved and reconfigured.
 * Dispose empties the selected provider list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A meter setup of its own: the default of a meter panel, or a copy of another setup (a
    /// results sheet's layout being rebuilt). Saved with the meter panel: the providers by their
    /// IDs and properties, as the live layout saves its meters.
    /// </summary>
    [Serializable]
    internal class PowerWizardMeterSetup : IPWMeterSetup, ISerializable, IDisposable
    {
        private const string serMeterStyle = "MeterStyle";
        private const string serNumberOfColumns = "NumberOfColumns";
        private const string serShowAll = "ShowAll";
        private const string serLinkedDisplayName = "LinkedDisplayName";
        private const string serDataProviderIDs = "DataProviderIDs";
        private const string serDataProviderProps = "DataProviderProps";

        private PowerWizardDataProvidersSetup _dataProvidersSetup;

        public PowerWizardMeterSetup(PWMeterStyles meterStyle, int numberOfColumns, bool showAll, string linkedDisplayName)
        {
            MeterStyle = meterStyle;
            NumberOfColumns = numberOfColumns;
            ShowAll = showAll;
            LinkedDisplayName = linkedDisplayName;
            _dataProvidersSetup = new PowerWizardDataProvidersSetup(null);
        }

        /// <summary>
        /// A null source gives the defaults: default style, one column, ShowAll off and an empty
        /// linked name. The chained constructor already creates an empty providers setup, which
        /// this body replaces with one built from the source's setup.
        /// </summary>
        public PowerWizardMeterSetup(IPWMeterSetup source)
            : this(source?.MeterStyle ?? default(PWMeterStyles), source?.NumberOfColumns ?? 1, source?.ShowAll ?? false, source?.LinkedDisplayName ?? string.Empty)
        {
            _dataProvidersSetup = new PowerWizardDataProvidersSetup(source?.DataProvidersSetup);
        }

        protected PowerWizardMeterSetup(SerializationInfo info, StreamingContext context)
            : this(default(PWMeterStyles), 1, false, string.Empty)
        {
            // The chained constructor first sets the same defaults a null copy source gives, and
            // each stored value is read with the current value passed as the fallback argument.
            // MeterStyle is read as an int and cast back, matching GetObjectData, which writes it
            // as an int.
            MeterStyle = (PWMeterStyles)SerializationHelper.GetValue(info, serMeterStyle, (int)MeterStyle);
            NumberOfColumns = SerializationHelper.GetValue(info, serNumberOfColumns, NumberOfColumns);
            ShowAll = SerializationHelper.GetValue(info, serShowAll, ShowAll);
            LinkedDisplayName = SerializationHelper.GetValue(info, serLinkedDisplayName, LinkedDisplayName);

            // Providers are first looked up by their saved IDs, then the saved properties are
            // applied to those found, and only then are they added to the selection. Both lists
            // are written from the same selection in GetObjectData.
            List<IPWDataProvider> dataProviders = DataProviderHelper.GetDataProviders(SerializationHelper.GetValue(info, serDataProviderIDs, new List<string>()));
            DataProviderHelper.ApplyDataProviderProperties(dataProviders, SerializationHelper.GetValue(info, serDataProviderProps, new List<DataProviderProperties>()));
            _dataProvidersSetup.SelectedDataProviders.AddRange(dataProviders);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serMeterStyle, (int)MeterStyle);
            info.AddValue(serNumberOfColumns, NumberOfColumns);
            info.AddValue(serShowAll, ShowAll);
            info.AddValue(serLinkedDisplayName, LinkedDisplayName);
            info.AddValue(serDataProviderIDs, DataProviderHelper.GetDataProviderIDs(_dataProvidersSetup.SelectedDataProviders));
            info.AddValue(serDataProviderProps, DataProviderHelper.GetDataProviderProperties(_dataProvidersSetup.SelectedDataProviders));
        }

        public IPWDataProvidersSetup DataProvidersSetup => _dataProvidersSetup;

        public PWMeterStyles MeterStyle { get; set; }

        public int NumberOfColumns { get; set; }

        public bool ShowAll { get; set; }

        public string LinkedDisplayName { get; set; }

        public void Dispose()
        {
            _dataProvidersSetup?.SelectedDataProviders.Clear();
        }
    }
}
