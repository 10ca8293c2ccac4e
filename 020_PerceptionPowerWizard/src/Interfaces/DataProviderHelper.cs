/*
 * Static helpers that gather, filter, merge and rebuild lists of IPWDataProvider. The providers
 * come from a slicer's registry, an additional-provider source, a data source manager, a signal
 * provider source and the setpoints. The "available" queries usually return null to mean "none",
 * while the additional-provider and ID/property helpers return empty lists. DataProviderComparor
 * is used to skip duplicates when merging and to match saved entries to live providers.
 * UpdatePowerWizardDataProviders then swaps those matches into an observable collection in a
 * single batch.
 */
namespace Perception.PowerWizard.Interfaces
{
    using System.Collections.Generic;
    using System.Linq;
    using Win32;

    public static class DataProviderHelper
    {
        /// <summary>
        /// Prefix that DataProviderComparor.GetName puts in front of names it rebuilds from
        /// three-part IDs.
        /// </summary>
        public const string ACTIVERECORDINGDATASOURCEPREFEX = "Active.RTFormulas";

        /// <summary>
        /// Async providers are those whose DataType is Calculated_async; returns null when the
        /// slicer has none.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetAvailableAsyncPowerWizardDataProvidersFromSlicer(IPWDataSlicer dataSlicer)
        {
            return GetAvailablePowerWizardDataProvidersFromSlicer(dataSlicer, PWDataType.Calculated_async);
        }

        /// <summary>
        /// Keeps each registered provider whose SignalType is not Unknown. It returns null for a
        /// null slicer, for an empty registry, or when no provider qualifies, so callers must treat
        /// null as "no signals".
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetAvailableSignalPowerWizardDataProvidersFromSlicer(IPWDataSlicer dataSlicer)
        {
            var allProviders = GetAllDataProviders(dataSlicer);
            if (allProviders == null)
            {
                return null;
            }

            var availableSignalProviders = new List<IPWDataProvider>();
            foreach (var p in allProviders)
            {
                if (p.SignalType != PWSignalType.Unknown)
                {
                    availableSignalProviders.Add(p);
                }
            }
            if (availableSignalProviders.Count > 0)
            {
                return availableSignalProviders;
            }
            return null;
        }

        /// <summary>
        /// Narrows a signal list to voltage, current, speed and torque providers. A null input
        /// gives null, but an input holding none of these gives an empty list rather than null.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> GetInitialSignalDataProviders(IReadOnlyList<IPWDataProvider> availableSignalDataProviders)
        {
            if (availableSignalDataProviders == null)
            {
                return null;
            }

            var availableDataProviders = new List<IPWDataProvider>();
            foreach (var p in availableSignalDataProviders)
            {
                switch (p.SignalType)
                {
                    case PWSignalType.Voltage:
                    case PWSignalType.Current:
                    case PWSignalType.Speed:
                    case PWSignalType.Torque:
                        availableDataProviders.Add(p);
                        break;
                    default:
                        break;
                }
            }
            return availableDataProviders;
        }

        public static IReadOnlyList<IPWDataProvider> GetTemperatureDataProviders(IPWAdditionalDataProvider additionalDataProvider)
        {
            return GetDataProviders(additionalDataProvider, PWSignalType.Temperature);
        }

        public static IReadOnlyList<IPWDataProvider> GetCANDataProviders(IPWAdditionalDataProvider additionalDataProvider)
        {
            return GetDataProviders(additionalDataProvider, PWSignalType.CAN);
        }

        /// <summary>
        /// Gives each non-null provider the first DataProviderProperties entry whose ID equals the
        /// provider's ID; providers without a match keep their current Properties. Together with
        /// GetDataProviderIDs, GetDataProviderProperties and GetDataProviders(List&lt;string&gt;),
        /// this lets saved settings be restored by ID.
        /// </summary>
        public static void ApplyDataProviderProperties(List<IPWDataProvider> dataProviders, List<DataProviderProperties> dataProviderProperties)
        {
            if (dataProviders == null || dataProviderProperties == null)
            {
                return;
            }

            foreach (var provider in dataProviders)
            {
                if (provider == null)
                {
                    continue;
                }

                var props = dataProviderProperties.Find(x => x.ID == provider.ID);
                if (props != null)
                {
                    provider.Properties = props;
                }
            }
        }

        public static IReadOnlyList<IPWDataProvider> GetRTFDBDataProviders(IPWAdditionalDataProvider additionalDataProvider)
        {
            return GetDataProviders(additionalDataProvider, PWSignalType.RTFDB);
        }

