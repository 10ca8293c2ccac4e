/*
 * Models a measurement point on a block connector: it owns a measurement method, tracks the cycle
 * provider that method uses, and keeps an identifier built from the block and connector names. A
 * rename of the point or of its block rebuilds the identifier and renames the method's formula
 * regions in both databases. Property changes on the method and the provider are re-raised as this
 * point's Valid notification, and only the provider's first registered user hands it the method's
 * config setup. Serialization stores the core references directly and the two setup objects under
 * prefixed keys. The setups are rebuilt and read only in the deserialization callback, once the
 * object graph is complete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// A measurement point: the place on a block connector where the power is measured. It holds
    /// the measurement method (created from its info) and the cycle provider the method takes its
    /// cycles from; its identifier "Block.Connector" names the formula region and groups of the
    /// method. It is an efficiency item (its active power feeds efficiency blocks) and the link
    /// source of the linked cycle detectors registered with it. Its live view (display, meters
    /// and layout) shows the data providers of its method's slicer.
    /// </summary>
    [Serializable]
    internal class MeasurementPoint : PropertyChanged, IPWMeasurementPoint, IPWEfficiencyItem, IPWCycleProviderUser, IPWDisplaySetup, IPWMeterSetup,
        IPWLiveLayoutSetup, IPWDataProvidersSource, ISerializable, IDeserializationCallback, IPWDisposing
    {
        /// <summary>
        /// Serialization keys; the two ending in a dot are prefixes under which the setup objects
        /// write their own entries.
        /// </summary>
        private const string serName = "MeasurementPoint.Name";
        private const string serEnabled = "MeasurementPoint.Enabled";
        private const string serParent = "MeasurementPoint.Parent";
        private const string serMeasurementMethod = "MeasurementPoint.MeasurementMethod";
        private const string serCycleProvider = "MeasurementPoint.CycleProvider";
        private const string serMainMetersSetup = "MeasurementPoint.MainMetersSetup.";
        private const string serLiveLayoutSetup = "MeasurementPoint.LiveLayoutSetup.";

        /// <summary>
        /// The connector this point sits on; its Block supplies the block name used in the
        /// identifier.
        /// </summary>
        private IPWBlockConnector _parent;
        private string _name = string.Empty;
        private bool _enabled;
        /// <summary>
        /// Owned by this point: a replaced method and, on dispose, the current one are disposed
        /// here.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;
        /// <summary>
        /// May be shared by several points; only the first point registered with it passes it a
        /// config setup.
        /// </summary>
        private IPWCycleProvider _cycleProvider;
        /// <summary>
        /// Cached identifier; it stays null until the constructor or the deserialization callback
        /// builds it, so readers fall back to BuildIdentifier.
        /// </summary>
        private string _identifier;
        /// <summary>
        /// Nesting depth of BeginDefer calls not yet matched by EndDefer.
        /// </summary>
        private int _deferCount;
        /// <summary>
        /// Backs MainMetersSetup; it is built with this point in both arguments.
        /// </summary>
        private MeasurementPointMainMetersSetup _mainMetersSetup;
        /// <summary>
        /// Layout setup behind all display, meter and live layout properties.
        /// </summary>
        private LiveLayoutSetup _setup;
        /// <summary>
        /// Measurement point users, including linked cycle providers that take their cycles from
        /// this point; null and duplicates are never added.
        /// </summary>
        private readonly List<IPWMeasurementPointUser> _users = new List<IPWMeasurementPointUser>();
        private readonly List<IPWEfficiencyBlock> _efficiencyUsers = new List<IPWEfficiencyBlock>();
        /// <summary>
        /// The block actually subscribed to, kept so that this exact instance is unsubscribed later
        /// even if the parent's block has changed.
        /// </summary>
        private INotifyPropertyChanged _hookedBlock;
        /// <summary>
        /// Held only between the deserialization constructor and the callback.
        /// </summary>
        [NonSerialized]
        private SerializationInfo _loadInfo;

        /// <summary>
        /// Builds both setups, then hooks the block so its renames are tracked, then computes the
        /// identifier; no method or provider is set yet.
        /// </summary>
        public MeasurementPoint(IPWBlockConnector parent)
        {
            _parent = parent;
            _setup = new LiveLayoutSetup(this);
            _mainMetersSetup = new MeasurementPointMainMetersSetup(this, this);
            HookBlock();
            _identifier = BuildIdentifier();
        }

        /// <summary>
        /// Restores only names, flags and references; missing entries fall back to an empty name,
        /// enabled true and null references. Setups, the block hook and the identifier wait for
        /// OnDeserialization, because the referenced objects may not be fully restored yet.
        /// </summary>
        protected MeasurementPoint(SerializationInfo info, StreamingContext context)
        {
            _name = SerializationHelper.GetValue(info, serName, _name);
            _enabled = SerializationHelper.GetValue(info, serEnabled, true);
            _parent = SerializationHelper.GetValue(info, serParent, (IPWBlockConnector)null);
            _measurementMethod = SerializationHelper.GetValue(info, serMeasurementMethod, (IPWMeasurementMethod)null);
            _cycleProvider = SerializationHelper.GetValue(info, serCycleProvider, (IPWCycleProvider)null);
            // The main meter setup reads its part once the method it follows stands.
            _loadInfo = info;
        }

        /// <summary>
        /// Finishes loading once the graph is whole. The new setups read their prefixed entries,
        /// and the info is then dropped so a second callback cannot read it again. Next the block
        /// is hooked and the identifier built. The point registers itself with its provider,
        /// because the constructor assigned the field without going through the CycleProvider
        /// setter.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (IsDisposed || IsDisposing)
            {
                return;
            }
            _setup = new LiveLayoutSetup(this);
            _mainMetersSetup = new MeasurementPointMainMetersSetup(this, this);
            if (_loadInfo != null)
            {
                _setup.Deserialize(serLiveLayoutSetup, _loadInfo, new StreamingContext());
                _mainMetersSetup.Deserialize(serMainMetersSetup, _loadInfo, new StreamingContext());
                _loadInfo = null;
            }
            HookBlock();
            _identifier = BuildIdentifier();
            _cycleProvider?.RegisterUser(this);
        }

        /// <summary>
        /// Writes the same keys the deserialization constructor reads; a setup that is null, as
        /// after dispose, writes nothing.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serName, _name);
            info.AddValue(serEnabled, _enabled);
            info.AddValue(serParent, _parent, typeof(IPWBlockConnector));
            info.AddValue(serMeasurementMethod, _measurementMethod, typeof(IPWMeasurementMethod));
            info.AddValue(serCycleProvider, _cycleProvider, typeof(IPWCycleProvider));
            _mainMetersSetup?.Serialize(serMainMetersSetup, info, context);
            _setup?.Serialize(serLiveLayoutSetup, info, context);
        }

        private IPWBlock Block => _parent?.Block;

        /// <summary>
        /// "Block.Connector"; the connector name alone when there is no block.
        /// </summary>
        private string BuildIdentifier()
        {
            string blockName = Block?.Name;
            // Example: block "Motor" and name "Out" give "Motor.Out"; with no block, or a block
            // with an empty name, the result is just "Out".
            return string.IsNullOrEmpty(blockName) ? _name : blockName + "." + _name;
        }

        /// <summary>
        /// A new identifier renames the method's formula regions in both databases and the groups
        /// of the providers shown for it.
        /// </summary>
        private void UpdateIdentifier()
        {
            string oldIdentifier = _identifier;
            string newIdentifier = BuildIdentifier();
            if (string.Equals(oldIdentifier, newIdentifier))
            {
                return;
            }
            _identifier = newIdentifier;
            // An empty old identifier means nothing has been registered under it yet, so nothing
            // is renamed; only the field changes and listeners are told.
            if (!string.IsNullOrEmpty(oldIdentifier))
            {
                IPWConfigSetup setup = _measurementMethod?.ConfigSetup;
                // Both the true and the false database get the rename request, since
                // GenerateFormulas can fill either one.
                setup?.GetDatabase(true)?.AddRegionToRename(oldIdentifier, newIdentifier);
                setup?.GetDatabase(false)?.AddRegionToRename(oldIdentifier, newIdentifier);
                (Block?.Diagram as Diagram)?.UpdatePowerWizardDataProvidersGroup(Block, oldIdentifier, newIdentifier);
            }
            NotifyPropertyChanged(nameof(IPWMeasurementPoint.Identifier));
        }

        private void HookBlock()
        {
            // Unhooking first means a repeated call never leaves a double subscription or a stale
            // block hooked.
            UnhookBlock();
            _hookedBlock = Block as INotifyPropertyChanged;
            if (_hookedBlock != null)
            {
                _hookedBlock.PropertyChanged += OnBlockPropertyChanged;
            }
        }

        private void UnhookBlock()
        {
            if (_hookedBlock != null)
            {
                _hookedBlock.PropertyChanged -= OnBlockPropertyChanged;
                _hookedBlock = null;
            }
        }

        private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the block name feeds the identifier, so other block changes are ignored.
            if (e.PropertyName == nameof(IPWBlock.Name))
            {
                UpdateIdentifier();
            }
        }

        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Method validity is re-raised as the point's Valid, and a new config setup is handed
            // on to the provider.
            if (e.PropertyName == nameof(IPWMeasurementMethod.Valid))
            {
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.Valid));
            }
            else if (e.PropertyName == nameof(IPWMeasurementMethod.ConfigSetup))
            {
                HandConfigSetup();
            }
        }

        /// <summary>
        /// A cycle provider that takes its source from a config setup (the voltage or current
        /// cycle detector, the reference pulse) takes it from this point's method; a provider that
        /// several points use takes it from the first, the point it was made for.
        /// </summary>
        private void HandConfigSetup()
        {
            // Also returns when there is no provider, since null never equals this point.
            if (_cycleProvider?.RegisteredUsers.FirstOrDefault() != this)
            {
                return;
            }
            IPWConfigSetup configSetup = _measurementMethod?.ConfigSetup;
            // A provider may implement both interfaces, and each one that applies receives the
            // setup; the setup is null when there is no method or the method has none.
            if (_cycleProvider is IPWCycleDetectorConfigSetup detector)
            {
                detector.ConfigSetup = configSetup;
            }
            if (_cycleProvider is IPWCycleEventConfigSetup referencePulse)
            {
                referencePulse.ConfigSetup = configSetup;
            }
        }

        private void OnCycleProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWCycleProvider.Valid))
            {
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.Valid));
            }
        }

        #region IPWMeasurementPoint

        string IPWMeasurementPoint.Name
        {
            get => _name;
            set
            {
                // Example: renaming "Out" to "In" on block "Motor" raises Name and then moves the
                // regions from "Motor.Out" to "Motor.In".
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(nameof(IPWMeasurementPoint.Name));
                    UpdateIdentifier();
                }
            }
        }

        bool IPWMeasurementPoint.Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    NotifyPropertyChanged(nameof(IPWMeasurementPoint.Enabled));
                }
            }
        }

        /// <summary>
        /// Replaces the method by a new one of the info's kind (null removes it); the old method's
        /// formulas leave the databases with it.
        /// </summary>
        void IPWMeasurementPoint.CreateMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerwizardChannelManager)
        {
            // The old method is unhooked and its formulas are cleared from both databases before
            // the new method is created. It is disposed only at the end, after listeners have been
            // told of the replacement.
            IPWMeasurementMethod old = _measurementMethod;
            if (old != null)
            {
                (old as INotifyPropertyChanged).UnhookPropertyChanged(OnMeasurementMethodPropertyChanged);
                old.ClearFormulas(true);
                old.ClearFormulas(false);
            }
            // A null info leaves the point without a method, which makes it invalid and a DAQ
            // point.
            _measurementMethod = measurementMethodInfo?.CreateMeasurementMethod(powerwizardChannelManager, this);
            (_measurementMethod as INotifyPropertyChanged).HookPropertyChanged(OnMeasurementMethodPropertyChanged);
            // Passes the new method's config setup to the provider, but only if this point is the
            // provider's first user.
            HandConfigSetup();
            NotifyPropertyChanged(nameof(IPWMeasurementPoint.MeasurementMethod));
            NotifyPropertyChanged(nameof(IPWMeasurementPoint.Valid));
            old?.Dispose();
        }

        IPWMeasurementMethod IPWMeasurementPoint.MeasurementMethod => _measurementMethod;

        /// <summary>
        /// Builds the method's formulas with this point's cycle provider; a disabled or invalid
        /// point removes them instead.
        /// </summary>
        void IPWMeasurementPoint.GenerateFormulas(bool rtfdb)
        {
            if (_measurementMethod == null)
            {
                return;
            }
            // A disabled point clears its formulas just as an invalid one does, even when its
            // method and provider are valid.
            if (_enabled && ((IPWMeasurementPoint)this).Valid)
            {
                _measurementMethod.GenerateFormulas(_cycleProvider, rtfdb);
            }
            else
            {
                _measurementMethod.ClearFormulas(rtfdb);
            }
        }

        IPWCycleProvider IPWMeasurementPoint.CycleProvider
        {
            get => _cycleProvider;
            set
            {
                // Setting the same provider again does nothing, so there is no double
                // registration.
                if (_cycleProvider == value)
                {
                    return;
                }
                (_cycleProvider as INotifyPropertyChanged).UnhookPropertyChanged(OnCycleProviderPropertyChanged);
                _cycleProvider?.UnregisterUser(this);
                _cycleProvider = value;
                _cycleProvider?.RegisterUser(this);
                (_cycleProvider as INotifyPropertyChanged).HookPropertyChanged(OnCycleProviderPropertyChanged);
                HandConfigSetup();
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.CycleProvider));
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.Valid));
            }
        }

        void IPWMeasurementPoint.BeginDefer()
        {
            // Each call must be paired with an EndDefer.
            _deferCount++;
        }

        /// <summary>
        /// The outermost EndDefer tells the listeners once that the point's values may have
        /// changed.
        /// </summary>
        void IPWMeasurementPoint.EndDefer()
        {
            // Extra EndDefer calls at zero are ignored rather than driving the count negative.
            // Example: Begin, Begin, End, End raises Valid once, on the second End.
            if (_deferCount > 0 && --_deferCount == 0)
            {
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.Valid));
            }
        }

        IPWBlockConnector IPWMeasurementPoint.Parent => _parent;

        /// <summary>
        /// Valid with a valid measurement method and a valid cycle provider.
        /// </summary>
        bool IPWMeasurementPoint.Valid
        {
            get
            {
                // Both parts must be present and valid; for example, a valid method with no
                // provider makes the point invalid.
                if (_measurementMethod == null || !_measurementMethod.Valid)
                {
                    return false;
                }
                return _cycleProvider != null && _cycleProvider.Valid;
            }
        }

        IReadOnlyCollection<string> IPWMeasurementPoint.InvalidReasons
        {
            get
            {
                // Method and provider are checked independently, so reasons from both can appear
                // together; a null reason list from either adds nothing.
                List<string> reasons = new List<string>();
                if (_measurementMethod == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_MEASUREMENT_METHOD);
                }
                else if (_measurementMethod.InvalidReasons != null)
                {
                    reasons.AddRange(_measurementMethod.InvalidReasons);
                }
                if (_cycleProvider == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_CYCLE_PROVIDER);
                }
                else if (_cycleProvider.InvalidReasons != null)
                {
                    reasons.AddRange(_cycleProvider.InvalidReasons);
                }
                return reasons;
            }
        }

        /// <summary>
        /// Falls back to building the identifier while the cached one is still null, as between
        /// deserialization and its callback.
        /// </summary>
        string IPWMeasurementPoint.Identifier => _identifier ?? BuildIdentifier();

        string IPWMeasurementPoint.MeasurementPointName => _identifier ?? BuildIdentifier();

        /// <summary>
        /// Points of this model carry no name of the classic eDrive setup.
        /// </summary>
        string IPWMeasurementPoint.LegacyMPName => null;

        /// <summary>
        /// True while no measurement method is chosen: the point only acquires its channels.
        /// </summary>
        bool IPWMeasurementPoint.IsDAQ => _measurementMethod == null;

        int IPWMeasurementPoint.RegisterUser(IPWMeasurementPointUser measurementPointUser)
        {
            // The current count is returned whether or not the user was added; a notification is
            // raised only for a real addition.
            if (measurementPointUser != null && !_users.Contains(measurementPointUser))
            {
                _users.Add(measurementPointUser);
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.RegisteredUsers));
            }
            return _users.Count;
        }

        int IPWMeasurementPoint.UnregisterUser(IPWMeasurementPointUser measurementPointUser)
        {
            // Returns the remaining count; an unknown user changes nothing and raises no
            // notification.
            if (_users.Remove(measurementPointUser))
            {
                NotifyPropertyChanged(nameof(IPWMeasurementPoint.RegisteredUsers));
            }
            return _users.Count;
        }

        IReadOnlyList<IPWMeasurementPointUser> IPWMeasurementPoint.RegisteredUsers => _users.AsReadOnly();

        /// <summary>
        /// Cuts the link of every linked cycle provider that takes its cycles from this point.
        /// </summary>
        bool IPWMeasurementPoint.RemoveAllCycleProviderLinks()
        {
            bool removed = false;
            // Iterates over a copy, so changes to the user list while links are cut do not break
            // the loop.
            foreach (IPWMeasurementPointUser user in new List<IPWMeasurementPointUser>(_users))
            {
                if (user is IPWCycleProviderLink link && link.Link == this)
                {
                    link.Link = null;
                    removed = true;
                }
            }
            return removed;
        }

        /// <summary>
        /// True when linked cycle providers take their cycles from this point; the users are the
        /// points that use those providers.
        /// </summary>
        bool IPWMeasurementPoint.IsCycleProviderLinkSource(out IList<IPWCycleProviderUser> cycleProviderUsers)
        {
            // The out list is always created, empty when no link points here; users of all such
            // links are merged without duplicates.
            cycleProviderUsers = new List<IPWCycleProviderUser>();
            bool isSource = false;
            foreach (IPWMeasurementPointUser user in _users)
            {
                if (user is IPWCycleProviderLink link && link.Link == this)
                {
                    isSource = true;
                    foreach (IPWCycleProviderUser cycleUser in link.RegisteredUsers)
                    {
                        if (!cycleProviderUsers.Contains(cycleUser))
                        {
                            cycleProviderUsers.Add(cycleUser);
                        }
                    }
                }
            }
            return isSource;
        }

        void IPWMeasurementPoint.ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            // The channel map goes to the method and, when the provider is a cycle detector, to
            // the provider too; other provider kinds are left alone.
            _measurementMethod?.ReAttachChannels(channelConfig);
            (_cycleProvider as IPWCycleDetector)?.ReAttachChannels(channelConfig);
        }

        IPWMainMeterSetup IPWMeasurementPoint.MainMetersSetup => _mainMetersSetup;

        #endregion

        #region IPWEfficiencyItem

        string IPWEfficiencyItem.Name => _identifier ?? BuildIdentifier();

        void IPWEfficiencyItem.RegisterUser(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock != null && !_efficiencyUsers.Contains(efficiencyBlock))
            {
                _efficiencyUsers.Add(efficiencyBlock);
            }
        }

        void IPWEfficiencyItem.UnRegisterUser(IPWEfficiencyBlock efficiencyBlock)
        {
            _efficiencyUsers.Remove(efficiencyBlock);
        }

        IReadOnlyList<IPWEfficiencyBlock> IPWEfficiencyItem.RegisteredUsers => _efficiencyUsers.AsReadOnly();

        /// <summary>
        /// A disabled point offers no active power to efficiency blocks, even when it has a method.
        /// </summary>
        IPWFormulaInput IPWEfficiencyItem.ActivePower => _enabled ? _measurementMethod?.ActivePower : null;

        /// <summary>
        /// Null when there is no method or its config setup is missing.
        /// </summary>
        IPWFormulaDatabase IPWEfficiencyItem.Database(bool rtfdb) => _measurementMethod?.ConfigSetup?.GetDatabase(rtfdb);

        /// <summary>
        /// Unlike the point's own Valid, this also requires the point to be enabled.
        /// </summary>
        bool IPWEfficiencyItem.Valid => _enabled && ((IPWMeasurementPoint)this).Valid;

        #endregion

        #region Live view

        bool IPWDisplaySetup.Overlapped
        {
            // The live view properties forward to the layout setup and notify only on a real
            // change; they expect _setup to exist, as after construction or deserialization.
            get => _setup.SetupOverlapped;
            set
            {
                if (_setup.SetupOverlapped != value)
                {
                    _setup.SetupOverlapped = value;
                    NotifyPropertyChanged(nameof(IPWDisplaySetup.Overlapped));
                }
            }
        }

        bool IPWDisplaySetup.ShowGrid
        {
            get => _setup.SetupShowGrid;
            set
            {
                if (_setup.SetupShowGrid != value)
                {
                    _setup.SetupShowGrid = value;
                    NotifyPropertyChanged(nameof(IPWDisplaySetup.ShowGrid));
                }
            }
        }

        IPWDataProvidersSetup IPWDisplaySetup.DataProvidersSetup => _setup?.DisplayDataProvidersSetup;

        IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup => _setup?.MeterDataProvidersSetup;

        PWMeterStyles IPWMeterSetup.MeterStyle
        {
            get => _setup.MeterStyle;
            set
            {
                if (_setup.MeterStyle != value)
                {
                    _setup.MeterStyle = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.MeterStyle));
                }
            }
        }

        int IPWMeterSetup.NumberOfColumns
        {
            get => _setup.NumberOfColumns;
            set
            {
                if (_setup.NumberOfColumns != value)
                {
                    _setup.NumberOfColumns = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.NumberOfColumns));
                }
            }
        }

        bool IPWMeterSetup.ShowAll
        {
            get => _setup.ShowAllMeters;
            set
            {
                if (_setup.ShowAllMeters != value)
                {
                    _setup.ShowAllMeters = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.ShowAll));
                }
            }
        }

        string IPWMeterSetup.LinkedDisplayName
        {
            get => _setup.LinkedDisplayName;
            set
            {
                if (_setup.LinkedDisplayName != value)
                {
                    _setup.LinkedDisplayName = value;
                    NotifyPropertyChanged(nameof(IPWMeterSetup.LinkedDisplayName));
                }
            }
        }

        double IPWLiveLayoutSetup.Splitter1Distance
        {
            get => _setup.Splitter1Distance;
            set
            {
                if (_setup.Splitter1Distance != value)
                {
                    _setup.Splitter1Distance = value;
                    NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.Splitter1Distance));
                }
            }
        }

        double IPWLiveLayoutSetup.Splitter2Distance
        {
            get => _setup.Splitter2Distance;
            set
            {
                if (_setup.Splitter2Distance != value)
                {
                    _setup.Splitter2Distance = value;
                    NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.Splitter2Distance));
                }
            }
        }

        PWLiveLayoutSetupType IPWLiveLayoutSetup.LiveLayoutSetup
        {
            get => _setup.LiveLayoutSetupType;
            set
            {
                if (_setup.LiveLayoutSetupType != value)
                {
                    _setup.LiveLayoutSetupType = value;
                    NotifyPropertyChanged(nameof(IPWLiveLayoutSetup.LiveLayoutSetup));
                }
            }
        }

        /// <summary>
        /// With no method, a null slicer is passed to the helper.
        /// </summary>
        IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableAsyncDataProviders => DataProviderHelper.GetAvailableAsyncPowerWizardDataProvidersFromSlicer(_measurementMethod?.DataSlicer);

        IReadOnlyList<IPWDataProvider> IPWDataProvidersSource.AvailableSignalDataProviders => DataProviderHelper.GetAvailableSignalPowerWizardDataProvidersFromSlicer(_measurementMethod?.DataSlicer);

        #endregion

        #region IPWDisposing

        /// <summary>
        /// Raised at the very start of dispose, before anything is released.
        /// </summary>
        private event EventHandler _disposing;

        event EventHandler IPWDisposing.Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }

        #endregion

        /// <summary>
        /// Takes the method's formulas out of the databases and lets go of provider, links and
        /// method.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Order: listeners are told first. Links to this point are then cut, and the
                // provider setter unregisters this point. The method's formulas leave both
                // databases before the method is disposed, and last the setups and user lists are
                // released.
                _disposing?.Invoke(this, EventArgs.Empty);
                UnhookBlock();
                ((IPWMeasurementPoint)this).RemoveAllCycleProviderLinks();
                ((IPWMeasurementPoint)this).CycleProvider = null;
                if (_measurementMethod != null)
                {
                    (_measurementMethod as INotifyPropertyChanged).UnhookPropertyChanged(OnMeasurementMethodPropertyChanged);
                    _measurementMethod.ClearFormulas(true);
                    _measurementMethod.ClearFormulas(false);
                    _measurementMethod.Dispose();
                    _measurementMethod = null;
                }
                _mainMetersSetup?.Dispose();
                _mainMetersSetup = null;
                _setup?.Dispose();
                _setup = null;
                _users.Clear();
                _efficiencyUsers.Clear();
                _parent = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
