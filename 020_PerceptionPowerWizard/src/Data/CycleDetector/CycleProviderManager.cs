/*
 * Holds, for one setup, the catalogue of cycle provider kinds and the live collection of cycle
 * providers made from them. Both constructors fill the catalogue with seven fixed infos and then
 * subscribe to the provider collection, so that emptying it resets the static CycleProvider name
 * counter to 1. Providers are created through their info and appended here. Deletion is refused
 * for null providers, for providers that are not CycleProvider and for providers in use.
 * Serialization stores the parent and a plain list copy of the providers, and the restoring
 * constructor wraps that list in a new observable collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Perception.Core.Property;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using System.Collections.Specialized;

using Perception.PowerWizard.Interfaces;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data.CycleDetector
{
    [Serializable]
    class CycleProviderManager : PropertyChanged, IPWCycleProviderManager, ISerializable
    {
        public CycleProviderManager(IPWSetup parent)
        {
            _parent = parent;
            InitDefaultDetectors();
            HookCycleProviders(_cycleproviders);
        }

        /// <summary>
        /// The order of the Add calls, not the order of construction, sets the order of
        /// AvailableProviders: current, voltage, channel, interval, event, reference pulse, then
        /// linked.
        /// </summary>
        internal void InitDefaultDetectors()
        {
            var ch_cycle_detector = new CycleDetectorChannelInfo(this);
            var cfg_cycle_detector_voltage = new CycleDetectorConfigSetupVoltageInfo(this);
            var cfg_cycle_detector_current = new CycleDetectorConfigSetupCurrentInfo(this);
            var cfg_cycle_detector_interval = new CycleIntervalInfo(this);

            var event_cycle_detector = new CycleEventChannelInfo(this);
            var event_detector_reference = new CycleEventConfigSetupReferencePulseInfo(this);
            var cfg_cycle_detector_linked= new CycleDetectorLinkedInfo(this);

            _availableProviderInfos.Add(cfg_cycle_detector_current);
            _availableProviderInfos.Add(cfg_cycle_detector_voltage);
            _availableProviderInfos.Add(ch_cycle_detector);
            _availableProviderInfos.Add(cfg_cycle_detector_interval);
            _availableProviderInfos.Add(event_cycle_detector);
            _availableProviderInfos.Add(event_detector_reference);
            _availableProviderInfos.Add(cfg_cycle_detector_linked);
        }
        #region IPWCycleProviderManager
        List<IPWCycleProviderInfo> _availableProviderInfos = new List<IPWCycleProviderInfo>();
        ObservableCollection<IPWCycleProvider> _cycleproviders = new ObservableCollection<IPWCycleProvider>();

        ObservableCollection<IPWCycleProvider> IPWCycleProviderManager.ExistingCycleProviders => _cycleproviders;
        IReadOnlyList<IPWCycleProviderInfo> IPWCycleProviderManager.AvailableProviders => _availableProviderInfos;
        IPWSetup IPWCycleProviderManager.Parent => _parent;

        /// <summary>
        /// A null info yields null and leaves the collection untouched. Otherwise the new provider
        /// is appended, and the collection handler sees a non-zero count, so the name counter is
        /// kept.
        /// </summary>
        IPWCycleProvider IPWCycleProviderManager.CreateCycleProvider(IPWCycleProviderInfo info)
        {
            if (info == null)
            {
                return null;
            }
            
            var provider = info.CreateProvider();
            _cycleproviders.Add(provider);
            
            NotifyPropertyChanged(nameof(IPWCycleProviderManager.ExistingCycleProviders));

            return provider;
        }

        /// <summary>
        /// The null, type and IsUsed checks return false before anything is removed or disposed.
        /// </summary>
        bool IPWCycleProviderManager.DeleteCycleProvider(IPWCycleProvider provider)
        {
            if (provider == null)
            {
                return false;
            }

            var prv = provider as CycleProvider;
            if (prv == null)
            {
                return false;
            }

            if (prv.IsUsed)
            {
                return false;
            }

            // r records whether an item was actually removed. Once the checks pass, the result is
            // true and the provider is disposed either way, but the property notification fires
            // only when r is true.
            bool r = false;
            if (_cycleproviders != null && _cycleproviders.Contains(provider))
            {
                _cycleproviders.Remove(provider);
                r = true;
            }

            provider.Dispose();

            if (r)
            {
                NotifyPropertyChanged(nameof(IPWCycleProviderManager.ExistingCycleProviders));
            }

            return true;
        }
        #endregion

        IPWSetup _parent;

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Unhooking comes first, so the collection events raised while the collection is
                // emptied do not reach the handler, and the counter is reset explicitly just
                // below.
                UnhookCycleProviders(_cycleproviders);
                _cycleproviders?.Dispose();
                _cycleproviders?.Clear();
                _cycleproviders = null;
                CycleProvider.s_NameCounter = 1;
            }
            base.DisposeInternal(disposing);
        }
        #region Serialization

        const string serCycleProviders = "CycleProviderManager.CycleProviders";
        const string serParent = "CycleProviderManager.Parent";

        /// <summary>
        /// The catalogue is not part of the stream and is rebuilt here. _parent is still null when
        /// it is passed as the fallback to GetValue.
        /// </summary>
        protected CycleProviderManager(SerializationInfo info, StreamingContext context)
        {
            InitDefaultDetectors();
            
            _parent = SerializationHelper
                .GetValue(info, serParent, _parent);

            var tmp = SerializationHelper
                .GetValue(info, serCycleProviders, new List<IPWCycleProvider>());
            // The restored list goes into a newly constructed collection with no subscribers yet,
            // so the handler has to be attached again on the next line.
            _cycleproviders = new ObservableCollection<IPWCycleProvider>(tmp);

            HookCycleProviders(_cycleproviders);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serParent, _parent, typeof(IPWSetup));

            // The providers are copied into a List so that the stored value is a plain list and
            // not the observable collection itself.
            IList<IPWCycleProvider> tmp = new List<IPWCycleProvider>(_cycleproviders);
            info.AddValue(serCycleProviders, tmp , tmp.GetType());
        }

        void HookCycleProviders(ObservableCollection<IPWCycleProvider> collection)
        {
            // ObservableCollection implements INotifyCollectionChanged, so the cast fails only
            // when the collection is null.
            var ncc = collection as INotifyCollectionChanged;
            if (ncc != null)
            {
                ncc.CollectionChanged += OnCycleProviderCollectionChanged;
            }
        }

        void UnhookCycleProviders(ObservableCollection<IPWCycleProvider> collection)
        {
            var ncc = collection as INotifyCollectionChanged;
            if (ncc != null)
            {
                ncc.CollectionChanged -= OnCycleProviderCollectionChanged;
            }
        }

        /// <summary>
        /// CycleProvider.s_NameCounter is static and shared by all managers. After the last
        /// provider is removed, counting for the next one restarts at 1.
        /// </summary>
        void OnCycleProviderCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_cycleproviders.Count == 0)
            {
                CycleProvider.s_NameCounter = 1;
            }
        }
        #endregion
    }
}