        /// <summary>
        /// Filters AdditionalDataProviders by signal type and never returns null: a null source or
        /// list gives an empty list. Null entries are skipped, and an entry already collected (by
        /// its own Equals) is not added twice.
        /// </summary>
        private static IReadOnlyList<IPWDataProvider> GetDataProviders(IPWAdditionalDataProvider additionalDataProvider, PWSignalType signalType)
        {
            var dataProviders = additionalDataProvider?.AdditionalDataProviders;
            var providers = new List<IPWDataProvider>();

            if (dataProviders == null)
            {
                return providers;
            }

            var resultProviders = new List<IPWDataProvider>(dataProviders);
            if (resultProviders == null)
            {
                return providers;
            }
            else
            {
                foreach (var p in resultProviders)
                {
                    if (p != null && p.SignalType == signalType && !providers.Contains(p))
                    {
                        providers.Add(p);
                    }
                }
            }
            return providers;
        }

        /// <summary>
        /// Filter behind the async query: it keeps providers of exactly the given DataType and
        /// returns null, not an empty list, when none match.
        /// </summary>
        internal static IReadOnlyList<IPWDataProvider> GetAvailablePowerWizardDataProvidersFromSlicer(IPWDataSlicer dataSlicer, PWDataType dataType)
        {
            var allProviders = GetAllDataProviders(dataSlicer);
            if (allProviders == null)
            {
                return null;
            }

            var availableAsyncProviders = new List<IPWDataProvider>();
            foreach (var p in allProviders)
            {
                if (p.DataType == dataType)
                {
                    availableAsyncProviders.Add(p);
                }
            }
            if (availableAsyncProviders.Count > 0)
            {
                return availableAsyncProviders;
            }
            return null;
        }

        /// <summary>
        /// Renames a group in place. Providers whose GroupName equals oldGroupName move to
        /// newGroupName, and header providers whose Properties.Text shows the old name get the new
        /// text. No item is added or removed, so the collection raises no add or remove
        /// notifications.
        /// </summary>
        public static void UpdatePowerWizardDataProvidersGroup(RangeObservableCollection<IPWDataProvider> dataProviders, string oldGroupName, string newGroupName)
        {
            if (dataProviders == null)
            {
                return;
            }

            // Loops over a copy, so the observable collection itself is not being enumerated while
            // provider properties change.
            foreach (var p in new List<IPWDataProvider>(dataProviders))
            {
                if (p == null)
                {
                    continue;
                }

                if (string.Equals(p.GroupName, oldGroupName))
                {
                    p.GroupName = newGroupName;
                }

                if (p is HeaderDataProvider && string.Equals(p.Properties.Text, oldGroupName))
                {
                    p.Properties.Text = newGroupName;
                }
            }
        }

        /// <summary>
        /// Rebuilds the collection so each entry refers to a current provider, while keeping each
        /// entry's order and Properties. For each existing entry, the first available provider that
        /// DataProviderComparor matches (same ID or same derived name) takes its place. Blank and
        /// header entries with no match are recreated with the same ID. Anything else is kept as
        /// is.
        /// </summary>
        public static void UpdatePowerWizardDataProviders(RangeObservableCollection<IPWDataProvider> dataProviders, IReadOnlyList<IPWDataProvider> availableDataProviders)
        {
            if (dataProviders == null)
            {
                return;
            }

            var providersToAdd = new List<IPWDataProvider>();

            var availableProvidersDictionary = new Dictionary<string, IPWDataProvider>();
            if (availableDataProviders != null)
            {
                foreach (var p in availableDataProviders)
                {
                    if (p == null)
                    {
                        continue;
                    }

                    availableProvidersDictionary[p.ID] = p;
                }
            }

            var cacheableDataProviders = dataProviders?.ReadOnlyCollection;

            var dataProviderComparor = new DataProviderComparor();
            foreach (var dataProvider in cacheableDataProviders)
            {
                if (dataProvider == null)
                {
                    continue;
                }

                IPWDataProvider readOnlyDataProvider = null;

                // The matched available provider is the instance placed in the collection, so its
                // own Properties are overwritten with the saved ones. For example, an
                // EmptyDataProvider placeholder with ID "x" is replaced by an available provider
                // whose ID is also "x".
                var availableDataProvider = availableDataProviders?.FirstOrDefault(f => dataProviderComparor.Equals(f, dataProvider));
                if (availableDataProvider != null)
                {
                    readOnlyDataProvider = availableDataProvider;
                    readOnlyDataProvider.Properties = dataProvider.Properties;
                }
                else if (dataProvider.ID.StartsWith(BlankDataProvider.PREFIX))
                {
                    readOnlyDataProvider = new BlankDataProvider(dataProvider.ID);
                    readOnlyDataProvider.Properties = dataProvider.Properties;
                }
                else if (dataProvider.ID.StartsWith(HeaderDataProvider.PREFIX))
                {
                    readOnlyDataProvider = new HeaderDataProvider(dataProvider.ID);
                    readOnlyDataProvider.Properties = dataProvider.Properties;
                }
                else
                {
                    // Entries with no match and no special prefix, such as placeholders built from
                    // saved IDs, stay in place unchanged.
                    readOnlyDataProvider = dataProvider;
                }

                providersToAdd.Add(readOnlyDataProvider);
            }

            // remove all providers and then add required providers so that binded datasource in RangeObservalblecollection remove all groups before adding new
            dataProviders.SuspendNotifications();
            dataProviders.Clear();
            dataProviders.AddRange(providersToAdd);
            dataProviders.ResumeNotifications();
        }

