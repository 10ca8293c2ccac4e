/*
 * Keeps every voltage channel and every current channel of one setup on shared auto-range, span,
 * filter type and filter frequency settings, and reports changes through NotifyPropertyChanged.
 * Each setting is held twice: the requested value from the user, config file or serialized stream,
 * and the actual value that was clipped to what all channels support and written to them. The
 * channels' own PropertyChanged events flow back into the two handlers, which re-apply the
 * requested values whenever a channel or its capabilities change. Ignore flags stop the span
 * setters from reacting to their own writes. Settings also move in and out through ISerializable
 * and through the string dictionaries of GetConfig and SetConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Common.ExtensionMethods;
using Caln = Perception.PowerWizard.Data.Properties.Resources;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// Configuration setup for electrical measurements.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [Serializable]
    internal class ElectricalConfigSetup : Data.ConfigSetups.ConfigSetup,
        Interfaces.IPWElectricalConfigSetup, ISerializable
    {
        #region Fields

        /// <summary>
        /// Cached list of the filter frequencies that every voltage channel supports. It stays null
        /// until the first read of AvailableVoltageFilterFrequencies, and the voltage frequency
        /// setter clips against this list.
        /// </summary>
        private List<double> _voltageFilterFrequencies;
        /// <summary>
        /// Cached list of the filter frequencies that every current channel supports. It is built
        /// and rebuilt the same way as the voltage list, and the current frequency setter clips
        /// against it.
        /// </summary>
        private List<double> _currentFilterFrequencies;
        /// <summary>
        /// Requested voltage filter state. IsVoltageFilterEnabled also checks the first voltage
        /// channel, so this flag alone does not prove that the channels are filtered.
        /// </summary>
        private bool _voltageFilterEnabled;
        private bool _currentFilterEnabled;
        /// <summary>
        /// Requested span is what was asked for. Actual span is that request clipped to the spans
        /// that all voltage channels share, and it is the value written to them. Both start at
        /// 1000, so the constructor has a span to push onto the channels.
        /// </summary>
        private double _voltageSpan_Requested = 1000;
        private double _voltageSpan_Actual = 1000;
        /// <summary>
        /// Current spans follow the same requested/actual pairing as the voltage spans and start at
        /// 20.
        /// </summary>
        private double _currentSpan_Requested = 20;
        private double _currentSpan_Actual = 20;
        /// <summary>
        /// A null request means auto-range was never chosen. The setters then return without
        /// touching the channels, and the getters read the state from the first channel.
        /// </summary>
        private bool? _autoRange_Requested_Voltage = null;
        private bool? _autoRange_Requested_Current = null;
        /// <summary>
        /// NaN marks a frequency as unknown. The public getters read the first channel's frequency
        /// only while both the requested and the actual value are NaN, and the setters ignore a NaN
        /// request.
        /// </summary>
        private double _voltageFilterFrequency_Requested = double.NaN;
        private double _currentFilterFrequency_Requested = double.NaN;
        private double _voltageFilterFrequency_Actual = double.NaN;
        private double _currentFilterFrequency_Actual = double.NaN;
        /// <summary>
        /// Lazily computed result of GetFilterCanBeDisabled. Null means it has not been computed
        /// yet.
        /// </summary>
        private bool? _filtersCanBeDisabled = null;
        /// <summary>
        /// The exact channels this instance subscribed to, so unhooking detaches from them even
        /// after ConfigSetupInfo starts returning other channels. Field initializers run before the
        /// base constructor, so these lists exist even if the base constructor calls HookChannels.
        /// </summary>
        private List<Interfaces.IPWChannel> _hookedVoltageChannels =
            new List<Interfaces.IPWChannel>();
        private List<Interfaces.IPWChannel> _hookedCurrentChannels =
            new List<Interfaces.IPWChannel>();

        /// <summary>
        /// Key names in the serialized stream. Renaming any of them means streams written with the
        /// old name no longer supply that value when read.
        /// </summary>
        private const string serAutoRangeEnabledVoltage = "ElectricalConfigSetup.AutoRangeEnabledVolt";
        private const string serAutoRangeEnabledCurrent = "ElectricalConfigSetup.AutoRangeEnabledCurrent";
        private const string serVoltageSpan = "ElectricalConfigSetup.VoltageSpan";
        private const string serCurrentSpan = "ElectricalConfigSetup.CurrentSpan";
        private const string serVoltageFilterFrequency = "ElectricalConfigSetup.VoltageFilterFrequency";
        private const string serCurrentFilterFrequency = "ElectricalConfigSetup.CurrentFilterFrequency";
        private const string serVoltageFilterEnabled = "ElectricalConfigSetup.VoltageFilterEnabled";
        private const string serCurrentFilterEnabled = "ElectricalConfigSetup.CurrentFilterEnabled";

        /// <summary>
        /// Set only while SetVoltageSpan or SetCurrentSpan writes Span to the channels, so the
        /// resulting channel events do not re-enter the handlers and re-apply the span mid-loop.
        /// </summary>
        private bool _ignoreVoltageChannelEvents;
        private bool _ignoreCurrentChannelEvents;

        /// <summary>
        /// Chooses the filter type used when filtering is enabled: Butterworth when harmonic
        /// analysis is among the optional formulas, Bessel otherwise. It is refreshed in
        /// SetMeasurementMethod and OptionalFormulasCollectionChanged.
        /// </summary>
        private bool _harmonicsEnabled;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ElectricalConfigSetup"/> class.
        /// </summary>
        /// <param name="configSetupInfo">The information for the configuration setup containing available channels.</param>
        /// <param name="hardwareProvider">The hardware provider interface.</param>
        /// <param name="measurementMethod">The measurement method exposes the start/stop measurement commands.</param>
        public ElectricalConfigSetup(
            ConfigSetupInfo configSetupInfo,
            Interfaces.IPWHardwareProvider hardwareProvider,
            Interfaces.IPWMeasurementMethod measurementMethod)
            : base(configSetupInfo, hardwareProvider, measurementMethod)
        {
            // Pushes the default spans onto the channels before the handlers are hooked, so these
            // writes raise nothing back into this instance. Without channels, only the requested
            // value is stored.
            SetVoltageSpan(_voltageSpan_Requested);
            SetCurrentSpan(_currentSpan_Requested);
            // Subscribes to every voltage and current channel and claims each one by setting its
            // Setup to this instance.
            HookChannels();
            // Reacts to the transducer and independent-filter preferences. DisposeInternal removes
            // this subscription again.
            Core.Property.PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
        }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// Initializes a new instance of the <see cref="ElectricalConfigSetup"/> class.
        /// </summary>
        /// <param name="info">The data to populate the object with.</param>
        /// <param name="context">Contains the source and destination of the serialized stream.</param>
        internal ElectricalConfigSetup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Each value is read with the current field value as the fallback and then pushed
            // through its setter, so the channels take on the restored settings. Spans come first,
            // then auto-range, then filter frequencies and finally the enabled flags.
            _voltageSpan_Requested = Core.Serialization.SerializationHelper
                .GetValue(info, serVoltageSpan, _voltageSpan_Requested);
            SetVoltageSpan(_voltageSpan_Requested);
            _currentSpan_Requested = Core.Serialization.SerializationHelper
                .GetValue(info, serCurrentSpan, _currentSpan_Requested);
            SetCurrentSpan(_currentSpan_Requested);
            // The fallback is false, so the requested auto-range becomes a concrete value here
            // rather than staying null, and SetAutoRangeEnabledVoltage then writes it to the
            // voltage channels.
            _autoRange_Requested_Voltage = Core.Serialization.SerializationHelper
                .GetValue(info, serAutoRangeEnabledVoltage, false);
            SetAutoRangeEnabledVoltage(_autoRange_Requested_Voltage);
            _autoRange_Requested_Current = Core.Serialization.SerializationHelper
                .GetValue(info, serAutoRangeEnabledCurrent, false);
            SetAutoRangeEnabledCurrent(_autoRange_Requested_Current);
            // A stored NaN frequency comes back as NaN. SetVoltageFilterFrequency then returns
            // early, and the getter later reads the frequency from the first channel.
            _voltageFilterFrequency_Requested = Core.Serialization.SerializationHelper
                .GetValue(info, serVoltageFilterFrequency, _voltageFilterFrequency_Requested);
            SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
            _currentFilterFrequency_Requested = Core.Serialization.SerializationHelper
                .GetValue(info, serCurrentFilterFrequency, _currentFilterFrequency_Requested);
            SetCurrentFilterFrequency(_currentFilterFrequency_Requested);
            _voltageFilterEnabled = Core.Serialization.SerializationHelper
                .GetValue(info, serVoltageFilterEnabled, _voltageFilterEnabled);
            SetVoltageFilterEnabled(_voltageFilterEnabled);
            _currentFilterEnabled = Core.Serialization.SerializationHelper
                .GetValue(info, serCurrentFilterEnabled, _currentFilterEnabled);
            SetCurrentFilterEnabled(_currentFilterEnabled);
            Core.Property.PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
        }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The context for the serialization.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then this class's keys are added.
            GetObjectData(info, context);
            // The spans are saved as the clipped values actually applied, so loading the stream
            // requests exactly what the channels ran with.
            info.AddValue(serVoltageSpan, _voltageSpan_Actual);
            info.AddValue(serCurrentSpan, _currentSpan_Actual);
            // Auto-range keys are written only when a request exists. A missing key makes the
            // deserializing constructor fall back to false.
            if (_autoRange_Requested_Current.HasValue) info.AddValue(serAutoRangeEnabledCurrent, _autoRange_Requested_Current.Value);
            if (_autoRange_Requested_Voltage.HasValue) info.AddValue(serAutoRangeEnabledVoltage, _autoRange_Requested_Voltage.Value);
            // Filter frequencies are saved as requested values, unlike the spans, so a request
            // that was clipped is requested again on load.
            info.AddValue(serVoltageFilterFrequency, _voltageFilterFrequency_Requested);
            info.AddValue(serCurrentFilterFrequency, _currentFilterFrequency_Requested);
            info.AddValue(serVoltageFilterEnabled, _voltageFilterEnabled);
            info.AddValue(serCurrentFilterEnabled, _currentFilterEnabled);
        }
        #endregion

        #region Channel Changes

        /// <summary>
        /// Releases all resources used by this <see cref="T:Core.Object"/>.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged
        ///  resources.</param>
        protected override void DisposeInternal(bool disposing)
        {
            // Detaching from channels and preferences happens only on the managed-dispose path,
            // and the base disposal always runs afterwards.
            if (disposing)
            {
                UnhookChannels();
                Core.Property.PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Hooks to the event handlers of individual channels.
        /// </summary>
        protected override void HookChannels()
        {
            // Unhooking first means a repeated call never subscribes the same handler twice to one
            // channel.
            UnhookChannels();
            if (ConfigSetupInfo != null)
            {
                var channels = ConfigSetupInfo.GetChannels(
                    Interfaces.PWChannelType.Current);
                foreach (Interfaces.IPWChannel channel in channels)
                {
                    // Claims the channel for this setup before listening to it.
                    channel.Setup = this;
                    HookCurrentChannel(channel);
                }
                // The channels are remembered so that UnhookChannels can detach from these same
                // objects later.
                _hookedCurrentChannels.AddRange(channels);

                channels = ConfigSetupInfo.GetChannels(
                    Interfaces.PWChannelType.Voltage);
                foreach (Interfaces.IPWChannel channel in channels)
                {
                    channel.Setup = this;
                    HookVoltageChannel(channel);
                }
                _hookedVoltageChannels.AddRange(channels);
            }
        }

        /// <summary>
        /// Unhooks from the channel event handlers.
        /// </summary>
        protected override void UnhookChannels()
        {
            // When ConfigSetupInfo is null nothing is detached, and the remembered lists are kept.
            if (ConfigSetupInfo != null)
            {
                foreach (Interfaces.IPWChannel channel in _hookedCurrentChannels)
                {
                    UnhookCurrentChannel(channel);
                }
                _hookedCurrentChannels.Clear();

                foreach (Interfaces.IPWChannel channel in _hookedVoltageChannels)
                {
                    UnhookVoltageChannel(channel);
                }
                _hookedVoltageChannels.Clear();
            }
        }

        /// <summary>
        /// Hooks to current channel events.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void HookCurrentChannel(Interfaces.IPWChannel channel)
        {
            // Channels that do not implement INotifyPropertyChanged are skipped, so their changes
            // never reach the handler and their settings are not re-applied automatically.
            if (channel is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged += OnCurrentChannelPropertyChanged;
        }

        /// <summary>
        /// Unhooks from the current channel events.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void UnhookCurrentChannel(Interfaces.IPWChannel channel)
        {
            if (channel is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged -= OnCurrentChannelPropertyChanged;
        }

        /// <summary>
        /// Hooks to the voltage channel events.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void HookVoltageChannel(Interfaces.IPWChannel channel)
        {
            if (channel is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged += OnVoltageChannelPropertyChanged;
        }

        /// <summary>
        /// Unhooks from the voltage channel events.
        /// </summary>
        /// <param name="channel">The channel.</param>
        private void UnhookVoltageChannel(Interfaces.IPWChannel channel)
        {
            if (channel is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged -= OnVoltageChannelPropertyChanged;
        }

        /// <summary>
        /// Called when current channel changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnCurrentChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // True only while SetCurrentSpan is writing spans, so the Span events it causes are
            // dropped here.
            if (_ignoreCurrentChannelEvents)
                return;

            // Only current channels are handled. An event from any other kind of sender is
            // ignored.
            if (!(sender is Interfaces.IPWCurrentChannel))
                return;

            switch (e.PropertyName)
            {
                // When a channel changes its own auto-range, the requested setting is written back
                // to every current channel. With no request (null), the channel's change stands.
                case nameof(Interfaces.IPWCurrentChannel.AutoRangeEnabled):
                    SetAutoRangeEnabledCurrent(_autoRange_Requested_Current);  // Checks for possible change to requested automatic range setting
                    break;

                case nameof(Interfaces.IPWCurrentChannel.Span):
                    // With auto-range on, the hardware picks the span, so the first current
                    // channel's span is adopted as both requested and actual. Otherwise the
                    // channel is forced back to the requested span.
                    if (_autoRange_Requested_Current.HasValue && _autoRange_Requested_Current.Value)
                    {
                        _currentSpan_Requested = _currentSpan_Actual = GetCurrentSpan();
                        NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.CurrentSpan));
                    }
                    else
                        SetCurrentSpan(_currentSpan_Requested);
                    break;

                // The set of spans the channels share may have changed, so the requested span is
                // clipped again against the new overlap.
                case nameof(Interfaces.IPWCurrentChannel.AvailableSpans):
                    SetCurrentSpan(_currentSpan_Requested);
                    break;

                case nameof(Interfaces.IPWChannel.AvailableFilterTypes):
                    UpdateFilterCanBeDisabled();
                    break;

                // Both the frequency and the filter type are re-asserted: the frequency first,
                // then the enabled state, which chooses Off, Bessel or Butterworth.
                case nameof(Interfaces.IPWChannel.FilterFrequency):
                    SetCurrentFilterFrequency(_currentFilterFrequency_Requested);
                    SetCurrentFilterEnabled(_currentFilterEnabled);
                    break;

                // Rebuilds the cache first, because the frequency setter below clips against it.
                // The disable capability is then recomputed and stored without a
                // FilterCanBeDisabled notification.
                case nameof(Interfaces.IPWCurrentChannel.AvailableFilterFrequencies):
                    _currentFilterFrequencies = GetSupportedCurrentFilterFrequencies();
                    NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.AvailableCurrentFilterFrequencies));
                    SetCurrentFilterFrequency(_currentFilterFrequency_Requested);
                    SetCurrentFilterEnabled(_currentFilterEnabled);
                    _filtersCanBeDisabled = GetFilterCanBeDisabled();
                    break;
            }
        }

        /// <summary>
        /// Called when a voltage channel changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnVoltageChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the current-channel handler: it drops events while SetVoltageSpan is writing
            // spans.
            if (_ignoreVoltageChannelEvents)
                return;

            // Only voltage channels are handled. An event from any other kind of sender is
            // ignored.
            if (!(sender is Interfaces.IPWVoltageChannel))
                return;

            switch (e.PropertyName)
            {
                // Rewrites the requested voltage auto-range to every voltage channel. A null
                // request leaves the channel's own change in place.
                case nameof(Interfaces.IPWVoltageChannel.AutoRangeEnabled):
                    SetAutoRangeEnabledVoltage(_autoRange_Requested_Voltage);  // Checks for possible change to requested automatic range setting
                    break;

                // Auto-range on: the first voltage channel's span becomes both requested and
                // actual. Auto-range off: the requested span is re-imposed on the channels.
                case nameof(Interfaces.IPWVoltageChannel.Span):
                    if (_autoRange_Requested_Voltage.HasValue && _autoRange_Requested_Voltage.Value)
                    {
                        _voltageSpan_Requested = _voltageSpan_Actual = GetVoltageSpan();
                        NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.VoltageSpan));
                    }
                    else
                        SetVoltageSpan(_voltageSpan_Requested);
                    break;

                // Clips the requested span again against the voltage spans that the channels now
                // share.
                case nameof(Interfaces.IPWVoltageChannel.AvailableSpans):
                    SetVoltageSpan(_voltageSpan_Requested);
                    break;

                case nameof(Interfaces.IPWChannel.AvailableFilterTypes):
                    UpdateFilterCanBeDisabled();
                    break;

                // Re-applies the requested voltage frequency and then the filter type derived from
                // the enabled flag.
                case nameof(Interfaces.IPWChannel.FilterFrequency):
                    SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
                    SetVoltageFilterEnabled(_voltageFilterEnabled);
                    break;

                // Refreshes the voltage frequency cache before clipping the requested frequency
                // against it, then recomputes the disable capability silently.
                case nameof(Interfaces.IPWVoltageChannel.AvailableFilterFrequencies):
                    _voltageFilterFrequencies = GetSupportedVoltageFilterFrequencies();
                    NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.AvailableVoltageFilterFrequencies));
                    SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
                    SetVoltageFilterEnabled(_voltageFilterEnabled);
                    _filtersCanBeDisabled = GetFilterCanBeDisabled();
                    break;
            }
        }

        /// <summary>
        /// Called when some Preferences property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only two preference names are acted on. Any other change is ignored.
            switch (e.PropertyName)
            {
                case nameof(Preferences.UseVoltageTransducers):
                    // When voltage transducers are turned off, each voltage channel's Sensor is
                    // cleared to an empty string. Turning them on changes nothing here.
                    if (!Preferences.Instance.UseVoltageTransducers)
                    {
                        var channels = ConfigSetupInfo?.GetChannels(
                            Interfaces.PWChannelType.Voltage);
                        if (channels != null && channels.Count > 0)
                        {
                            foreach (Interfaces.IPWChannel channel in channels)
                            {
                                ((Interfaces.IPWVoltageChannel)channel).Sensor =
                                    string.Empty;
                            }
                        }
                    }
                    break;

                case nameof(Preferences.UseIndependentFilters):
                    // Without independent filters, the voltage filter copies the current filter.
                    // Enabled is copied before frequency, and both go through the interface
                    // setters so that channels and notifications are updated.
                    if (!Preferences.Instance.UseIndependentFilters)
                    {
                        // Take CurrentFilterEnabled and set VoltageFilterEnabled to same value
                        ((Interfaces.IPWElectricalConfigSetup)this).VoltageFilterEnabled = ((Interfaces.IPWElectricalConfigSetup)this).CurrentFilterEnabled;

                        // Take CurrentFilterFrequency and set VoltageFilterFrequency to same value
                        ((Interfaces.IPWElectricalConfigSetup)this).VoltageFilterFrequency = ((Interfaces.IPWElectricalConfigSetup)this).CurrentFilterFrequency;
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the value indicating whether the filter setting can be turned off (set to zero).
        /// </summary>
        bool Interfaces.IPWElectricalConfigSetup.FilterCanBeDisabled
        {
            get
            {
                // Computed once and cached. UpdateFilterCanBeDisabled and the
                // AvailableFilterFrequencies cases of the handlers replace the cached value.
                if (_filtersCanBeDisabled.HasValue) return _filtersCanBeDisabled.Value;

                _filtersCanBeDisabled = GetFilterCanBeDisabled();

                return _filtersCanBeDisabled.Value;
            }
        }

        // Determine if the filter can be disabled (available on all the channels)
        private bool GetFilterCanBeDisabled()
        {
            // False unless every voltage and every current channel lists Off among its filter
            // types and there is at least one channel. With two voltage channels that both offer
            // Off and no current channels, the result is true. With no channels at all, it is
            // false.
            if (ConfigSetupInfo == null)
                return false;

            var voltageChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.Voltage);
            // Each channel is cast to its concrete channel interface, so a channel of the wrong
            // kind in this list would throw an InvalidCastException.
            if (voltageChannels.Count > 0)
            {
                foreach (Interfaces.IPWChannel channel in voltageChannels)
                {
                    if (!((Interfaces.IPWVoltageChannel)channel).AvailableFilterTypes.Contains(Interfaces.PWFilterTypes.Off))
                        return false;
                }
            }
            var currentChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.Current);
            if (currentChannels.Count > 0)
            {
                foreach (Interfaces.IPWChannel channel in currentChannels)
                {
                    if (!((Interfaces.IPWCurrentChannel)channel).AvailableFilterTypes.Contains(Interfaces.PWFilterTypes.Off))
                        return false;
                }
            }
            return voltageChannels.Count + currentChannels.Count > 0 ? true : false;
        }
        #endregion

        #region IPWElectricalConfigSetup Members

        /// <summary>
        /// Gets or sets the value indicating whether the voltage channel(s) are on automatic range or disabled.
        /// </summary>
        bool Interfaces.IPWElectricalConfigSetup.
            AutoRangeEnabled_Voltage
        {
            get
            {
                // When no request exists yet, the first voltage channel's state is adopted as the
                // request. If there is no such channel, the request stays null and the getter
                // reports false.
                if (!_autoRange_Requested_Voltage.HasValue)
                {
                    _autoRange_Requested_Voltage = GetAutoRangeEnabledVoltage();
                }
                return _autoRange_Requested_Voltage.HasValue && _autoRange_Requested_Voltage.Value;
            }
            set
            {
                SetAutoRangeEnabledVoltage(value);
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the current channel(s) are on automatic range or disabled.
        /// </summary>
        bool Interfaces.IPWElectricalConfigSetup.
            AutoRangeEnabled_Current
        {
            get
            {
                // Adopts the first current channel's auto-range as the request when none was set.
                // Without a channel the result is false.
                if (!_autoRange_Requested_Current.HasValue)
                {
                    _autoRange_Requested_Current = GetAutoRangeEnabledCurrent();
                }
                return _autoRange_Requested_Current.HasValue && _autoRange_Requested_Current.Value;
            }
            set
            {
                SetAutoRangeEnabledCurrent(value);
            }
        }

        /// <summary>
        /// Gets or sets the voltage span setting.
        /// </summary>
        /// <value>The voltage span.</value>
        double Interfaces.IPWElectricalConfigSetup.VoltageSpan
        {
            get
            {
                // The channels are read only when both values are unknown, and the result is taken
                // as the new request.
                if (double.IsNaN(_voltageSpan_Actual) && double.IsNaN(_voltageSpan_Requested))
                {
                    _voltageSpan_Actual = GetVoltageSpan();
                    _voltageSpan_Requested = _voltageSpan_Actual;
                }
                return _voltageSpan_Actual;
            }
            set
            {
                SetVoltageSpan(value);
            }
        }

        // Set the requested autorange setting and change the channel setting if requested setting differs.
        private void SetAutoRangeEnabledCurrent(bool? value)
        {
            // A null request leaves the channels alone and keeps the stored request unchanged.
            if (!value.HasValue)
            {
                return;     // Do not change channels
            }

            _autoRange_Requested_Current = value;
            bool change = false;
            var currentChannels = ConfigSetupInfo?.
                GetChannels(Interfaces.PWChannelType.Current);
            if (currentChannels != null && currentChannels.Count > 0)
            {
                // Only channels whose state differs are written, and a notification is raised only
                // if at least one of them actually changed.
                foreach (Interfaces.IPWCurrentChannel channel in currentChannels)
                {
                    if (channel.AutoRangeEnabled !=
                        _autoRange_Requested_Current.Value)
                    {
                        change = true;
                        channel.AutoRangeEnabled =
                            _autoRange_Requested_Current.Value;
                    }
                }
            }
            if (change) NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.AutoRangeEnabled_Current));
        }

        // Set the requested autorange setting and change the channel setting if requested setting differs.
        private void SetAutoRangeEnabledVoltage(bool? value)
        {
            // Null leaves the voltage channels and the stored request untouched.
            if (!value.HasValue)
            {
                return;     // Do not change channels
            }

            _autoRange_Requested_Voltage = value;
            bool change = false;
            var voltageChannels = ConfigSetupInfo?.
                GetChannels(Interfaces.PWChannelType.Voltage);
            if (voltageChannels != null && voltageChannels.Count > 0)
            {
                // Writes the request to each voltage channel that differs, and notifies only when
                // a channel was changed.
                foreach (Interfaces.IPWVoltageChannel channel in voltageChannels)
                {
                    if (channel.AutoRangeEnabled !=
                        _autoRange_Requested_Voltage.Value)
                    {
                        change = true;
                        channel.AutoRangeEnabled =
                            _autoRange_Requested_Voltage.Value;
                    }
                }
            }
            if (change) NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.AutoRangeEnabled_Voltage));
        }

        // Set the requested voltage span and change the channel setting if requested setting differs.
        private void SetVoltageSpan(double value)
        {
            // NaN is treated as "no request" and changes nothing, not even the stored request.
            if (double.IsNaN(value))
                return;

            bool change = false;
            // The request is stored before any checks, so it is kept even when there are no
            // channels or no common spans to apply it to.
            _voltageSpan_Requested = value;
            if (ConfigSetupInfo != null)
            {
                var voltageChannels = ConfigSetupInfo.
                    GetChannels(Interfaces.PWChannelType.Voltage);
                // Returning here skips the notification, although the requested value has already
                // been recorded.
                if (voltageChannels.Count <= 0)
                    return;

                // Only spans that every voltage channel offers are candidates, so all channels can
                // run with the same span.
                var availableVoltageSpanList = ChannelHelper.GetOverlappingVoltageSpans(voltageChannels);
                if (availableVoltageSpanList == null || availableVoltageSpanList.Count <= 0)
                    return;     // No available spans, can't do anything

                // In case none of the available spans match the requested, clip to nearest available
                _voltageSpan_Actual = ChannelHelper.ClipToListValue(_voltageSpan_Requested,
                    availableVoltageSpanList);

                // Set just around the channel writes. Without it, each channel's Span event would
                // call back into this setter while the loop is still running.
                _ignoreVoltageChannelEvents = true;   // Suppress channel specific messages
                foreach (Interfaces.IPWVoltageChannel channel in voltageChannels)
                {
                    if (channel.Span != _voltageSpan_Actual)
                    {
                        change = true;
                        channel.Span = _voltageSpan_Actual;
                    }
                }
                _ignoreVoltageChannelEvents = false;
            }

            // Notifies only when a channel span was really rewritten. A request that clips to the
            // span already in place raises nothing.
            if (change)
                NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.VoltageSpan));
        }

        /// <summary>
        /// Gets or sets the current span setting.
        /// </summary>
        /// <value>The current span.</value>
        double Interfaces.IPWElectricalConfigSetup.CurrentSpan
        {
            get
            {
                // Lazily adopts the first current channel's span when neither the requested nor
                // the actual span is known.
                if (double.IsNaN(_currentSpan_Actual) && double.IsNaN(_currentSpan_Requested))
                {
                    _currentSpan_Actual = GetCurrentSpan();
                    _currentSpan_Requested = _currentSpan_Actual;
                }
                return _currentSpan_Actual;
            }
            set
            {
                SetCurrentSpan(value);
            }
        }

        // Set the requested current span and change the channel setting if requested setting differs.
        private void SetCurrentSpan(double value)
        {
            // A NaN request is ignored entirely.
            if (double.IsNaN(value))
                return;

            bool change = false;
            // Stored even if it cannot be applied yet, so that ReApplyHardwareChannels or a later
            // channel event can apply it.
            _currentSpan_Requested = value;
            if (ConfigSetupInfo != null)
            {
                var currentChannels = ConfigSetupInfo.
                    GetChannels(Interfaces.PWChannelType.Current);
                if (currentChannels.Count <= 0)
                    return;

                // Only spans that all current channels have in common are candidates. With no
                // overlap the channels keep their spans.
                var availableCurrentSpanList = ChannelHelper.GetOverlappingCurrentSpans(currentChannels);
                if (availableCurrentSpanList == null || availableCurrentSpanList.Count <= 0)
                    return;     // No available spans, can't do anything

                // In case none of the available spans match the requested, clip to nearest available
                _currentSpan_Actual = ChannelHelper.ClipToListValue(_currentSpan_Requested,
                    availableCurrentSpanList);

                // Suppresses this setter's own Span echoes from the current channels while it
                // writes them.
                _ignoreCurrentChannelEvents = true;   // Suppress channel specific messages
                foreach (Interfaces.IPWCurrentChannel channel in currentChannels)
                {
                    if (channel.Span != _currentSpan_Actual)
                    {
                        change = true;
                        channel.Span = _currentSpan_Actual;
                    }
                }
                _ignoreCurrentChannelEvents = false;
            }

            if (change)
                NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.CurrentSpan));
        }

        /// <summary>
        /// Gets or sets the value indicating whether voltage filter is on or off.
        /// </summary>
        bool Interfaces.IPWElectricalConfigSetup.VoltageFilterEnabled
        {
            get
            {
                return IsVoltageFilterEnabled();
            }
            set
            {
                SetVoltageFilterEnabled(value);
            }
        }

        // Gets whether voltage filter is on or off.
        private bool IsVoltageFilterEnabled()
        {
            // Reports on only when the requested flag is set and the first voltage channel's type
            // is not Off. Without a channel, the enum's default value is compared with Off.
            var filterEnabled = _voltageFilterEnabled;
            if (GetVoltageFilterType() == Interfaces.PWFilterTypes.Off)
                filterEnabled = false;
            return filterEnabled;
        }

        // Sets the requested voltage filter type and change the channel setting if requested setting differs.
        private void SetVoltageFilterEnabled(bool value)
        {
            // The flag is stored first, so a later change to the harmonics setting or to the
            // channels re-derives the type from it.
            _voltageFilterEnabled = value;
            Interfaces.PWFilterTypes filterType = Interfaces.PWFilterTypes.Off;
            if (value == true)
            {
                // If there is a harmonics optional formula selected, use the harmonics filter
                if (_harmonicsEnabled)
                    filterType = Interfaces.PWFilterTypes.Butterworth;
                else
                    filterType = Interfaces.PWFilterTypes.Bessel;
            }

            bool change = false;
            if (ConfigSetupInfo != null)
            {
                var voltageChannels = ConfigSetupInfo.
                    GetChannels(Interfaces.PWChannelType.Voltage);
                // Only the first channel is compared when deciding whether to notify, but every
                // voltage channel receives the type.
                change = voltageChannels.Count > 0 ? voltageChannels[0].FilterType != filterType : false;
                foreach (Interfaces.IPWVoltageChannel channel in voltageChannels)
                {
                    channel.FilterType = filterType;
                }
            }

            if (change)
                NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.VoltageFilterEnabled));
        }


        /// <summary>
        /// Gets or sets the voltage filter frequency setting.
        /// </summary>
        /// <value>The voltage filter frequency.</value>
        double Interfaces.IPWElectricalConfigSetup.VoltageFilterFrequency
        {
            get
            {
                // The initial NaN values make the first read adopt the first voltage channel's
                // frequency as both requested and actual.
                if (double.IsNaN(_voltageFilterFrequency_Actual) && double.IsNaN(_voltageFilterFrequency_Requested))
                {
                    _voltageFilterFrequency_Actual = GetVoltageFilterFrequency();
                    _voltageFilterFrequency_Requested = _voltageFilterFrequency_Actual;
                }
                return _voltageFilterFrequency_Actual;
            }
            set
            {
                SetVoltageFilterFrequency(value);
            }
        }

        // Set the requested voltage filter frequency and change the channel setting if requested setting differs.
        private void SetVoltageFilterFrequency(double value)
        {
            // NaN means no request; OptionalFormulasCollectionChanged passes NaN when no frequency
            // is supported by every channel.
            if (double.IsNaN(value))
                return;

            bool change = false;
            _voltageFilterFrequency_Requested = value;
            if (ConfigSetupInfo != null)
            {
                var voltageChannels = ConfigSetupInfo.
                    GetChannels(Interfaces.PWChannelType.Voltage);
                // Without voltage channels the request is kept, but the actual frequency and the
                // notification are left alone.
                if (voltageChannels.Count <= 0)
                    return;

                // Clips against the cached list of frequencies that all voltage channels share, so
                // a stale cache yields a stale clip until it is rebuilt.
                _voltageFilterFrequency_Actual = ChannelHelper.ClipToListValue(
                    _voltageFilterFrequency_Requested, AvailableVoltageFilterFrequencies);
                // Writes only to channels whose frequency differs, and notifies only if one of
                // them changed.
                foreach (Interfaces.IPWVoltageChannel channel in voltageChannels)
                {
                    if (channel.FilterFrequency !=
                        _voltageFilterFrequency_Actual)
                    {
                        change = true;
                        channel.FilterFrequency =
                            _voltageFilterFrequency_Actual;
                    }
                }
            }

            if (change)
                NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.VoltageFilterFrequency));
        }

        /// <summary>
        /// Gets or sets the value indicating whether the current filter is on or off.
        /// </summary>
        bool Interfaces.IPWElectricalConfigSetup.CurrentFilterEnabled
        {
            get
            {
                return IsCurrentFilterEnabled();
            }
            set
            {
                SetCurrentFilterEnabled(value);
            }
        }

        // Gets whether current filter is on or off.
        private bool IsCurrentFilterEnabled()
        {
            // On only when the requested flag is set and the first current channel is not already
            // at Off.
            var filterEnabled = _currentFilterEnabled;
            if (GetCurrentFilterType() == Interfaces.PWFilterTypes.Off)
                filterEnabled = false;
            return filterEnabled;
        }

        // Sets the requested current filter type and change the channel setting if requested setting differs.
        private void SetCurrentFilterEnabled(bool value)
        {
            // Stores the request. When it is true, the filter type follows the harmonics flag:
            // Butterworth with harmonic analysis, Bessel without it.
            _currentFilterEnabled = value;
            Interfaces.PWFilterTypes filterType = Interfaces.PWFilterTypes.Off;
            if (value == true)
            {
                // If there is a harmonics optional formula selected, use the harmonics filter
                if (_harmonicsEnabled)
                    filterType = Interfaces.PWFilterTypes.Butterworth;
                else
                    filterType = Interfaces.PWFilterTypes.Bessel;
            }
            bool change = false;
            if (ConfigSetupInfo != null)
            {
                var currentChannels = ConfigSetupInfo.
                    GetChannels(Interfaces.PWChannelType.Current);
                // The notification decision rests on the first current channel alone, while every
                // current channel is still written.
                change = currentChannels.Count > 0 ? currentChannels[0].FilterType != filterType : false;
                foreach (Interfaces.IPWCurrentChannel channel in currentChannels)
                {
                    channel.FilterType = filterType;
                }
            }

            if (change)
                NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.CurrentFilterEnabled));
        }

        /// <summary>
        /// Gets or sets the current filter frequency setting.
        /// </summary>
        /// <value>The current filter frequency.</value>
        double Interfaces.IPWElectricalConfigSetup.CurrentFilterFrequency
        {
            get
            {
                // Adopts the first current channel's frequency when both the requested and the
                // actual value are unknown.
                if (double.IsNaN(_currentFilterFrequency_Actual) && double.IsNaN(_currentFilterFrequency_Requested))
                {
                    _currentFilterFrequency_Actual = GetCurrentFilterFrequency();
                    _currentFilterFrequency_Requested = _currentFilterFrequency_Actual;
                }
                return _currentFilterFrequency_Actual;
            }
            set
            {
                SetCurrentFilterFrequency(value);
            }
        }

        // Set the requested current filter frequency and change the channel setting if requested setting differs.
        private void SetCurrentFilterFrequency(double value)
        {
            if (double.IsNaN(value))
                return;

            bool change = false;
            // The request is remembered before the channel-count check, so it survives a period
            // with no channels.
            _currentFilterFrequency_Requested = value;
            if (ConfigSetupInfo != null)
            {
                var currentChannels = ConfigSetupInfo.
                    GetChannels(Interfaces.PWChannelType.Current);
                if (currentChannels.Count <= 0)
                    return;

                // Clipped against the cached list of frequencies that all current channels share.
                _currentFilterFrequency_Actual = ChannelHelper.ClipToListValue(
                    _currentFilterFrequency_Requested, AvailableCurrentFilterFrequencies);
                foreach (Interfaces.IPWCurrentChannel channel in currentChannels)
                {
                    if (channel.FilterFrequency !=
                        _currentFilterFrequency_Actual)
                    {
                        change = true;
                        channel.FilterFrequency =
                            _currentFilterFrequency_Actual;
                    }
                }
            }

            if (change)
                NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.CurrentFilterFrequency));
        }

        // Gets the available voltage filter frequencies.
        private IReadOnlyList<double> AvailableVoltageFilterFrequencies
        {
            get
            {
                // The list is built once and then reused; only the AvailableFilterFrequencies
                // channel event and ReApplyHardwareChannels rebuild it.
                if (_voltageFilterFrequencies == null)
                    _voltageFilterFrequencies = GetSupportedVoltageFilterFrequencies();
                // Returned as a read-only view of the cached list.
                return _voltageFilterFrequencies;
            }
        }

        // Gets the available voltage filter frequencies.
        IReadOnlyList<double> Interfaces.IPWElectricalConfigSetup.AvailableVoltageFilterFrequencies
        {
            get { return AvailableVoltageFilterFrequencies; }
        }

        // Gets the available current filter frequencies.
        private IReadOnlyList<double> AvailableCurrentFilterFrequencies
        {
            get
            {
                // The list is built once and then reused; only the AvailableFilterFrequencies
                // channel event and ReApplyHardwareChannels rebuild it.
                if (_currentFilterFrequencies == null)
                    _currentFilterFrequencies = GetSupportedCurrentFilterFrequencies();
                return _currentFilterFrequencies;
            }
        }

        // Gets the available current filter frequencies.
        IReadOnlyList<double> Interfaces.IPWElectricalConfigSetup.AvailableCurrentFilterFrequencies
        {
            get { return AvailableCurrentFilterFrequencies; }
        }

        // Save the Electrical ConfigSetup settings to a config file.
        /// <param name="config">The dictionary of key-value pairs to populate or modify.</param>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
                config = new Dictionary<string, string>();

            // Every setup key is prefixed with the interface name, for example
            // "IPWElectricalConfigSetup.VoltageSpan".
            string electricalSubSection = nameof(Interfaces.IPWElectricalConfigSetup);

            Interfaces.IPWElectricalConfigSetup thisElectricalConfigSetup = this;
            // Values are read through the interface getters, so unknown values are first filled in
            // from the first channel.
            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.AutoRangeEnabled_Voltage),
                thisElectricalConfigSetup.AutoRangeEnabled_Voltage);
            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.AutoRangeEnabled_Current),
                thisElectricalConfigSetup.AutoRangeEnabled_Current);

            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.VoltageSpan),
                thisElectricalConfigSetup.VoltageSpan);
            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.VoltageFilterEnabled),
                thisElectricalConfigSetup.VoltageFilterEnabled);
            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.VoltageFilterFrequency),
                thisElectricalConfigSetup.VoltageFilterFrequency);

            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.CurrentSpan),
                thisElectricalConfigSetup.CurrentSpan);
            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.CurrentFilterEnabled),
                thisElectricalConfigSetup.CurrentFilterEnabled);
            config.SetValue(electricalSubSection + "." + nameof(thisElectricalConfigSetup.CurrentFilterFrequency),
                thisElectricalConfigSetup.CurrentFilterFrequency);

            // Per-channel keys use the channel's UserName as the prefix, for example
            // "<UserName>.Sensor" and "<UserName>.InvertVoltage". Null entries are skipped.
            var channels = thisElectricalConfigSetup.GetChannels(Interfaces.PWChannelType.Voltage);
            foreach (Interfaces.IPWVoltageChannel channel in channels)
            {
                if (channel != null)
                {
                    config.SetValue(channel.UserName + ".Sensor", channel.Sensor);
                    config.SetValue(channel.UserName + ".InvertVoltage", channel.InvertVoltage);
                }
            }

            // Current channels store their sensor and their current inversion under their own
            // UserName prefix.
            var currentChannels = thisElectricalConfigSetup.ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.Current);
            foreach (Interfaces.IPWCurrentChannel channel in currentChannels)
            {
                if (channel != null)
                {
                    config.SetValue(channel.UserName + ".Sensor", channel.Sensor);
                    config.SetValue(channel.UserName + ".InvertCurrent", channel.InvertCurrent);
                }
            }
        }

        // Open the Electrical ConfigSetup settings from config file
        /// <param name="config">The dictionary of key-value pairs to apply.</param>
        public override void SetConfig(ref Dictionary<string, string> config)
        {
            // An empty dictionary changes nothing.
            if (config.Count <= 0)
                return;

            string electricalSubSection = nameof(Interfaces.IPWElectricalConfigSetup);

            Interfaces.IPWElectricalConfigSetup thisElectricalConfigSetup = this;
            // Each getter's current value is the fallback for a missing key, so an absent entry
            // simply re-applies the present setting. Auto-range is applied before the spans so
            // that the spans are written with the final auto-range state.
            thisElectricalConfigSetup.AutoRangeEnabled_Voltage = config.GetBoolean(electricalSubSection + "." + nameof(thisElectricalConfigSetup.AutoRangeEnabled_Voltage),
                thisElectricalConfigSetup.AutoRangeEnabled_Voltage);
            thisElectricalConfigSetup.AutoRangeEnabled_Current = config.GetBoolean(electricalSubSection + "." + nameof(thisElectricalConfigSetup.AutoRangeEnabled_Current),
                thisElectricalConfigSetup.AutoRangeEnabled_Current);

            thisElectricalConfigSetup.VoltageSpan = config.GetDouble(electricalSubSection + "." + nameof(thisElectricalConfigSetup.VoltageSpan),
                thisElectricalConfigSetup.VoltageSpan);
            // Enabled is applied before frequency for each filter, matching the order the channel
            // handlers use.
            thisElectricalConfigSetup.VoltageFilterEnabled = config.GetBoolean(electricalSubSection + "." + nameof(thisElectricalConfigSetup.VoltageFilterEnabled),
                thisElectricalConfigSetup.VoltageFilterEnabled);
            thisElectricalConfigSetup.VoltageFilterFrequency = config.GetDouble(electricalSubSection + "." + nameof(thisElectricalConfigSetup.VoltageFilterFrequency),
                thisElectricalConfigSetup.VoltageFilterFrequency);

            thisElectricalConfigSetup.CurrentSpan = config.GetDouble(electricalSubSection + "." + nameof(thisElectricalConfigSetup.CurrentSpan),
                thisElectricalConfigSetup.CurrentSpan);
            thisElectricalConfigSetup.CurrentFilterEnabled = config.GetBoolean(electricalSubSection + "." + nameof(thisElectricalConfigSetup.CurrentFilterEnabled),
                thisElectricalConfigSetup.CurrentFilterEnabled);
            thisElectricalConfigSetup.CurrentFilterFrequency = config.GetDouble(electricalSubSection + "." + nameof(thisElectricalConfigSetup.CurrentFilterFrequency),
                thisElectricalConfigSetup.CurrentFilterFrequency);

            // Restores each voltage channel's sensor and voltage inversion, keyed by its UserName,
            // and keeps the existing value when a key is absent.
            var channels = thisElectricalConfigSetup.GetChannels(Interfaces.PWChannelType.Voltage);
            foreach (Interfaces.IPWVoltageChannel channel in channels)
            {
                if (channel != null)
                {
                    channel.Sensor = config.GetString(channel.UserName + ".Sensor", channel.Sensor);
                    channel.InvertVoltage = config.GetBoolean(channel.UserName + ".InvertVoltage", channel.InvertVoltage);
                }
            }

            // Restores each current channel's sensor and current inversion from its
            // UserName-prefixed keys.
            var currentChannels = thisElectricalConfigSetup.ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.Current);
            foreach (Interfaces.IPWCurrentChannel channel in currentChannels)
            {
                if (channel != null)
                {
                    channel.Sensor = config.GetString(channel.UserName + ".Sensor", channel.Sensor);
                    channel.InvertCurrent = config.GetBoolean(channel.UserName + ".InvertCurrent", channel.InvertCurrent);
                }
            }
        }

        // Return the value of the requested autorange setting from the first voltage channel. Used for requested null value.
        private bool? GetAutoRangeEnabledVoltage()
        {
            // Null when there is no setup info or no voltage channel, which leaves the getter's
            // request unset.
            if (ConfigSetupInfo == null)
                return null;

            // Gives null rather than throwing when the first channel is not a voltage channel.
            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Voltage) as Interfaces.IPWVoltageChannel;
            return channel?.AutoRangeEnabled;
        }

        // Return the value of the requested autorange setting from the first current channel. Used for requested null value.
        private bool? GetAutoRangeEnabledCurrent()
        {
            if (ConfigSetupInfo == null)
                return null;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Current) as Interfaces.IPWCurrentChannel;
            return channel?.AutoRangeEnabled;
        }

        // Return the value of the voltage span setting from the first voltage channel.
        private double GetVoltageSpan()
        {
            // NaN is returned when there is no setup info or no voltage channel, and the span
            // getters treat it as unknown.
            var span = double.NaN;

            if (ConfigSetupInfo == null)
                return span;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Voltage) as Interfaces.IPWVoltageChannel;
            if (channel == null)
                return span;

            span = channel.Span;

            return span;
        }

        // Return the value of the current span setting from the first current channel.
        private double GetCurrentSpan()
        {
            var span = double.NaN;

            if (ConfigSetupInfo == null)
                return span;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Current) as Interfaces.IPWCurrentChannel;
            if (channel == null)
                return span;

            span = channel.Span;

            return span;
        }

        // Return the value of the voltage filter type from the first voltage channel.
        private Interfaces.PWFilterTypes GetVoltageFilterType()
        {
            // Without setup info or a voltage channel, the enum's default value is returned.
            var filterType = default(Interfaces.PWFilterTypes);

            if (ConfigSetupInfo == null)
                return filterType;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Voltage) as Interfaces.IPWVoltageChannel;
            if (channel == null)
                return filterType;

            filterType = channel.FilterType;

            return filterType;
        }

        // Return the value of the current filter type from the first current channel.
        private Interfaces.PWFilterTypes GetCurrentFilterType()
        {
            var filterType = default(Interfaces.PWFilterTypes);

            if (ConfigSetupInfo == null)
                return filterType;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Current) as Interfaces.IPWCurrentChannel;
            if (channel == null)
                return filterType;

            filterType = channel.FilterType;

            return filterType;
        }

        // Return the value of the voltage filter frequency from the first voltage channel.
        private double GetVoltageFilterFrequency()
        {
            // NaN signals that no voltage channel frequency is available.
            var filterFreq = double.NaN;

            if (ConfigSetupInfo == null)
                return filterFreq;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Voltage) as Interfaces.IPWVoltageChannel;
            if (channel == null)
                return filterFreq;

            filterFreq = channel.FilterFrequency;

            return filterFreq;
        }

        // Return the value of the current filter frequency from the first current channel.
        private double GetCurrentFilterFrequency()
        {
            var filterFreq = double.NaN;

            if (ConfigSetupInfo == null)
                return filterFreq;

            var channel = ConfigSetupInfo.GetFirstChannel(
                    Interfaces.PWChannelType.Current) as Interfaces.IPWCurrentChannel;
            if (channel == null)
                return filterFreq;

            filterFreq = channel.FilterFrequency;

            return filterFreq;
        }

        // Get the supported voltage filter frequencies.
        private List<double> GetSupportedVoltageFilterFrequencies()
        {
            // Without setup info, an empty list is returned, so clipping has nothing to choose
            // from.
            if (ConfigSetupInfo != null)
            {
                var voltageChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.Voltage);

                return GetAllSupportedFilterFrequencies(voltageChannels);
            }
            return new List<double>();
        }

        // Get the supported current filter frequencies.
        private List<double> GetSupportedCurrentFilterFrequencies()
        {
            // Builds the frequencies shared by all current channels, or an empty list without
            // setup info.
            if (ConfigSetupInfo != null)
            {
                var currentChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.Current);

                return GetAllSupportedFilterFrequencies(currentChannels);
            }
            return new List<double>();
        }

        // Returns the filter frequencies that are supported by all of the given channels.
        private List<double> GetAllSupportedFilterFrequencies(IReadOnlyList<Interfaces.IPWChannel> channels)
        {
            List<double> supportedFrequencies = new List<double>();
            // No channels yields an empty list.
            if (channels.Count <= 0)
                return supportedFrequencies;

            // Starts from the first channel's list. A single channel's list is returned as it is,
            // duplicates included.
            supportedFrequencies.AddRange(channels[0].AvailableFilterFrequencies);

            // Each further channel narrows the set. For example {10, 100, 1000} and {100, 1000,
            // 10000} leave {100, 1000}. Intersect keeps the first list's order and drops
            // duplicates.
            for (int i = 1; i < channels.Count; ++i)
            {
                List<double> channelFrequencies = new List<double>(channels[i].AvailableFilterFrequencies);
                supportedFrequencies = new List<double>(supportedFrequencies.Intersect(channelFrequencies));
            }
            return supportedFrequencies;
        }

        /// <summary>
        /// Re-applies channel-dependent device settings to the hardware after a change to the channels. This is required to resolve context sensitive information that may exist on the Plan but not on the hardware. This allows task switching to avoid persisting the channels that are only accessible at run-time.
        /// </summary>
        protected override void ReApplyHardwareChannels()
        {
            // Auto-range is applied before the spans, and both frequency caches are rebuilt before
            // the frequencies are clipped against them. The enabled flags come last so that the
            // filter type is set after the frequency.
            SetAutoRangeEnabledCurrent(_autoRange_Requested_Current);
            SetAutoRangeEnabledVoltage(_autoRange_Requested_Voltage);
            SetVoltageSpan(_voltageSpan_Requested);
            SetCurrentSpan(_currentSpan_Requested);
            _voltageFilterFrequencies = GetSupportedVoltageFilterFrequencies();
            _currentFilterFrequencies = GetSupportedCurrentFilterFrequencies();
            SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
            SetCurrentFilterFrequency(_currentFilterFrequency_Requested);
            SetVoltageFilterEnabled(_voltageFilterEnabled);
            SetCurrentFilterEnabled(_currentFilterEnabled);
            // Notifies FilterCanBeDisabled only when the recomputed value differs from the cached
            // one.
            UpdateFilterCanBeDisabled();
        }
 
        // Update FilterCanBeDisabled
        private void UpdateFilterCanBeDisabled()
        {
            var newValue = GetFilterCanBeDisabled();
            // A null cache always counts as different, so the first computed value is always
            // announced.
            if (newValue == _filtersCanBeDisabled) return;
            _filtersCanBeDisabled = newValue;
            NotifyPropertyChanged(nameof(Interfaces.IPWElectricalConfigSetup.FilterCanBeDisabled));
        }
        #endregion

        #region ToString

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Adds span, transducer and filter sections after the base text, with INDENT and a tab
            // aligning labels and values.
            var text = base.ToString();

            var tab = "\t";
            var indent = INDENT;
            var iElecSettings = (Interfaces.IPWElectricalConfigSetup)this;

            text += Environment.NewLine;

            text += Environment.NewLine + Caln.IDS_SPAN + ":";
            // Reads through the interface getters, so spans and auto-range may be filled in from
            // the first channels while the text is being built.
            text += Environment.NewLine + indent + Caln.IDS_CURRENTS + ":" +
                tab + FormatSpan(iElecSettings.CurrentSpan, iElecSettings.AutoRangeEnabled_Current, "A");
            text += Environment.NewLine + indent + Caln.IDS_VOLTAGES + ":" +
                tab + FormatSpan(iElecSettings.VoltageSpan, iElecSettings.AutoRangeEnabled_Voltage, "V");

            var currentChannels = iElecSettings.GetChannels(
                Interfaces.PWChannelType.Current);
            // A transducer section is added only when the channel list is not null. An empty list
            // still gets its heading.
            if (currentChannels != null)
            {
                text += Environment.NewLine;
                text += Environment.NewLine + Caln.IDS_CURRENT_TRANSDUCERS + ":";
                text = AddSensors(text, tab, currentChannels);
            }

            var voltageChannels = iElecSettings.GetChannels(
                Interfaces.PWChannelType.Voltage);
            if (voltageChannels != null)
            {
                text += Environment.NewLine;
                text += Environment.NewLine + Caln.IDS_VOLTAGE_TRANSDUCERS + ":";
                text = AddSensors(text, tab, voltageChannels);
            }

            // A filter shows its frequency in Hz only when IsCurrentFilterEnabled or
            // IsVoltageFilterEnabled reports on. Otherwise it shows the off text.
            var currentFilter = iElecSettings.CurrentFilterEnabled ?
                Format(iElecSettings.CurrentFilterFrequency, "Hz") : Caln.IDS_OFF;
            var voltageFilter = iElecSettings.VoltageFilterEnabled ?
                Format(iElecSettings.VoltageFilterFrequency, "Hz") : Caln.IDS_OFF;
            text += Environment.NewLine;
            text += Environment.NewLine + Caln.IDS_FILTER + ":";
            text += Environment.NewLine + indent + Caln.IDS_CURRENTS + ":" +
                tab + currentFilter;
            text += Environment.NewLine + indent + Caln.IDS_VOLTAGES + ":" +
                tab + voltageFilter;

            return text;
        }

        /// <summary>
        /// Sets the measurement method but not the time configuration.
        /// </summary>
        /// <param name="measurementMethod">The measurement method to set.</param>
        internal override void SetMeasurementMethod(Interfaces.IPWMeasurementMethod measurementMethod)
        {
            base.SetMeasurementMethod(measurementMethod);

            // Only records whether harmonic analysis is selected. The channels' filter type
            // changes at the next SetVoltageFilterEnabled or SetCurrentFilterEnabled call.
            _harmonicsEnabled = _optionalFormulas?.Contains(Interfaces.PWOptionalFormulas.HarmonicAnlysis) ?? false;
        }

        /// <summary>
        /// Monitors for changes to the optional formulas.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void OptionalFormulasCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OptionalFormulasCollectionChanged(sender, e);
            var harmonicsEnabled = _optionalFormulas?.Contains(Interfaces.PWOptionalFormulas.HarmonicAnlysis) ?? false;
            // Acts only when harmonic analysis is switched on or off. Other changes to the formula
            // collection leave the filters alone.
            if (_harmonicsEnabled == harmonicsEnabled) return;
            _harmonicsEnabled = harmonicsEnabled;
            // Switching harmonics off leaves the filters as they are. Switching them on enables
            // both filters with Butterworth, then requests the highest shared frequency; for
            // example {100, 1000, 10000} requests 10000.
            if (_harmonicsEnabled)
            {
                // Harmonics requires the filters enabled, set to the maximum supported frequency
                SetVoltageFilterEnabled(true);
                SetCurrentFilterEnabled(true);

                // Freshly computed lists, not the caches, supply the maximum. The frequency
                // setters then clip it against the cached lists.
                var voltageFreq = GetSupportedVoltageFilterFrequencies();
                var currentFreq = GetSupportedCurrentFilterFrequencies();

                // With no shared frequency, NaN is passed, and the setter then leaves the channel
                // frequency unchanged.
                SetVoltageFilterFrequency(voltageFreq.Count > 0 ? voltageFreq.Max() : double.NaN);
                SetCurrentFilterFrequency(currentFreq.Count > 0 ? currentFreq.Max() : double.NaN);
            }
        }

        #endregion
    }
}
