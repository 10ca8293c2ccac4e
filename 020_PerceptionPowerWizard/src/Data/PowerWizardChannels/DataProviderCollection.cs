/*
 * Keeps an observable collection that shows only the data providers whose SignalType is Torque,
 * Voltage or Current, while every non-null provider passed in is recorded in a private list and
 * subscribed to for PropertyChanged. When a recorded provider reports a SignalType change, it is
 * added to or removed from the visible items, so membership follows its current signal type. The
 * batch methods wrap their per-item work in SuspendNotifications and ResumeNotifications from the
 * base collection. ReplaceDataProviders removes before it adds, so a provider named in both lists
 * is unhooked, removed, then hooked and shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.XPath;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels {
    /// <summary>
    /// Collection of IPWDataProviders
    /// Maintains a collection of IPWChannels by subscribing to provider PropertyChanged events
    /// </summary>
    class DataProviderCollection : RangeObservableCollection<IPWDataProvider> {
        private List<IPWDataProvider> _dataProviders = new List<IPWDataProvider>();

        internal void ReplaceDataProviders(IList itemsToAdd, IList itemsToRemove) {
            SuspendNotifications();
            RemoveDataProviders(itemsToRemove);
            AddDataProviders(itemsToAdd);
            ResumeNotifications();
        }

        internal void AddDataProviders(IList newItems) {
            if (newItems == null)
                return;

            SuspendNotifications();
            // Items that are not IPWDataProvider become null through the cast and are skipped by
            // AddDataProvider.
            foreach (var item in newItems)
                AddDataProvider(item as IPWDataProvider);
            ResumeNotifications();
        }

        internal void RemoveDataProviders(IList dataProviders) {
            if (dataProviders == null)
                return;

            SuspendNotifications();
            foreach (var item in dataProviders)
                RemoveDataProvider(item as IPWDataProvider);
            ResumeNotifications();
        }

        internal void AddAllChannelsFromProvider(IPWHardwareProvider provider) {
            // A null provider passes null, which AddDataProviders ignores.
            AddDataProviders(provider?.Channels);
        }

        internal void RemoveAllChannelsFromProvider(IPWHardwareProvider provider) {
            RemoveDataProviders(provider?.Channels);
        }

        private bool RemoveDataProvider(IPWDataProvider dataProvider) {
            if (dataProvider == null)
                return false;

            // Unhooking first means a later SignalType change on this provider can no longer put
            // it back among the visible items.
            UnhookDataProvider(dataProvider);

            _dataProviders.Remove(dataProvider);
            // Returns true only if the provider was visible, not merely recorded.
            return RemoveInternal(dataProvider);
        }

        private bool RemoveInternal(IPWDataProvider dataProvider) {
            if (Contains(dataProvider)) {
                Remove(dataProvider);
                return true;
            }
            return false;
        }

        private void AddDataProvider(IPWDataProvider dataProvider) {
            if (dataProvider == null)
                return;

            _dataProviders.Add(dataProvider);
            // Providers of other signal types are still hooked, so a later change to Torque,
            // Voltage or Current can bring them in.
            HookDataProvider(dataProvider);

            AddInternal(dataProvider, dataProvider.SignalType);
        }

        private void AddInternal(IPWDataProvider dataProvider, PWSignalType signalType) {
            // The Contains check keeps a provider from appearing twice among the visible items.
            if (!this.Contains(dataProvider)) {
                switch (signalType) {
                    case PWSignalType.Torque:
                    case PWSignalType.Voltage:
                    case PWSignalType.Current:
                        Add(dataProvider);
                        break;
                    default:
                        break;
                }
            }
        }

        private void HookDataProvider(IPWDataProvider dataProvider) {
            var inpc = dataProvider as INotifyPropertyChanged;
            if (inpc != null) {
                inpc.PropertyChanged += OnDataProviderPropertyChanged;
            }
        }

        private void UnhookDataProvider(IPWDataProvider dataProvider) {
            var inpc = dataProvider as INotifyPropertyChanged;
            if (inpc != null) {
                inpc.PropertyChanged -= OnDataProviderPropertyChanged;
            }
        }

        private void OnDataProviderPropertyChanged(object sender, PropertyChangedEventArgs e) {
            IPWDataProvider provider = sender as IPWDataProvider;
            if (provider == null)
                return;

            // Changes to any other property are ignored. For example, a provider that starts
            // hidden and then reports SignalType Voltage is added, and one that moves from Current
            // to another type is removed.
            if (e.PropertyName == nameof(IPWDataProvider.SignalType)) {
                PWSignalType signalType = provider.SignalType;
                switch (signalType) {
                    case PWSignalType.Torque:
                    case PWSignalType.Voltage:
                    case PWSignalType.Current:
                        AddInternal(provider, signalType);
                        break;
                    default:
                        RemoveInternal(provider);
                        break;
                }
            }
        }
    }

}