        /// <summary>
        /// Returns null both for a null slicer and for an empty registry, so callers need only one
        /// null check.
        /// </summary>
        private static IReadOnlyList<IPWDataProvider> GetAllDataProviders(IPWDataSlicer dataSlicer)
        {
            if (dataSlicer == null)
            {
                return null;
            }

            var propProviders = dataSlicer.RegisteredDataProviders;
            if (propProviders == null || propProviders.Count <= 0)
            {
                return null;
            }
            return propProviders;
        }

        /// <summary>
        /// Tests membership by reference (== on interface types), not with DataProviderComparor; a
        /// null list contains nothing.
        /// </summary>
        public static bool PresentInList(IPWDataNotifier item, IReadOnlyList<IPWDataNotifier> list)
        {
            if (list == null)
            {
                return false;
            }

            foreach (var l in list)
            {
                if (l == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects IDs in collection order and skips null entries.
        /// GetDataProviders(List&lt;string&gt;) can turn the result back into placeholder
        /// providers.
        /// </summary>
        public static List<string> GetDataProviderIDs(RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            var dataProviderIDs = new List<string>();
            if (dataProviders == null)
            {
                return dataProviderIDs;
            }
            else
            {
                foreach (var d in dataProviders)
                {
                    if (d != null)
                    {
                        dataProviderIDs.Add(d.ID);
                    }
                }
            }
            return dataProviderIDs;
        }

        /// <summary>
        /// Skips null providers and adds each remaining provider's Properties object as is, without
        /// copying it, in collection order.
        /// </summary>
        public static List<DataProviderProperties> GetDataProviderProperties(RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            var dataProviderProperties = new List<DataProviderProperties>();
            if (dataProviders == null)
            {
                return dataProviderProperties;
            }
            else
            {
                foreach (var d in dataProviders)
                {
                    if (d != null)
                    {
                        dataProviderProperties.Add(d.Properties);
                    }
                }
            }
            return dataProviderProperties;
        }

        /// <summary>
        /// Rebuilds placeholder providers from saved IDs. Null or empty IDs are skipped, so the
        /// result never holds null and may be shorter than the input.
        /// </summary>
        public static List<IPWDataProvider> GetDataProviders(List<string> dataProviderIDs)
        {
            var dataProviders = new List<IPWDataProvider>();
            if (dataProviderIDs == null)
            {
                return dataProviders;
            }
            else
            {
                foreach (var d in dataProviderIDs)
                {
                    if (string.IsNullOrEmpty(d))
                    {
                        continue;
                    }
                    dataProviders.Add(GetDataProvider(d));
                }
            }
            return dataProviders;
        }

        /// <summary>
        /// Picks the type by ID prefix: the blank prefix gives a BlankDataProvider, the header
        /// prefix a HeaderDataProvider, and anything else an EmptyDataProvider that keeps the ID.
        /// For example, "HeaderDataProvider.DataProvider3" becomes a HeaderDataProvider with that
        /// ID.
        /// </summary>
        public static IPWDataProvider GetDataProvider(string dataProviderID)
        {
            if (string.IsNullOrEmpty(dataProviderID))
            {
                return null;
            }

            if (dataProviderID.StartsWith(BlankDataProvider.PREFIX))
            {
                return new BlankDataProvider(dataProviderID);
            }

            if (dataProviderID.StartsWith(HeaderDataProvider.PREFIX))
            {
                return new HeaderDataProvider(dataProviderID);
            }

            return new EmptyDataProvider(dataProviderID);
        }

        /// <summary>
        /// Appends the manager's Calculated_async data sources to a copy of dataProviders, with no
        /// duplicate check. A null manager returns the input list itself, which may be null;
        /// otherwise an empty result becomes null.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> AddAvailableActiveDatasourcesDataProviders(IPWDataSourceManager dataSourceManager, IReadOnlyList<IPWDataProvider> dataProviders)
        {
            var allProviders = GetAllDataProviders(dataSourceManager);
            if (allProviders == null)
            {
                return dataProviders;
            }

            var availableDataProviders = new List<IPWDataProvider>();
            if (dataProviders != null)
            {
                availableDataProviders.AddRange(dataProviders);
            }

            foreach (var p in allProviders)
            {
                if (p.DataType == PWDataType.Calculated_async)
                {
                    availableDataProviders.Add(p);
                }
            }
            if (availableDataProviders.Count > 0)
            {
                return availableDataProviders;
            }
            return null;
        }

        /// <summary>
        /// Appends temperature, CAN and RTFDB providers that DataProviderComparor does not match to
        /// any entry already in the list. Unlike the active-datasource variant, a null source or a
        /// null signal list returns null and drops the input list.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> AddAvailableSignalDataProviders(IPWDataProvidersSource dataProvidersSource, IReadOnlyList<IPWDataProvider> dataProviders)
        {
            var allProviders = GetAllSignalDataProviders(dataProvidersSource);

            if (allProviders == null)
            {
                return null;
            }

            var availableDataProviders = new List<IPWDataProvider>();
            if (dataProviders != null)
            {
                availableDataProviders.AddRange(dataProviders);
            }

            foreach (var p in allProviders)
            {
                if (p != null && (p.SignalType == PWSignalType.Temperature || p.SignalType == PWSignalType.CAN || p.SignalType == PWSignalType.RTFDB))
                {
                    if (!availableDataProviders.Contains(p, new DataProviderComparor()))
                    {
                        availableDataProviders.Add(p);
                    }
                }
            }

            if (availableDataProviders.Count > 0)
            {
                return availableDataProviders;
            }
            return null;
        }

        /// <summary>
        /// Gives null for a null manager, or when DataSources is itself null.
        /// </summary>
        private static IReadOnlyList<IPWDataProvider> GetAllDataProviders(IPWDataSourceManager dataSourceManager)
        {
            if (dataSourceManager == null)
            {
                return null;
            }

            return dataSourceManager.DataSources;
        }

        private static IReadOnlyList<IPWDataProvider> GetAllSignalDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            return dataProvidersSource?.AvailableSignalDataProviders;
        }

        /// <summary>
        /// Adds each setpoint value provider unless an equal one (by ID or derived name) is already
        /// in the list. Repeated calls therefore do not duplicate entries added earlier.
        /// </summary>
        public static IReadOnlyList<IPWDataProvider> AddAvailableAsyncPowerWizardDataProviders(IPWSetpointManager setpointManager, IReadOnlyList<IPWDataProvider> dataProviders)
        {
            var allProviders = GetAllDataProviders(setpointManager);
            if (allProviders == null)
            {
                return null;
            }

            var availableDataProviders = new List<IPWDataProvider>();
            if (dataProviders != null)
            {
                availableDataProviders.AddRange(dataProviders);
            }

            foreach (var p in allProviders)
            {
                if (!availableDataProviders.Contains(p, new DataProviderComparor()))
                {
                    availableDataProviders.Add(p);
                }
            }
            if (availableDataProviders.Count > 0)
            {
                return availableDataProviders;
            }
            return null;
        }

        /// <summary>
        /// Builds new SetpointValueDataProvider objects from Data.SetpointManager.Instance on every
        /// call, one per value of each setpoint, using that value's name and unit. Matching them to
        /// existing entries therefore relies on DataProviderComparor rather than on reference
        /// equality.
        /// </summary>
        private static IReadOnlyList<IPWDataProvider> GetAllDataProviders(IPWSetpointManager setpointManager)
        {

            var setpoints = Data.SetpointManager.Instance.Setpoints;
            var resultProviders = new List<IPWDataProvider>();
            if (setpoints != null)
            {
                foreach (var setpoint in setpoints)
                {
                    foreach (var value in setpoint?.Values)
                    {
                        var provider = new Data.SetpointValueDataProvider(value.Name, value.Unit);
                        resultProviders.Add(provider);
                    }
                }
            }

            return resultProviders;
        }

    }
}
