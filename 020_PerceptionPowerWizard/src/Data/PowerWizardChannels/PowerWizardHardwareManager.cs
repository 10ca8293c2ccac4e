/*
 * Gathers the registered hardware providers into one view. Registering a provider copies its
 * channels and additional data providers into the manager's own observable collections and
 * subscribes to the provider's change events, so later additions and removals are mirrored here
 * until the provider is unregistered. Property changes of a provider are raised again under the
 * same name, so listeners of the manager also see the provider's state and rate changes. Settings
 * pass through _pendingConfig: SetConfig or deserialization stores them, and ApplyConfig pushes
 * them to every provider present and to every provider that registers later. The acquisition
 * getters read the first registered provider, while the setters and triggers go to all of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    /// <summary>
    /// The hardware of a setup: the registered hardware providers (the plug-ins found by MEF and,
    /// on demand, the demo provider) and all their channels. It offers the config setups a
    /// measurement method's requirements can be met with, and the channels still free for a slot;
    /// acquisition state, sample rates and triggers go to every provider. Its settings (sample
    /// rates) are saved and given to the providers as they register.
    /// </summary>
    [Serializable]
    internal class PowerWizardHardwareManager : PropertyChanged, IPWHardwareManager, IPWAdditionalDataProvider, ISerializable
    {
        /// <summary>
        /// Key under which the settings dictionary is stored in the serialization info and read
        /// back by the serialization constructor.
        /// </summary>
        private const string serConfig = "PowerWizardHardwareManager.Config";
        /// <summary>
        /// Keys of the two sample rates in the settings dictionary, written by GetConfig and read
        /// by ApplyConfig.
        /// </summary>
        private const string cfgSampleRateFast = "AcquisitionSampleRateFast";
        private const string cfgSampleRateSlow = "AcquisitionSampleRateSlow";

        /// <summary>
        /// Registration order matters: the acquisition getters, and CreateEmptyConfiguration when
        /// no provider is given, use the first entry.
        /// </summary>
        private readonly List<IPWHardwareProvider> _providers = new List<IPWHardwareProvider>();
        /// <summary>
        /// Union of all registered providers' channels, without nulls or duplicates because
        /// AddChannel checks, exposed read-only through Channels.
        /// </summary>
        private readonly ObservableCollection<IPWChannel> _channels = new ObservableCollection<IPWChannel>();
        private readonly ObservableCollection<IPWDataProvider> _additionalDataProviders = new ObservableCollection<IPWDataProvider>();
        /// <summary>
        /// Holds the channel collection each provider had at registration, so the same instance can
        /// be unsubscribed later and a Reset can rebuild the union; a null value means the provider
        /// had no channel collection.
        /// </summary>
        private readonly Dictionary<IPWHardwareProvider, ReadOnlyObservableCollection<IPWChannel>> _providerChannels = new Dictionary<IPWHardwareProvider, ReadOnlyObservableCollection<IPWChannel>>();
        private readonly Dictionary<IPWHardwareProvider, ReadOnlyObservableCollection<IPWDataProvider>> _providerDataProviders = new Dictionary<IPWHardwareProvider, ReadOnlyObservableCollection<IPWDataProvider>>();
        /// <summary>
        /// The last settings received from SetConfig or deserialization. They stay set after being
        /// applied, so providers registered later get them too; null when no settings were ever
        /// given.
        /// </summary>
        private Dictionary<string, string> _pendingConfig;
        /// <summary>
        /// Created on first access and then reused, so every caller gets the same wrapper.
        /// </summary>
        private ReadOnlyObservableCollection<IPWChannel> _readOnlyChannels;
        private ReadOnlyObservableCollection<IPWDataProvider> _readOnlyAdditionalDataProviders;

        public PowerWizardHardwareManager()
        {
        }

        /// <summary>
        /// Only the settings are restored. Providers are not serialized and must register again,
        /// and each one receives the pending settings as it does.
        /// </summary>
        protected PowerWizardHardwareManager(SerializationInfo info, StreamingContext context)
        {
            _pendingConfig = SerializationHelper.GetValue(info, serConfig, (Dictionary<string, string>)null);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // With no providers the getters would read NaN, so the pending settings are saved as
            // they came in. With providers, or with nothing pending, GetConfig creates a new
            // dictionary from the current rates.
            Dictionary<string, string> config = _providers.Count > 0 ? null : _pendingConfig;
            if (config == null)
            {
                ((IPWHardwareManager)this).GetConfig(ref config);
            }
            info.AddValue(serConfig, config, typeof(Dictionary<string, string>));
        }

        #region Providers

        bool IPWHardwareManager.RegisterChannelProvider(IPWHardwareProvider provider)
        {
            // A null or already registered provider is refused with false, so a provider is never
            // merged twice.
            if (provider == null || _providers.Contains(provider))
            {
                return false;
            }
            _providers.Add(provider);
            ReadOnlyObservableCollection<IPWChannel> channels = provider.Channels;
            // Stored even when null, so the unregister path and the Reset handler find an entry
            // for every provider.
            _providerChannels[provider] = channels;
            if (channels != null)
            {
                ((INotifyCollectionChanged)channels).CollectionChanged += OnProviderChannelsChanged;
                foreach (IPWChannel channel in channels)
                {
                    AddChannel(channel);
                }
            }
            // Only providers that also implement IPWAdditionalDataProvider contribute data
            // providers; the others get a null entry.
            ReadOnlyObservableCollection<IPWDataProvider> dataProviders = (provider as IPWAdditionalDataProvider)?.AdditionalDataProviders;
            _providerDataProviders[provider] = dataProviders;
            if (dataProviders != null)
            {
                ((INotifyCollectionChanged)dataProviders).CollectionChanged += OnProviderDataProvidersChanged;
                foreach (IPWDataProvider dataProvider in dataProviders)
                {
                    // Added without a duplicate check, unlike channels.
                    _additionalDataProviders.Add(dataProvider);
                }
            }
            (provider as INotifyPropertyChanged).HookPropertyChanged(OnProviderPropertyChanged);
            // Settings given before this provider existed are applied now, so a provider that
            // registers late runs at the same rates as the others.
            if (_pendingConfig != null)
            {
                ApplyConfig(provider, _pendingConfig);
            }
            NotifyPropertyChanged(nameof(IPWHardwareManager.Providers));
            return true;
        }

        bool IPWHardwareManager.UnregisterChannelProvider(IPWHardwareProvider provider)
        {
            // Remove both tests membership and removes, so an unknown provider returns false and
            // nothing changes.
            if (provider == null || !_providers.Remove(provider))
            {
                return false;
            }
            (provider as INotifyPropertyChanged).UnhookPropertyChanged(OnProviderPropertyChanged);
            ReadOnlyObservableCollection<IPWChannel> channels;
            if (_providerChannels.TryGetValue(provider, out channels) && channels != null)
            {
                ((INotifyCollectionChanged)channels).CollectionChanged -= OnProviderChannelsChanged;
            }
            _providerChannels.Remove(provider);
            // A channel is dropped if it reports this provider or if it is in the collection kept
            // at registration. The ToList snapshot lets _channels change while the loop runs.
            foreach (IPWChannel channel in _channels.Where(c => c.Provider == provider || (channels != null && channels.Contains(c))).ToList())
            {
                _channels.Remove(channel);
            }
            ReadOnlyObservableCollection<IPWDataProvider> dataProviders;
            if (_providerDataProviders.TryGetValue(provider, out dataProviders) && dataProviders != null)
            {
                ((INotifyCollectionChanged)dataProviders).CollectionChanged -= OnProviderDataProvidersChanged;
                foreach (IPWDataProvider dataProvider in dataProviders)
                {
                    // Each data provider this provider still lists is taken out of the merged
                    // collection, one occurrence each.
                    _additionalDataProviders.Remove(dataProvider);
                }
            }
            _providerDataProviders.Remove(provider);
            NotifyPropertyChanged(nameof(IPWHardwareManager.Providers));
            return true;
        }

        /// <summary>
        /// A read-only wrapper over the live list, so it reflects later registrations and removals.
        /// </summary>
        IReadOnlyList<IPWHardwareProvider> IPWHardwareManager.Providers => _providers.AsReadOnly();

        IPWHardwareProvider IPWHardwareManager.GetProviderByType(Type provider_type)
        {
            // The type test also matches subclasses and implemented interfaces, and the first
            // registered match wins; a null type gives null.
            return provider_type == null ? null : _providers.FirstOrDefault(p => provider_type.IsInstanceOfType(p));
        }

        /// <summary>
        /// The only place channels enter the merged collection, which keeps it free of nulls and
        /// duplicates.
        /// </summary>
        private void AddChannel(IPWChannel channel)
        {
            if (channel != null && !_channels.Contains(channel))
            {
                _channels.Add(channel);
            }
        }

        private void OnProviderChannelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset carries no item lists, so the union is rebuilt from every provider's kept
            // collection. Channels no provider lists anymore are removed and missing ones are
            // appended, and the survivors keep their order.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                HashSet<IPWChannel> current = new HashSet<IPWChannel>(_providerChannels.Values.Where(c => c != null).SelectMany(c => c));
                foreach (IPWChannel channel in _channels.Where(c => !current.Contains(c)).ToList())
                {
                    _channels.Remove(channel);
                }
                foreach (IPWChannel channel in current)
                {
                    AddChannel(channel);
                }
                return;
            }
            // For Add, Remove, Replace and Move, the old items are removed before the new ones are
            // added. A Move therefore takes the channel out and appends it again at the end.
            foreach (IPWChannel channel in e.OldItems?.OfType<IPWChannel>() ?? Enumerable.Empty<IPWChannel>())
            {
                _channels.Remove(channel);
            }
            foreach (IPWChannel channel in e.NewItems?.OfType<IPWChannel>() ?? Enumerable.Empty<IPWChannel>())
            {
                AddChannel(channel);
            }
        }

        private void OnProviderDataProvidersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unlike the channel handler, a Reset changes nothing here, because its OldItems and
            // NewItems are null.
            foreach (IPWDataProvider dataProvider in e.OldItems?.OfType<IPWDataProvider>() ?? Enumerable.Empty<IPWDataProvider>())
            {
                _additionalDataProviders.Remove(dataProvider);
            }
            foreach (IPWDataProvider dataProvider in e.NewItems?.OfType<IPWDataProvider>() ?? Enumerable.Empty<IPWDataProvider>())
            {
                _additionalDataProviders.Add(dataProvider);
            }
        }

        /// <summary>
        /// A provider's state, rates and formula database are this manager's.
        /// </summary>
        private void OnProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        #endregion

        #region Channels and config setups

        /// <summary>
        /// Created on first access and reused, so all callers observe the same live view of
        /// _channels.
        /// </summary>
        ReadOnlyObservableCollection<IPWChannel> IPWHardwareManager.Channels => _readOnlyChannels ?? (_readOnlyChannels = new ReadOnlyObservableCollection<IPWChannel>(_channels));

        IPWChannel IPWHardwareManager.GetChannelFromID(IPWChannelID identifier)
        {
            if (identifier == null)
            {
                return null;
            }
            // An exact match on the identification is tried first. Only if no channel equals it,
            // the first channel whose Identifier is non-null and equal to the requested one is
            // taken, so an ID still finds its channel when the other parts of the identification
            // differ.
            return _channels.FirstOrDefault(c => Equals(c.Identification, identifier))
                ?? _channels.FirstOrDefault(c => c.Identification?.Identifier != null && c.Identification.Identifier == identifier.Identifier);
        }

        /// <summary>
        /// One empty setup for every provider that has enough channels of each type the
        /// requirements ask for.
        /// </summary>
        IReadOnlyList<IPWConfigSetupInfo> IPWHardwareManager.GetPossibleConfigurations(IPWConfigurationSetupRequirements request)
        {
            // A null request gives an empty list, not null.
            List<IPWConfigSetupInfo> infos = new List<IPWConfigSetupInfo>();
            if (request == null)
            {
                return infos;
            }
            foreach (IPWHardwareProvider provider in _providers)
            {
                // One candidate setup per provider, in registration order.
                ConfigSetupInfo info = new ConfigSetupInfo(this, provider, request);
                bool enough = true;
                // Every channel type is checked. For example, if the setup needs 3 channels of one
                // type and 1 of another, a provider with 3 and 0 fails, and a provider with 4 and
                // 1 passes.
                foreach (PWChannelType channelType in Enum.GetValues(typeof(PWChannelType)))
                {
                    // The required count is the number of channels the new setup reports for this
                    // type; a type with zero required never fails the test.
                    int required = info.GetChannels(channelType, true).Count;
                    if (required > 0 && GetProviderChannels(provider, channelType).Count() < required)
                    {
                        enough = false;
                    }
                }
                if (enough)
                {
                    infos.Add(info);
                }
                else
                {
                    // A rejected setup is disposed at once, since nothing else holds it.
                    info.Dispose();
                }
            }
            return infos;
        }

        /// <summary>
        /// Without a provider (the template and the classic conversion ask so), the configuration
        /// is of the first one: the config setup made from it takes its formula databases from it.
        /// </summary>
        IPWConfigSetupInfo IPWHardwareManager.CreateEmptyConfiguration(IPWConfigurationSetupRequirements request, IPWHardwareProvider provider)
        {
            // With no provider given and none registered, the setup gets a null provider.
            return new ConfigSetupInfo(this, provider ?? _providers.FirstOrDefault(), request);
        }

        /// <summary>
        /// The channels of the setup's provider (of every provider while it has none) that can
        /// fill a slot of the type: of the type's channel interface, not used by another setup or
        /// by another slot of this one, and combinable with the channels the setup holds.
        /// </summary>
        IReadOnlyList<IPWChannel> IPWHardwareManager.GetAvailableChannels(IPWConfigSetupInfo setupInfo, PWChannelType type, int Phase)
        {
            List<IPWChannel> available = new List<IPWChannel>();
            // Without a setup nothing counts as selected, so every free channel of the type
            // qualifies.
            IReadOnlyList<IPWChannel> selected = setupInfo?.Channels ?? new List<IPWChannel>();
            // Only setups of this class carry a provider. Any other setup, or one without a
            // provider, searches every provider.
            IPWHardwareProvider provider = (setupInfo as ConfigSetupInfo)?.Provider;
            foreach (IPWHardwareProvider candidateProvider in _providers)
            {
                if (provider != null && candidateProvider != provider)
                {
                    continue;
                }
                foreach (IPWChannel channel in GetProviderChannels(candidateProvider, type))
                {
                    // A channel that is in use is still offered if this very setup uses it, so a
                    // setup being edited can offer its own channels again.
                    bool ownSetup = setupInfo != null && channel.Setup?.ConfigSetupInfo == setupInfo;
                    // Channels already in the setup are never offered a second time.
                    if (selected.Contains(channel) || (channel.InUse && !ownSetup))
                    {
                        continue;
                    }
                    // The channel must combine with every selected channel; with none selected,
                    // All is true, so the first slot can take any free channel.
                    if (selected.All(other => channel.CanCombineWith(other)))
                    {
                        available.Add(channel);
                    }
                }
            }
            return available;
        }

        private IEnumerable<IPWChannel> GetProviderChannels(IPWHardwareProvider provider, PWChannelType type)
        {
            // A type without a channel interface yields no channels, so GetPossibleConfigurations
            // rejects any request that needs that type.
            Type channelInterface = ConfigSetupInfo.GetChannelInterface(type);
            if (channelInterface == null)
            {
                return Enumerable.Empty<IPWChannel>();
            }
            // A deferred query over the live collection, which each caller counts or enumerates
            // right away.
            return _channels.Where(c => c.Provider == provider && channelInterface.IsInstanceOfType(c));
        }

        #endregion

        #region Settings

        void IPWHardwareManager.GetConfig(ref Dictionary<string, string> hwConfig)
        {
            if (hwConfig == null)
            {
                // A null dictionary is replaced by a new one that the caller receives through ref.
                hwConfig = new Dictionary<string, string>();
            }
            IPWHardwareManager self = this;
            // Reads the first provider's current rates through the explicit interface members, or
            // NaN when no provider is registered.
            hwConfig.SetValue(cfgSampleRateFast, self.AcquisitionSampleRateFast);
            hwConfig.SetValue(cfgSampleRateSlow, self.AcquisitionSampleRateSlow);
        }

        void IPWHardwareManager.SetConfig(ref Dictionary<string, string> hwConfig)
        {
            // A null dictionary changes nothing, and the previous pending settings stay in place.
            if (hwConfig == null)
            {
                return;
            }
            // Copied, so later changes to the caller's dictionary don't reach providers that
            // register afterwards.
            _pendingConfig = new Dictionary<string, string>(hwConfig);
            foreach (IPWHardwareProvider provider in _providers)
            {
                ApplyConfig(provider, _pendingConfig);
            }
        }

        private static void ApplyConfig(IPWHardwareProvider provider, Dictionary<string, string> config)
        {
            // Reading takes the keys out; the pending settings stay for the providers that come later.
            config = new Dictionary<string, string>(config);
            // The NaN default, and any rate of zero or less, fail the test below, so the provider
            // keeps its own rate for that key.
            double rate = config.GetDouble(cfgSampleRateFast, double.NaN);
            if (rate > 0)
            {
                provider.AcquisitionSampleRateFast = rate;
            }
            rate = config.GetDouble(cfgSampleRateSlow, double.NaN);
            if (rate > 0)
            {
                provider.AcquisitionSampleRateSlow = rate;
            }
        }

        #endregion

        #region Acquisition

        /// <summary>
        /// The state of the first provider; set on every provider.
        /// </summary>
        PWAcquisitionState IPWHardwareManager.AcquisitionState
        {
            // With no provider registered the state reads Idle.
            get => _providers.Count > 0 ? _providers[0].AcquisitionState : PWAcquisitionState.Idle;
            set
            {
                // Set on each provider in registration order.
                foreach (IPWHardwareProvider provider in _providers)
                {
                    provider.AcquisitionState = value;
                }
                // Listeners may hear this change more than once, because the providers' own
                // changes are raised again through OnProviderPropertyChanged.
                NotifyPropertyChanged(nameof(IPWHardwareManager.AcquisitionState));
            }
        }

        /// <summary>
        /// Only the first provider's choices are offered, or an empty list when none is registered.
        /// </summary>
        IReadOnlyList<double> IPWHardwareManager.AvailableAcquisitionSampleRatesFast => _providers.Count > 0 ? _providers[0].AvailableAcquisitionSampleRatesFast : new List<double>();

        double IPWHardwareManager.AcquisitionSampleRateFast
        {
            // NaN while no provider is registered, the same value ApplyConfig ignores.
            get => _providers.Count > 0 ? _providers[0].AcquisitionSampleRateFast : double.NaN;
            set
            {
                foreach (IPWHardwareProvider provider in _providers)
                {
                    provider.AcquisitionSampleRateFast = value;
                }
                NotifyPropertyChanged(nameof(IPWHardwareManager.AcquisitionSampleRateFast));
            }
        }

        IReadOnlyList<double> IPWHardwareManager.AvailableAcquisitionSampleRatesSlow => _providers.Count > 0 ? _providers[0].AvailableAcquisitionSampleRatesSlow : new List<double>();

        double IPWHardwareManager.AcquisitionSampleRateSlow
        {
            get => _providers.Count > 0 ? _providers[0].AcquisitionSampleRateSlow : double.NaN;
            set
            {
                foreach (IPWHardwareProvider provider in _providers)
                {
                    provider.AcquisitionSampleRateSlow = value;
                }
                NotifyPropertyChanged(nameof(IPWHardwareManager.AcquisitionSampleRateSlow));
            }
        }

        void IPWHardwareManager.GenerateTrigger()
        {
            foreach (IPWHardwareProvider provider in _providers)
            {
                // Each provider is triggered in turn, in registration order.
                provider.GenerateTrigger();
            }
        }

        /// <summary>
        /// Every provider makes the name valid for its own formula database.
        /// </summary>
        void IPWHardwareManager.MakeValidName(ref string name)
        {
            foreach (IPWHardwareProvider provider in _providers)
            {
                // The same variable passes through every provider, each one adjusting what the
                // previous one returned, so the final name has passed every provider's rules.
                provider.MakeValidName(ref name);
            }
        }

        /// <summary>
        /// True with no providers, because All over an empty list is true.
        /// </summary>
        bool IPWHardwareManager.RealTimeFormulaDatabaseInitialized => _providers.All(p => p.RealTimeFormulaDatabaseInitialized);

        #endregion

        /// <summary>
        /// Created on first access and reused, and it mirrors the merged data providers of every
        /// provider.
        /// </summary>
        ReadOnlyObservableCollection<IPWDataProvider> IPWAdditionalDataProvider.AdditionalDataProviders => _readOnlyAdditionalDataProviders ?? (_readOnlyAdditionalDataProviders = new ReadOnlyObservableCollection<IPWDataProvider>(_additionalDataProviders));

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // A snapshot, because unregistering removes from _providers while the loop runs;
                // unregistering also detaches every event handler from the provider.
                foreach (IPWHardwareProvider provider in _providers.ToList())
                {
                    ((IPWHardwareManager)this).UnregisterChannelProvider(provider);
                }
                // Clears whatever unregistering left behind, such as data providers a provider no
                // longer listed at that moment.
                _channels.Clear();
                _additionalDataProviders.Clear();
            }
            base.DisposeInternal(disposing);
        }
    }
}
