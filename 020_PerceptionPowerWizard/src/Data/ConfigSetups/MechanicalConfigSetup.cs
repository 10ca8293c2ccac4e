/*
 * Keeps the torque and speed measurement settings (span, auto-range, filter type and frequency,
 * minimum pulse width, reference pulse and inversion) for the channels of a configuration, and
 * pushes them onto every digital or analog channel of the matching kind. Each setting is held as a
 * requested value. Writes to hardware go through private Set methods that clip against what the
 * channels offer, record the actual value and raise a notification only when some channel was
 * changed. Channel PropertyChanged events are routed to per-kind handlers that re-assert the
 * requested values when a device changes them. Settings persist through ISerializable and through
 * key/value dictionaries, and deserialized digital settings stay pending in the _loaded fields
 * until ReApplyHardwareChannels replays them on a valid configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Common.ExtensionMethods;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// Most public behaviour is reached through explicit IPWMechanicalConfigSetup members. They
    /// delegate to private getters and setters that read the first channel of a kind and write all
    /// channels of that kind. Digital versus analog is decided by the requirement capabilities, not
    /// by which channels happen to exist.
    /// </summary>
    internal class MechanicalConfigSetup : ConfigSetup, IPWMechanicalConfigSetup, ISerializable
    {
        /// <summary>
        /// Passed to ChannelHelper.GetOverlappingValues each time one analog channel's span list is
        /// folded into the spans shared by all channels.
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        /// <summary>
        /// Spans come in requested/actual pairs: requested is the last value asked for, actual is
        /// what was written to the channels. On the digital path the two are equal; on the analog
        /// path actual is the requested value clipped to the shared span list. Both start at 1000,
        /// so the constructor pushes 1000 to any channels present.
        /// </summary>
        private double _torqueSpan_Requested = 1000;
        private double _torqueSpan_Actual = 1000;
        private double _speedSpan_Requested = 1000;
        private double _speedSpan_Actual = 1000;
        /// <summary>
        /// Filter frequencies start as NaN. The setters ignore NaN, so no frequency is written
        /// until one is set or deserialized. While both the actual and requested values are NaN,
        /// the interface getters read the frequency from the first analog channel instead.
        /// </summary>
        private double _torqueFilterFrequency_Actual = double.NaN;
        private double _speedFilterFrequency_Actual = double.NaN;
        private double _torqueFilterFrequency_Requested = double.NaN;
        private double _speedFilterFrequency_Requested = double.NaN;
        /// <summary>
        /// Only the fields are held here. They reach the digital channels through
        /// SetSpeedMinimumPulseWidth and SetTorqueMinimumPulseWidth, which the interface setters
        /// and the MinimumPulseWidth channel events call.
        /// </summary>
        private PWMinimumPulseWidth _torqueMinimumPulseWidth;
        private PWMinimumPulseWidth _speedMinimumPulseWidth;

        /// <summary>
        /// The stored on/off request. SetXFilterEnabled turns true into the Bessel filter type and
        /// false into Off on every analog channel of that kind.
        /// </summary>
        private bool _torqueFilterEnabled = false;
        private bool _speedFilterEnabled = false;

        /// <summary>
        /// The exact channels whose PropertyChanged events this object subscribed to.
        /// UnhookChannels detaches from these lists rather than asking ConfigSetupInfo again, so a
        /// channel set that has changed since hooking is still fully detached.
        /// </summary>
        private List<IPWChannel> _hookedSpeedChannels = new List<IPWChannel>();
        private List<IPWChannel> _hookedTorqueChannels = new List<IPWChannel>();

        /// <summary>
        /// Caches of the filter frequencies common to all analog channels of a kind; null means not
        /// read yet. They are refreshed on AvailableFilterFrequencies events and by
        /// ReApplyHardwareChannels.
        /// </summary>
        private List<double> _torqueFilterFrequencies;
        private List<double> _speedFilterFrequencies;

        /// <summary>
        /// Digital and invert settings taken from a deserialized stream, held until
        /// ReApplyHardwareChannels replays them on a valid ConfigSetupInfo and then sets them back
        /// to null. While a value is non-null, GetObjectData saves it in place of the channel's
        /// current value.
        /// </summary>
        private bool? _loadedUseReferencePulse;
        private bool? _loadedInvertReferencePulse;
        private double? _loadedReferencePulseAngleOffset;
        private bool? _loadedInvertTorque;
        private bool? _loadedInvertSpeed;
        /// <summary>
        /// Null means the auto-range request is unknown. The getters then ask the first analog
        /// channel, and SetAutoRangeEnabledX ignores null, so nothing is written to hardware.
        /// </summary>
        private bool? _autoRange_Requested_Speed;
        private bool? _autoRange_Requested_Torque;
        /// <summary>
        /// Lazily computed by the FilterCanBeDisabled getter and recomputed by
        /// UpdateFilterCanBeDisabled; null until first computed.
        /// </summary>
        private bool? _filtersCanBeDisabled;

        /// <summary>
        /// Count how many times a digital channel's own Span change has been answered by
        /// re-applying the requested span. They are reset to 0 by a Sensor event or by a new span
        /// from the interface setter.
        /// </summary>
        private int _digitalTorqueSpanChangedCounter = 0;
        private int _digitalSpeedSpanChangedCounter = 0;
        /// <summary>
        /// Upper bound for those counters. With 5, the first five Span events from a digital
        /// channel each re-apply the requested span, and every later one is ignored until a reset.
        /// </summary>
        private const int REPPLY_SPANCOUNTER = 5;

        /// <summary>
        /// Pushes the default spans to the channels before hooking them, so Span events raised by
        /// these first writes do not reach the handlers. It then subscribes to the channels and to
        /// Preferences changes.
        /// </summary>
        public MechanicalConfigSetup(ConfigSetupInfo configSetupInfo, IPWHardwareProvider hardwareProvider, IPWMeasurementMethod measurementMethod)
            : base(configSetupInfo, hardwareProvider, measurementMethod)

        {
            SetTorqueSpan(_torqueSpan_Requested);
            SetSpeedSpan(_speedSpan_Requested);

            HookChannels();
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }

        #region Serialization

        private const string serAutoRangeEnabledTorque = "MechanicalConfigSetup.AutoRangeEnabledTorque";
        private const string serAutoRangeEnabledSpeed = "MechanicalConfigSetup.AutoRangeEnabledSpeed";
        private const string serTorqueSpan = "MechanicalConfigSetup.TorqueSpan";
        private const string serSpeedSpan = "MechanicalConfigSetup.SpeedSpan";
        private const string serTorqueFilterFrequency = "MechanicalConfigSetup.TorqueFilterFrequency";
        private const string serSpeedFilterFrequency = "MechanicalConfigSetup.SpeedFilterFrequency";
        private const string serTorqueFilterEnabled = "MechanicalConfigSetup.TorqueFilterEnabled";
        private const string serSpeedFilterEnabled = "MechanicalConfigSetup.SpeedFilterEnabled";
        private const string serUseReferencePulse = "MechanicalConfigSetup.UseReferencePulse";
        private const string serInvertReferencePulse = "MechanicalConfigSetup.InvertReferencePulse";
        private const string serReferencePulseAngleOffset = "MechanicalConfigSetup.ReferencePulseAngleOffset";
        private const string serInvertTorque = "MechanicalConfigSetup.InvertTorque";
        private const string serInvertSpeed = "MechanicalConfigSetup.InvertSpeed";

        private const string serTorqueMinimumPulseWidth = "MechanicalConfigSetup.TorqueMinimumPulseWidth";
        private const string serSpeedMinimumPulseWidth = "MechanicalConfigSetup.SpeedMinimumPulseWidth";

        /// <summary>
        /// Restores each setting and immediately applies it to whatever channels ConfigSetupInfo
        /// already provides. Digital settings are also kept pending so a later
        /// ReApplyHardwareChannels can replay them.
        /// </summary>
        internal MechanicalConfigSetup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            #region Torque

            // Each value is read with the current field as the fallback argument. The stored value
            // is the actual span saved by GetObjectData, and from here on it becomes the requested
            // span.
            _torqueSpan_Requested = info.GetValue(serTorqueSpan, _torqueSpan_Requested);
            SetTorqueSpan(_torqueSpan_Requested);

            #endregion Torque

            #region Speed

            _speedSpan_Requested = info.GetValue(serSpeedSpan, _speedSpan_Requested);
            SetSpeedSpan(_speedSpan_Requested);

            // The false fallback means both auto-range requests are non-null after
            // deserialization. The interface getters then stop asking the hardware, and
            // ReApplyHardwareChannels will always write them.
            _autoRange_Requested_Speed = info.GetValue(serAutoRangeEnabledSpeed, false);
            SetAutoRangeEnabledSpeed(_autoRange_Requested_Speed);

            _autoRange_Requested_Torque = info.GetValue(serAutoRangeEnabledTorque, false);
            SetAutoRangeEnabledTorque(_autoRange_Requested_Torque);

            #endregion Speed

            #region Filter

            // Frequencies are applied before the enabled flags, the same order used by
            // ReApplyHardwareChannels and the FilterFrequency event handlers.
            _torqueFilterFrequency_Requested = info.GetValue(serTorqueFilterFrequency, _torqueFilterFrequency_Requested);
            SetTorqueFilterFrequency(_torqueFilterFrequency_Requested);

            _speedFilterFrequency_Requested = info.GetValue(serSpeedFilterFrequency, _speedFilterFrequency_Requested);
            SetSpeedFilterFrequency(_speedFilterFrequency_Requested);

            _torqueFilterEnabled = info.GetValue(serTorqueFilterEnabled, _torqueFilterEnabled);
            SetTorqueFilterEnabled(_torqueFilterEnabled);

            _speedFilterEnabled = info.GetValue(serSpeedFilterEnabled, _speedFilterEnabled);
            SetSpeedFilterEnabled(_speedFilterEnabled);

            #endregion Filter

            #region Digital

            // A key absent from the stream leaves exists false, so neither the channels nor the
            // matching _loaded field are touched. A present key is written to the channels now and
            // also kept pending by the setter.
            bool exists;
            bool useReference = info.TryGetValue(serUseReferencePulse, false, out exists);
            if (exists)
            {
                SetUseReferencePulse(useReference);
            }
            bool invertReferencePulse = info.TryGetValue(serInvertReferencePulse, false, out exists);
            if (exists)
            {
                SetInvertReferencePulse(invertReferencePulse);
            }
            double referencePulseAngleOffset = info.TryGetValue(serReferencePulseAngleOffset, double.NaN, out exists);
            if (exists)
            {
                SetReferencePulseAngleOffset(referencePulseAngleOffset);
            }
            bool invertTorque = info.TryGetValue(serInvertTorque, false, out exists);
            if (exists)
            {
                SetInvertTorque(invertTorque);
            }
            bool invertSpeed = info.TryGetValue(serInvertSpeed, false, out exists);
            if (exists)
            {
                SetInvertSpeed(invertSpeed);
            }

            // Only the fields are set here; no channel is written until a pulse-width setter runs.
            PWMinimumPulseWidth torqueMinPulseWidth = info.TryGetValue(serTorqueMinimumPulseWidth, PWMinimumPulseWidth.MinimumPulseWidth_01us, out exists);
            if (exists)
            {
                _torqueMinimumPulseWidth = torqueMinPulseWidth;
            }

            PWMinimumPulseWidth speedMinPulseWidth = info.TryGetValue(serSpeedMinimumPulseWidth, PWMinimumPulseWidth.MinimumPulseWidth_01us, out exists);
            if (exists)
            {
                _speedMinimumPulseWidth = speedMinPulseWidth;
            }

            #endregion Digital

            #region Preferences handling

            // Needed here as well because this constructor does not chain to the public one, and
            // DisposeInternal unregisters the handler.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

            // With shared filters, the speed filter follows the torque filter. Only the fields
            // change here, after both filters were already applied above. The copied values are
            // what ReApplyHardwareChannels and the FilterFrequency handlers push next.
            if (!Preferences.Instance.UseIndependentFilters)
            {
                _speedFilterEnabled = _torqueFilterEnabled;
                _speedFilterFrequency_Requested = _torqueFilterFrequency_Requested;
            }
            #endregion Preferences handling
        }

        /// <summary>
        /// Writes the inherited data first, then this class's keys, which the serialization
        /// constructor reads back under the same names.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
            // The actual span is saved, not the requested one. If analog clipping turned a request
            // of 1200 into an actual 1000, then 1000 is saved and becomes the requested span on
            // load.
            info.AddValue(serTorqueSpan, _torqueSpan_Actual);
            info.AddValue(serSpeedSpan, _speedSpan_Actual);
            // Auto-range keys are written only when the request is known. On load, a missing key
            // falls back to false.
            if (_autoRange_Requested_Torque != null)
            {
                info.AddValue(serAutoRangeEnabledTorque, _autoRange_Requested_Torque.Value);
            }
            if (_autoRange_Requested_Speed != null)
            {
                info.AddValue(serAutoRangeEnabledSpeed, _autoRange_Requested_Speed.Value);
            }
            // Unlike spans, the requested filter frequency is saved, so an unclipped request
            // survives a round trip and is clipped again against the channels present after
            // loading.
            info.AddValue(serTorqueFilterFrequency, _torqueFilterFrequency_Requested);
            info.AddValue(serSpeedFilterFrequency, _speedFilterFrequency_Requested);
            info.AddValue(serTorqueFilterEnabled, _torqueFilterEnabled);
            info.AddValue(serSpeedFilterEnabled, _speedFilterEnabled);
            info.AddValue(serTorqueMinimumPulseWidth, _torqueMinimumPulseWidth);
            info.AddValue(serSpeedMinimumPulseWidth, _speedMinimumPulseWidth);

            // Reference pulse and invert settings are taken from the loaded value while it still
            // waits to be replayed onto the channels, else from the first channel. Unknown values
            // are left out.
            IPWDigitalSpeedChannel digitalSpeed = this.ConfigSetupInfo?.GetFirstChannel(PWChannelType.DigitalSpeed) as IPWDigitalSpeedChannel;
            IPWAnalogSpeedChannel analogSpeed = this.ConfigSetupInfo?.GetFirstChannel(PWChannelType.AnalogSpeed) as IPWAnalogSpeedChannel;
            IPWDigitalTorqueChannel digitalTorque = this.ConfigSetupInfo?.GetFirstChannel(PWChannelType.DigitalTorque) as IPWDigitalTorqueChannel;
            IPWAnalogTorqueChannel analogTorque = this.ConfigSetupInfo?.GetFirstChannel(PWChannelType.AnalogTorque) as IPWAnalogTorqueChannel;

            // Each value falls through pending, then digital, then analog. Example: with nothing
            // pending and no digital speed channel, but an analog speed channel whose InvertSpeed
            // is true, invertSpeed becomes true. Only invert has an analog fallback; the three
            // reference pulse values exist only on digital speed channels.
            bool? useReferencePulse = _loadedUseReferencePulse ?? digitalSpeed?.UseReferencePulse;
            bool? invertReferencePulse = _loadedInvertReferencePulse ?? digitalSpeed?.InvertReferencePulse;
            double? referencePulseAngleOffset = _loadedReferencePulseAngleOffset ?? digitalSpeed?.ReferencePulseAngleOffset;
            bool? invertSpeed = _loadedInvertSpeed ?? digitalSpeed?.InvertSpeed ?? analogSpeed?.InvertSpeed;
            bool? invertTorque = _loadedInvertTorque ?? digitalTorque?.InvertTorque ?? analogTorque?.InvertTorque;

            // A null value writes no key, and on load TryGetValue then reports exists false, so no
            // setter runs for it.
            if (useReferencePulse.HasValue)
            {
                info.AddValue(serUseReferencePulse, useReferencePulse.Value);
            }
            if (invertReferencePulse.HasValue)
            {
                info.AddValue(serInvertReferencePulse, invertReferencePulse.Value);
            }
            if (referencePulseAngleOffset.HasValue)
            {
                info.AddValue(serReferencePulseAngleOffset, referencePulseAngleOffset.Value);
            }
            if (invertTorque.HasValue)
            {
                info.AddValue(serInvertTorque, invertTorque.Value);
            }
            if (invertSpeed.HasValue)
            {
                info.AddValue(serInvertSpeed, invertSpeed.Value);
            }
        }

        #endregion Serialization

        /// <summary>
        /// Both constructors register OnPreferencesPropertyChanged with Preferences.Instance, and
        /// channels keep this object's handlers. On a disposing call both are detached before the
        /// base class disposes.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookChannels();
                Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Subscribes to the PropertyChanged events of every digital and analog speed and torque
        /// channel and marks each channel as belonging to this setup.
        /// </summary>
        protected override void HookChannels()
        {
            // Detaching first keeps repeated calls from subscribing the same handler twice to a
            // channel.
            UnhookChannels();

            // With no ConfigSetupInfo the hooked lists stay empty after the unhook above.
            if (this.ConfigSetupInfo == null)
            {
                return;
            }
            IReadOnlyList<IPWChannel> channels;

            //digital speed channels
            channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed);

            foreach (IPWChannel channel in channels)
            {
                // Each channel gets a back-reference to this setup before its handler is attached.
                channel.Setup = this;
                HookSpeedChannel(channel);
            }
            // Digital and analog speed channels share one list and one handler;
            // OnSpeedChannelPropertyChanged later tells them apart by interface.
            _hookedSpeedChannels.AddRange(channels);

            //digital torque channels
            channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalTorque);

            foreach (IPWChannel channel in channels)
            {
                channel.Setup = this;
                HookTorqueChannel(channel);
            }

            _hookedTorqueChannels.AddRange(channels);

            // analog speed
            channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);

            foreach (IPWChannel channel in channels)
            {
                channel.Setup = this;
                HookSpeedChannel(channel);
            }
            _hookedSpeedChannels.AddRange(channels);

            // analog Torque
            channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);

            foreach (IPWChannel channel in channels)
            {
                channel.Setup = this;
                HookTorqueChannel(channel);
            }

            _hookedTorqueChannels.AddRange(channels);
        }

        /// <summary>
        /// Detaches exactly the channels recorded by HookChannels and empties both lists, so a
        /// following HookChannels starts clean.
        /// </summary>
        protected override void UnhookChannels()
        {
            foreach (IPWChannel item in _hookedSpeedChannels)
            {
                UnhookSpeedChannel(item);
            }

            foreach (IPWChannel item in _hookedTorqueChannels)
            {
                UnhookTorqueChannel(item);
            }

            _hookedSpeedChannels.Clear();
            _hookedTorqueChannels.Clear();
        }

        /// <summary>
        /// Channels that do not implement INotifyPropertyChanged are skipped silently; they are
        /// still written by the setters but never re-assert settings by themselves.
        /// </summary>
        private void HookSpeedChannel(IPWChannel channel)
        {
            INotifyPropertyChanged ipwMtrc = channel as INotifyPropertyChanged;
            if (ipwMtrc != null)
            {
                ipwMtrc.PropertyChanged += OnSpeedChannelPropertyChanged;
            }
        }

        private void UnhookSpeedChannel(IPWChannel channel)
        {
            INotifyPropertyChanged ipwMtrc = channel as INotifyPropertyChanged;
            if (ipwMtrc != null)
            {
                ipwMtrc.PropertyChanged -= OnSpeedChannelPropertyChanged;
            }
        }

        private void HookTorqueChannel(IPWChannel channel)
        {
            INotifyPropertyChanged ipwMtrc = channel as INotifyPropertyChanged;
            if (ipwMtrc != null)
            {
                ipwMtrc.PropertyChanged += OnTorqueChannelPropertyChanged;
            }
        }

        private void UnhookTorqueChannel(IPWChannel channel)
        {
            INotifyPropertyChanged ipwMtrc = channel as INotifyPropertyChanged;
            if (ipwMtrc != null)
            {
                ipwMtrc.PropertyChanged -= OnTorqueChannelPropertyChanged;
            }
        }

        /// <summary>
        /// Dispatches on the sender's interface, checking digital first. A sender that is neither
        /// digital nor analog speed is ignored.
        /// </summary>
        private void OnSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IPWDigitalSpeedChannel digitalSpeedChannel = sender as IPWDigitalSpeedChannel;
            if (digitalSpeedChannel != null)
            {
                OnDigitalSpeedChannelPropertyChanged(digitalSpeedChannel, e);
                return;
            }

            IPWAnalogSpeedChannel analogSpeedChannel = sender as IPWAnalogSpeedChannel;
            if (analogSpeedChannel != null)
            {
                OnAnalogSpeedChannelPropertyChanged(analogSpeedChannel, e);
                return;
            }
        }

        /// <summary>
        /// Handles changes a digital speed channel reports about itself. Spans and pulse widths are
        /// pushed back to the stored values, but only a limited number of times for spans.
        /// </summary>
        private void OnDigitalSpeedChannelPropertyChanged(IPWDigitalSpeedChannel speedChannel, PropertyChangedEventArgs e)
        {
            if (speedChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "Span":    // NOTE we need a counter here, as device will not restore span while hunting
                    // Example: a device raises Span six times; the first five each re-apply
                    // _speedSpan_Requested and raise the counter to 5, and the sixth is dropped.
                    // Later Span events are also dropped until a Sensor event or the SpeedSpan
                    // setter resets the counter.
                    if (_digitalSpeedSpanChangedCounter >= REPPLY_SPANCOUNTER) break;
                    _digitalSpeedSpanChangedCounter++;
                    SetSpeedSpan(_speedSpan_Requested);
                    break;

                case "Sensor": 
                    _digitalSpeedSpanChangedCounter = 0; //sensor change: reset hunt counter
                    break;

                // Overrides any change the channel made by itself with the stored pulse width.
                case "MinimumPulseWidth":
                    SetSpeedMinimumPulseWidth(_speedMinimumPulseWidth);
                    break;
            }
        }

        /// <summary>
        /// Handles analog speed channel changes. Each case re-applies the stored request, except a
        /// Span change while auto-range is on, which is adopted instead.
        /// </summary>
        private void OnAnalogSpeedChannelPropertyChanged(IPWAnalogSpeedChannel speedChannel, PropertyChangedEventArgs e)
        {
            if (speedChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                // When the request is null, SetAutoRangeEnabledSpeed returns at once, so the
                // channel's own change stands.
                case "AutoRangeEnabled":
                    SetAutoRangeEnabledSpeed(_autoRange_Requested_Speed);
                    break;

                case "Span":
                    // With auto-range on, the hardware picks the span, so its value becomes both
                    // the requested and the actual span, and listeners are told. Otherwise the
                    // requested span is pushed back.
                    if (_autoRange_Requested_Speed != null && _autoRange_Requested_Speed.Value)
                    {
                        _speedSpan_Actual = _speedSpan_Requested = GetSpeedSpan();
                        NotifyPropertyChanged("SpeedSpan");
                    }
                    else
                    {
                        SetSpeedSpan(_speedSpan_Requested);
                    }
                    break;

                // A new span list can change the clipped result, so the requested span is clipped
                // and written again.
                case "AvailableSpans":
                    SetSpeedSpan(_speedSpan_Requested);
                    break;

                // The channel changed its frequency by itself; the requested frequency and then
                // the enabled flag are put back.
                case "FilterFrequency":
                    SetSpeedFilterFrequency(_speedFilterFrequency_Requested);
                    SetSpeedFilterEnabled(_speedFilterEnabled);
                    break;

                // The cache is rebuilt before the requested frequency is clipped against it; in
                // the other order the clip would use the old list.
                case "AvailableFilterFrequencies":
                    _speedFilterFrequencies = GetSupportedSpeedFilterFrequencies();
                    NotifyPropertyChanged("AvailableSpeedFilterFrequencies");
                    SetSpeedFilterFrequency(_speedFilterFrequency_Requested);
                    SetSpeedFilterEnabled(_speedFilterEnabled);
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as the speed handler, for torque channels.
        /// </summary>
        private void OnTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IPWDigitalTorqueChannel digitalTorqueChannel = sender as IPWDigitalTorqueChannel;
            if (digitalTorqueChannel != null)
            {
                OnDigitalTorqueChannelPropertyChanged(digitalTorqueChannel, e);
                return;
            }
            IPWAnalogTorqueChannel analogTorqueChannel = sender as IPWAnalogTorqueChannel;
            if (analogTorqueChannel != null)
            {
                OnAnalogTorqueChannelPropertyChanged(analogTorqueChannel, e);
            }
        }

        /// <summary>
        /// Mirrors the digital speed handler, using the torque counter, requested torque span and
        /// torque pulse width.
        /// </summary>
        private void OnDigitalTorqueChannelPropertyChanged(IPWDigitalTorqueChannel torqueChannel, PropertyChangedEventArgs e)
        {
            if (torqueChannel == null)
            {
                return;
            }
            switch (e.PropertyName)
            {
                case "Span":   // NOTE we need a counter here, as device will not restore span while hunting
                    if (_digitalTorqueSpanChangedCounter >= REPPLY_SPANCOUNTER) break;
                    _digitalTorqueSpanChangedCounter++;
                    SetTorqueSpan(_torqueSpan_Requested);
                    break;

                case "Sensor": 
                    _digitalTorqueSpanChangedCounter = 0; //sensor change: reset hunt counter
                    break;

                case "MinimumPulseWidth":
                    SetTorqueMinimumPulseWidth(_torqueMinimumPulseWidth);
                    break;
            }
        }

        /// <summary>
        /// Mirrors the analog speed handler for torque, using the torque auto-range request, span
        /// pair, filter fields and frequency cache.
        /// </summary>
        private void OnAnalogTorqueChannelPropertyChanged(IPWAnalogTorqueChannel torqueChannel, PropertyChangedEventArgs e)
        {
            if (torqueChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "AutoRangeEnabled":
                    SetAutoRangeEnabledTorque(_autoRange_Requested_Torque);
                    break;

                case "Span":
                    if (_autoRange_Requested_Torque != null && _autoRange_Requested_Torque.Value)
                    {
                        _torqueSpan_Actual = _torqueSpan_Requested = GetTorqueSpan();
                        NotifyPropertyChanged("TorqueSpan");
                    }
                    else
                    {
                        SetTorqueSpan(_torqueSpan_Requested);
                    }
                    break;

                case "AvailableSpans":
                    SetTorqueSpan(_torqueSpan_Requested);
                    break;

                case "FilterFrequency":
                    SetTorqueFilterFrequency(_torqueFilterFrequency_Requested);
                    SetTorqueFilterEnabled(_torqueFilterEnabled);
                    break;

                case "AvailableFilterFrequencies":
                    _torqueFilterFrequencies = GetSupportedTorqueFilterFrequencies();
                    NotifyPropertyChanged("AvailableTorqueFilterFrequencies");
                    SetTorqueFilterFrequency(_torqueFilterFrequency_Requested);
                    SetTorqueFilterEnabled(_torqueFilterEnabled);
                    break;
            }
        }

        /// <summary>
        /// Reacts only when independent filters are switched off. It copies the torque filter
        /// settings onto speed through the interface members, so the speed channels are written,
        /// not only the fields. If torque is digital its frequency getter returns NaN, which
        /// SetSpeedFilterFrequency ignores.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UseIndependentFilters" && !Preferences.Instance.UseIndependentFilters)
            {
                ((IPWMechanicalConfigSetup)this).SpeedFilterEnabled = ((IPWMechanicalConfigSetup)this).TorqueFilterEnabled;
                ((IPWMechanicalConfigSetup)this).SpeedFilterFrequency = ((IPWMechanicalConfigSetup)this).TorqueFilterFrequency;
            }
        }

        #region IPWMechanicalConfigSetup

        /// <summary>
        /// Computed once and cached; UpdateFilterCanBeDisabled refreshes the cache and notifies
        /// when the result changes.
        /// </summary>
        bool IPWMechanicalConfigSetup.FilterCanBeDisabled
        {
            get
            {
                if (_filtersCanBeDisabled.HasValue)
                {
                    return _filtersCanBeDisabled.Value;
                }
                else
                {
                    _filtersCanBeDisabled = GetFilterCanBeDisabled();
                    return _filtersCanBeDisabled.Value;
                }
            }
        }

        /// <summary>
        /// True only when at least one analog channel is counted and every counted analog channel
        /// offers the Off filter type. It is false with no ConfigSetupInfo or when both kinds are
        /// digital.
        /// </summary>
        private bool GetFilterCanBeDisabled()
        {
            if (this.ConfigSetupInfo == null)
            {
                return false;
            }
            bool speedIsDigital = SpeedIsDigital;
            bool torqueIsDigital = TorqueIsDigital;

            // Filter settings apply only to analog channels, so with both kinds digital there is
            // nothing that could be turned off.
            if (speedIsDigital && torqueIsDigital)
            {
                //we have only digital channels, no need for filters
                return false;
            }
            int filterChannels = 0;

            if (!speedIsDigital)
            {
                IReadOnlyList<IPWChannel> speedChannels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
                filterChannels += speedChannels.Count;
                if (speedChannels.Count > 0)
                {
                    foreach (IPWAnalogSpeedChannel speedChannel in speedChannels)
                    {
                        // A single channel without Off makes the whole answer false, because the
                        // enabled flag is written to all channels of a kind at once.
                        if (!speedChannel.AvailableFilterTypes.Contains(PWFilterTypes.Off))
                        {
                            return false;
                        }
                    }
                }
            }

            if (!torqueIsDigital)
            {
                IReadOnlyList<IPWChannel> torqueChannels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
                filterChannels += torqueChannels.Count;
                if (torqueChannels.Count > 0)
                {
                    foreach (IPWAnalogTorqueChannel torqueChannel in torqueChannels)
                    {
                        if (!torqueChannel.AvailableFilterTypes.Contains(PWFilterTypes.Off))
                        {
                            return false;
                        }
                    }
                }
            }

            // Example: speed digital, torque analog with two channels that both list Off gives
            // filterChannels = 2 and true. If the torque kind is analog but has no channels, the
            // count stays 0 and the result is false.
            return filterChannels > 0;
        }

        /// <summary>
        /// Loads the request from the first analog speed channel while it is unknown. With no such
        /// channel it stays null, the getter answers false, and the next call asks again.
        /// </summary>
        bool IPWMechanicalConfigSetup.AutoRangeEnabled_Speed
        {
            get
            {
                if (!_autoRange_Requested_Speed.HasValue)
                {
                    _autoRange_Requested_Speed = GetAutoRangeEnabledSpeed();
                }
                return _autoRange_Requested_Speed != null && _autoRange_Requested_Speed.Value;
            }
            set
            {
                SetAutoRangeEnabledSpeed(value);
            }
        }

        bool IPWMechanicalConfigSetup.AutoRangeEnabled_Torque
        {
            get
            {
                if (!_autoRange_Requested_Torque.HasValue)
                {
                    _autoRange_Requested_Torque = GetAutoRangeEnabledTorque();
                }
                return _autoRange_Requested_Torque != null && _autoRange_Requested_Torque.Value;
            }
            set
            {
                SetAutoRangeEnabledTorque(value);
            }
        }

        /// <summary>
        /// Reads the hardware only when both span fields are NaN, which happens after an auto-range
        /// adoption or an analog clip yielded NaN. Otherwise it returns the last actual span.
        /// </summary>
        double IPWMechanicalConfigSetup.TorqueSpan
        {
            get
            {
                if (double.IsNaN(_torqueSpan_Actual) && double.IsNaN(_torqueSpan_Requested))
                {
                    _torqueSpan_Actual = GetTorqueSpan();
                    _torqueSpan_Requested = _torqueSpan_Actual;
                }
                return _torqueSpan_Actual;
            }
            set
            {
                // A span the user asks for gets a fresh allowance of re-applies against digital
                // hunting.
                _digitalTorqueSpanChangedCounter = 0; //new user span request, reset hunt counter
                SetTorqueSpan(value);
            }
        }

        double IPWMechanicalConfigSetup.SpeedSpan
        {
            get
            {
                if (double.IsNaN(_speedSpan_Actual) && double.IsNaN(_speedSpan_Requested))
                {
                    _speedSpan_Actual = GetSpeedSpan();
                    _speedSpan_Requested = _speedSpan_Actual;

                }
                return _speedSpan_Actual;
            }
            set
            {
                _digitalSpeedSpanChangedCounter = 0; //new user span request, reset hunt counter
                SetSpeedSpan(value);
            }
        }
        
        /// <summary>
        /// Always false for digital speed. Otherwise it returns the stored flag, unless the first
        /// analog channel reports Off.
        /// </summary>
        bool IPWMechanicalConfigSetup.SpeedFilterEnabled
        {
            get
            {
                return !SpeedIsDigital && IsSpeedFilterEnabled();
            }
            set
            {
                SetSpeedFilterEnabled(value);
            }
        }

        /// <summary>
        /// Digital speed has no filter, so NaN is returned without touching the fields.
        /// </summary>
        double IPWMechanicalConfigSetup.SpeedFilterFrequency
        {
            get
            {
                if (!SpeedIsDigital)
                {
                    if (double.IsNaN(_speedFilterFrequency_Actual) && double.IsNaN(_speedFilterFrequency_Requested))
                    {
                        _speedFilterFrequency_Actual = GetSpeedFilterFrequency();
                        _speedFilterFrequency_Requested = _speedFilterFrequency_Actual;
                    }

                    return _speedFilterFrequency_Actual;
                }
                return double.NaN;
            }
            set
            {
                SetSpeedFilterFrequency(value);
            }
        }

        /// <summary>
        /// Returns a new empty list for digital speed, so clipping against it yields no usable
        /// frequency. The cache is filled lazily and refreshed on AvailableFilterFrequencies
        /// events and by ReApplyHardwareChannels.
        /// </summary>
        private IReadOnlyList<double> AvailableSpeedFilterFrequencies
        {
            get
            {
                if (SpeedIsDigital)
                {
                    return new List<double>();
                }
                if (_speedFilterFrequencies == null)
                {
                    _speedFilterFrequencies = GetSupportedSpeedFilterFrequencies();
                }
                return _speedFilterFrequencies;
            }
        }

        IReadOnlyList<double> IPWMechanicalConfigSetup.AvailableSpeedFilterFrequencies
        {
            get
            {
                return AvailableSpeedFilterFrequencies;
            }
        }

        bool IPWMechanicalConfigSetup.TorqueFilterEnabled
        {
            get
            {
                return !TorqueIsDigital && IsTorqueFilterEnabled();
            }
            set
            {
                SetTorqueFilterEnabled(value);
            }
        }

        double IPWMechanicalConfigSetup.TorqueFilterFrequency
        {
            get
            {
                if (!TorqueIsDigital)
                {
                    if (double.IsNaN(_torqueFilterFrequency_Actual) && double.IsNaN(_torqueFilterFrequency_Requested))
                    {
                        _torqueFilterFrequency_Actual = GetTorqueFilterFrequency();
                        _torqueFilterFrequency_Requested = _torqueFilterFrequency_Actual;
                    }

                    return _torqueFilterFrequency_Actual;
                }
                return double.NaN;
            }
            set
            {
                SetTorqueFilterFrequency(value);
            }
        }

        /// <summary>
        /// Mirrors the speed property: a fresh empty list for digital torque, otherwise the lazily
        /// filled cache.
        /// </summary>
        private IReadOnlyList<double> AvailableTorqueFilterFrequencies
        {
            get
            {
                if (TorqueIsDigital)
                {
                    return new List<double>();
                }
                if (_torqueFilterFrequencies == null)
                {
                    _torqueFilterFrequencies = GetSupportedTorqueFilterFrequencies();
                }
                return _torqueFilterFrequencies;
            }
        }

        IReadOnlyList<double> IPWMechanicalConfigSetup.AvailableTorqueFilterFrequencies
        {
            get
            {
                return AvailableTorqueFilterFrequencies;
            }
        }

        /// <summary>
        /// Returns the stored value, not a channel read, so it reflects the last request even when
        /// no digital channel exists.
        /// </summary>
        PWMinimumPulseWidth IPWMechanicalConfigSetup.SpeedMinimumPulseWidth
        {
            get
            {
                return _speedMinimumPulseWidth;
            }
            set
            {
                SetSpeedMinimumPulseWidth(value);
            }
        }
                
        PWMinimumPulseWidth IPWMechanicalConfigSetup.TorqueMinimumPulseWidth
        {
            get
            {
                return _torqueMinimumPulseWidth;
            }
            set
            {
                SetTorqueMinimumPulseWidth(value);
            }
        }
        #endregion IPWMechanicalConfigSetup

        #region IPWConfigViaKeyValuePairs

        /// <summary>
        /// Exports the setup-level values under keys prefixed with the runtime type name, followed
        /// by per-channel values keyed by each channel's UserName. A null dictionary is replaced by
        /// a new one, which the ref parameter hands back to the caller.
        /// </summary>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }

            // Example key: "MechanicalConfigSetup.TorqueSpan". A derived type would write under
            // its own name instead.
            string prefix = GetType().Name;
            IPWMechanicalConfigSetup ipwMechCfgSetup = this;

            config.SetValue(prefix + ".AutoRangeEnabled_Torque", ipwMechCfgSetup.AutoRangeEnabled_Torque);
            config.SetValue(prefix + ".AutoRangeEnabled_Speed", ipwMechCfgSetup.AutoRangeEnabled_Speed);

            config.SetValue(prefix + ".TorqueSpan", ipwMechCfgSetup.TorqueSpan);
            config.SetValue(prefix + ".TorqueFilterEnabled", ipwMechCfgSetup.TorqueFilterEnabled);
            config.SetValue(prefix + ".TorqueFilterFrequency", ipwMechCfgSetup.TorqueFilterFrequency);

            config.SetValue(prefix + ".SpeedSpan", ipwMechCfgSetup.SpeedSpan);
            config.SetValue(prefix + ".SpeedFilterEnabled", ipwMechCfgSetup.SpeedFilterEnabled);
            config.SetValue(prefix + ".SpeedFilterFrequency", ipwMechCfgSetup.SpeedFilterFrequency);

            // The per-channel keys differ by kind: digital speed adds reference pulse settings and
            // pulse width, and digital torque adds pulse width and measuring time.
            foreach (IPWAnalogSpeedChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.AnalogSpeed))
            {
                config.SetValue(item.UserName + ".Sensor", item.Sensor);
                config.SetValue(item.UserName + ".InvertSpeed", item.InvertSpeed);
            }

            foreach (IPWAnalogTorqueChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.AnalogTorque))
            {
                config.SetValue(item.UserName + ".Sensor", item.Sensor);
                config.SetValue(item.UserName + ".InvertTorque", item.InvertTorque);
            }

            foreach (IPWDigitalSpeedChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.DigitalSpeed))
            {
                config.SetValue(item.UserName + ".Sensor", item.Sensor);
                config.SetValue(item.UserName + ".InvertSpeed", item.InvertSpeed);
                config.SetValue(item.UserName + ".InvertReferencePulse", item.InvertReferencePulse);
                config.SetValue(item.UserName + ".UseReferencePulse", item.UseReferencePulse);
                config.SetValue(item.UserName + ".ReferencePulseAngleOffset", item.ReferencePulseAngleOffset);
                // The pulse width enum is written as a number; SetConfig casts it back.
                config.SetValue(item.UserName + ".MinimumPulseWidth", (double)item.MinimumPulseWidth);
            }

            foreach (IPWDigitalTorqueChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.DigitalTorque))
            {
                config.SetValue(item.UserName + ".Sensor", item.Sensor);
                config.SetValue(item.UserName + ".InvertTorque", item.InvertTorque);
                config.SetValue(item.UserName + ".MinimumPulseWidth", (double)item.MinimumPulseWidth);
                config.SetValue(item.UserName + ".MeasuringTime", item.MeasuringTime);
            }
        }

        /// <summary>
        /// Reads back what GetConfig wrote. Each key falls back to the current value, so missing
        /// keys leave settings as they are. An empty dictionary returns before anything is read.
        /// </summary>
        public override void SetConfig(ref Dictionary<string, string> config)
        {
            if (config.Count <= 0)
            {
                return;
            }

            string prefix = GetType().Name;
            IPWMechanicalConfigSetup ipwMechCfgSetup = this;

            // Auto-range goes first, then each kind's span, filter flag and frequency; analog span
            // events depend on the auto-range request, and this order matches
            // ReApplyHardwareChannels.
            ipwMechCfgSetup.AutoRangeEnabled_Torque = config.GetBoolean(prefix + ".AutoRangeEnabled_Torque", ipwMechCfgSetup.AutoRangeEnabled_Torque);
            ipwMechCfgSetup.AutoRangeEnabled_Speed = config.GetBoolean(prefix + ".AutoRangeEnabled_Speed", ipwMechCfgSetup.AutoRangeEnabled_Speed);

            // Going through the interface setter also resets the digital hunt counter for this
            // span.
            ipwMechCfgSetup.TorqueSpan = config.GetDouble(prefix + ".TorqueSpan", ipwMechCfgSetup.TorqueSpan);
            ipwMechCfgSetup.TorqueFilterEnabled = config.GetBoolean(prefix + ".TorqueFilterEnabled", ipwMechCfgSetup.TorqueFilterEnabled);
            ipwMechCfgSetup.TorqueFilterFrequency = config.GetDouble(prefix + ".TorqueFilterFrequency", ipwMechCfgSetup.TorqueFilterFrequency);

            ipwMechCfgSetup.SpeedSpan = config.GetDouble(prefix + ".SpeedSpan", ipwMechCfgSetup.SpeedSpan);
            ipwMechCfgSetup.SpeedFilterEnabled = config.GetBoolean(prefix + ".SpeedFilterEnabled", ipwMechCfgSetup.SpeedFilterEnabled);
            ipwMechCfgSetup.SpeedFilterFrequency = config.GetDouble(prefix + ".SpeedFilterFrequency", ipwMechCfgSetup.SpeedFilterFrequency);

            foreach (IPWAnalogSpeedChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.AnalogSpeed))
            {
                item.Sensor = config.GetString(item.UserName + ".Sensor", item.Sensor);
                item.InvertSpeed = config.GetBoolean(item.UserName + ".InvertSpeed", item.InvertSpeed);
            }

            foreach (IPWAnalogTorqueChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.AnalogTorque))
            {
                item.Sensor = config.GetString(item.UserName + ".Sensor", item.Sensor);
                item.InvertTorque = config.GetBoolean(item.UserName + ".InvertTorque", item.InvertTorque);
            }

            foreach (IPWDigitalSpeedChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.DigitalSpeed))
            {
                item.Sensor = config.GetString(item.UserName + ".Sensor", item.Sensor);
                item.InvertSpeed = config.GetBoolean(item.UserName + ".InvertSpeed", item.InvertSpeed);
                item.InvertReferencePulse = config.GetBoolean(item.UserName + ".InvertReferencePulse", item.InvertReferencePulse);
                item.UseReferencePulse = config.GetBoolean(item.UserName + ".UseReferencePulse", item.UseReferencePulse);
                item.ReferencePulseAngleOffset = config.GetDouble(item.UserName + ".ReferencePulseAngleOffset", item.ReferencePulseAngleOffset);
                // Reverses the numeric export of the enum above.
                item.MinimumPulseWidth = (PWMinimumPulseWidth)config.GetDouble(item.UserName + ".MinimumPulseWidth", (double)item.MinimumPulseWidth);
            }

            foreach (IPWDigitalTorqueChannel item in ipwMechCfgSetup.GetChannels(PWChannelType.DigitalTorque))
            {
                item.Sensor = config.GetString(item.UserName + ".Sensor", item.Sensor);
                item.InvertTorque = config.GetBoolean(item.UserName + ".InvertTorque", item.InvertTorque);
                item.MinimumPulseWidth = (PWMinimumPulseWidth)config.GetDouble(item.UserName + ".MinimumPulseWidth", (double)item.MinimumPulseWidth);
                item.MeasuringTime = config.GetDouble(item.UserName + ".MeasuringTime", item.MeasuringTime);
            }
        }
        #endregion IPWConfigViaKeyValuePairs

        #region Torque/Speed filter channel GetterSetter

        /// <summary>
        /// Reads the first analog torque channel only. Null means there is no configuration or no
        /// such channel, and the null is kept as unknown by the callers.
        /// </summary>
        private bool? GetAutoRangeEnabledTorque()
        {
            if (this.ConfigSetupInfo == null)
            {
                return null;
            }

            IPWAnalogTorqueChannel torqueChannel1 = this.ConfigSetupInfo.GetFirstChannel(PWChannelType.AnalogTorque) as IPWAnalogTorqueChannel;
            if (torqueChannel1 != null)
            {
                return torqueChannel1.AutoRangeEnabled;
            }
            else
            {
                return null;
            }
        }

        private bool? GetAutoRangeEnabledSpeed()
        {
            if (this.ConfigSetupInfo == null)
            {
                return null;
            }

            IPWAnalogSpeedChannel speedChannel1 = this.ConfigSetupInfo.GetFirstChannel(PWChannelType.AnalogSpeed) as IPWAnalogSpeedChannel;
            if (speedChannel1 != null)
            {
                return speedChannel1.AutoRangeEnabled;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Records any non-null request, even with no channels to write. It notifies only if at
        /// least one channel had a different value and was changed.
        /// </summary>
        private void SetAutoRangeEnabledSpeed(bool? value)
        {
            if (value == null)
            {
                return;
            }
            _autoRange_Requested_Speed = value;
            bool changed = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
                if (channels.Count > 0)
                {
                    foreach (IPWAnalogSpeedChannel item in channels)
                    {
                        if (item.AutoRangeEnabled != _autoRange_Requested_Speed.Value)
                        {
                            changed = true;
                            item.AutoRangeEnabled = _autoRange_Requested_Speed.Value;
                        }
                    }
                }
            }
            if (changed)
            {
                NotifyPropertyChanged("AutoRangeEnabled_Speed");
            }
        }

        private void SetAutoRangeEnabledTorque(bool? value)
        {
            if (value == null)
            {
                return;
            }
            _autoRange_Requested_Torque = value;
            bool changed = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
                if (channels.Count > 0)
                {
                    foreach (IPWAnalogTorqueChannel item in channels)
                    {
                        if (item.AutoRangeEnabled != _autoRange_Requested_Torque.Value)
                        {
                            changed = true;
                            item.AutoRangeEnabled = _autoRange_Requested_Torque.Value;
                        }
                    }
                }
            }
            if (changed)
            {
                NotifyPropertyChanged("AutoRangeEnabled_Torque");
            }
        }

        /// <summary>
        /// A missing ConfigSetupInfo or Requirements makes the lifted comparison false, so torque
        /// is treated as analog. Digital is chosen by capability count, not by the channels
        /// present.
        /// </summary>
        private bool TorqueIsDigital
        {
            get
            {
                return this.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0;
            }
        }

        private bool SpeedIsDigital
        {
            get
            {
                return this.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0;
            }
        }

        /// <summary>
        /// Reads the span of the first channel of the kind chosen by TorqueIsDigital. NaN means
        /// there is no configuration, no channel, or a first channel of neither torque interface.
        /// </summary>
        private double GetTorqueSpan()
        {
            IReadOnlyList<IPWChannel> channels = null;
            bool digital = TorqueIsDigital;

            if (this.ConfigSetupInfo != null)
            {
                if (digital)
                {
                    channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalTorque);
                }
                else
                {
                    channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
                }

                if (channels.Count <= 0)
                {
                    return double.NaN;
                }
                IPWDigitalTorqueChannel digitalTorqueChannel = channels[0] as IPWDigitalTorqueChannel;
                IPWAnalogTorqueChannel analogTorqueChannel = channels[0] as IPWAnalogTorqueChannel;

                if (digitalTorqueChannel != null)
                {
                    return digitalTorqueChannel.Span;
                }
                else if (analogTorqueChannel != null)
                {
                    return analogTorqueChannel.Span;
                }
                else
                {
                    return double.NaN;
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// A NaN request is ignored entirely. Otherwise the request is always recorded, even if no
        /// channel exists to take it, and the digital or analog path writes the channels. The
        /// notification is raised only when a channel value actually changed.
        /// </summary>
        private void SetTorqueSpan(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }
            bool changed = false;

            _torqueSpan_Requested = value;

            if (TorqueIsDigital)
            {
                changed = SetTorqueSpanDigital(_torqueSpan_Requested);
            }
            else
            {
                changed = SetTorqueSpanAnalog(_torqueSpan_Requested);
            }

            if (changed)
            {
                NotifyPropertyChanged("TorqueSpan");
            }
        }

        /// <summary>
        /// Digital channels take the requested span unchanged. With no digital channels the actual
        /// span keeps its old value and false is returned.
        /// </summary>
        private bool SetTorqueSpanDigital(double span_Requested)
        {
            bool changed = false;
            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalTorque);
                if (channels.Count <= 0)
                {
                    return changed;
                }
                _torqueSpan_Actual = span_Requested;
                foreach (IPWDigitalTorqueChannel item in channels)
                {
                    if (item.Span != _torqueSpan_Actual)
                    {
                        changed = true;
                        item.Span = _torqueSpan_Actual;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// The actual span is the request clipped to the spans shared by all analog torque
        /// channels, so every channel gets the same value. Channels that already hold it are not
        /// rewritten.
        /// </summary>
        private bool SetTorqueSpanAnalog(double span_Requested)
        {
            bool changed = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
                if (channels.Count <= 0)
                {
                    return changed;
                }
                _torqueSpan_Actual = ChannelHelper.ClipToListValue(span_Requested, GetOverlappingTorqueSpans(channels));
                foreach (IPWAnalogTorqueChannel item in channels)
                {
                    if (item.Span != _torqueSpan_Actual)
                    {
                        changed = true;
                        item.Span = _torqueSpan_Actual;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Folds each channel's AvailableSpans into a running result that starts as null. A channel
        /// that is not analog torque contributes a null list.
        /// </summary>
        private IReadOnlyList<double> GetOverlappingTorqueSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> result = null;

            foreach (IPWChannel item in channels)
            {
                IReadOnlyList<double> torqueSpans = (item as IPWAnalogTorqueChannel)?.AvailableSpans;
                result = ChannelHelper.GetOverlappingValues(result, torqueSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return result;
        }

        /// <summary>
        /// Mirrors GetTorqueSpan for speed channels, choosing digital or analog through
        /// SpeedIsDigital.
        /// </summary>
        private double GetSpeedSpan()
        {
            bool digital = SpeedIsDigital;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = null;
                if (digital)
                {
                    channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed);
                }
                else
                {
                    channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
                }

                if (channels.Count <= 0)
                {
                    return double.NaN;
                }
                IPWDigitalSpeedChannel digitalSpeedChannel = channels[0] as IPWDigitalSpeedChannel;
                IPWAnalogSpeedChannel analogSpeedChannel = channels[0] as IPWAnalogSpeedChannel;

                if (digitalSpeedChannel != null)
                {
                    return digitalSpeedChannel.Span;
                }
                else if (analogSpeedChannel != null)
                {
                    return analogSpeedChannel.Span;
                }
                else
                {
                    return double.NaN;
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Mirrors SetTorqueSpan: NaN is ignored, the request is always recorded, and SpeedSpan is
        /// notified only when a channel was written.
        /// </summary>
        private void SetSpeedSpan(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool changed = false;

            _speedSpan_Requested = value;

            if (SpeedIsDigital)
            {
                changed = SetSpeedSpanDigital(_speedSpan_Requested);
            }
            else
            {
                changed = SetSpeedSpanAnalog(_speedSpan_Requested);
            }

            if (changed)
            {
                NotifyPropertyChanged("SpeedSpan");
            }
        }

        private bool SetSpeedSpanDigital(double span_Requested)
        {
            bool changed = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed);
                if (channels.Count <= 0)
                {
                    return changed;
                }
                _speedSpan_Actual = span_Requested;
                foreach (IPWDigitalSpeedChannel item in channels)
                {
                    if (item.Span != _speedSpan_Actual)
                    {
                        changed = true;
                        item.Span = _speedSpan_Actual;
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Mirrors the analog torque path: the request is clipped to spans shared by all analog
        /// speed channels, then written where it differs.
        /// </summary>
        private bool SetSpeedSpanAnalog(double span_Requested)
        {
            bool changed = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
                if (channels.Count <= 0)
                {
                    return changed;
                }
                _speedSpan_Actual = ChannelHelper.ClipToListValue(span_Requested, GetOverlappingSpeedSpans(channels));
                foreach (IPWAnalogSpeedChannel item in channels)
                {
                    if (item.Span != _speedSpan_Actual)
                    {
                        changed = true;
                        item.Span = _speedSpan_Actual;
                    }
                }
            }
            return changed;
        }

        private IReadOnlyList<double> GetOverlappingSpeedSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> result = null;

            foreach (IPWChannel item in channels)
            {
                IReadOnlyList<double> speedSpans = (item as IPWAnalogSpeedChannel)?.AvailableSpans;
                result = ChannelHelper.GetOverlappingValues(result, speedSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            return result;
        }

        /// <summary>
        /// A first channel reporting Off overrides the stored flag. Unknown, reported when no
        /// channel exists, leaves the stored flag in place.
        /// </summary>
        private bool IsSpeedFilterEnabled()
        {
            var value = _speedFilterEnabled;
            var filterChannelType = GetSpeedFilterType();
            if (filterChannelType == PWFilterTypes.Off)
            {
                value = false;
            }
            return value;
        }

        private bool IsTorqueFilterEnabled()
        {
            var value = _torqueFilterEnabled;
            var filterChannelType = GetTorqueFilterType();
            if (filterChannelType == PWFilterTypes.Off)
            {
                value = false;
            }
            return value;
        }

        /// <summary>
        /// Records the flag and writes Bessel or Off to every analog speed channel.
        /// </summary>
        private void SetSpeedFilterEnabled(bool value)
        {
            _speedFilterEnabled = value;
            var filterType = PWFilterTypes.Off;
            if (value)
            {
                filterType = PWFilterTypes.Bessel;
            }
            bool notify = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
                // Whether to notify is judged from the first channel only, before any write.
                notify = channels.Count > 0 && channels[0].FilterType != filterType;

                foreach (IPWAnalogSpeedChannel channel in channels)
                {
                    // Each channel is detached while its filter type is written, so any
                    // PropertyChanged it raises during the write does not reach the handlers
                    // above. It is then attached again.
                    UnhookSpeedChannel(channel);
                    channel.FilterType = filterType;
                    HookSpeedChannel(channel);
                }
            }

            if (notify)
            {
                NotifyPropertyChanged("SpeedFilterEnabled");
            }
        }

        /// <summary>
        /// Mirrors SetSpeedFilterEnabled for analog torque channels, detaching each during the
        /// write.
        /// </summary>
        private void SetTorqueFilterEnabled(bool value)
        {
            _torqueFilterEnabled = value;
            var filterType = PWFilterTypes.Off;
            if (value)
            {
                filterType = PWFilterTypes.Bessel;
            }
            bool notify = false;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
                notify = channels.Count > 0 && channels[0].FilterType != filterType;

                foreach (IPWAnalogTorqueChannel channel in channels)
                {
                    UnhookTorqueChannel(channel);
                    channel.FilterType = filterType;
                    HookTorqueChannel(channel);
                }
            }

            if (notify)
            {
                NotifyPropertyChanged("TorqueFilterEnabled");
            }
        }

        /// <summary>
        /// Unknown stands for no configuration, no channel, or a first channel that is not analog
        /// speed; IsSpeedFilterEnabled keeps the stored flag in that case.
        /// </summary>
        private PWFilterTypes GetSpeedFilterType()
        {
            if (this.ConfigSetupInfo == null)
            {
                return PWFilterTypes.Unknown;
            }

            IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
            if (channels.Count <= 0)
            {
                return PWFilterTypes.Unknown;
            }
            IPWAnalogSpeedChannel channel1 = channels[0] as IPWAnalogSpeedChannel;
            if (channel1 == null)
            {
                return PWFilterTypes.Unknown;
            }
            return channel1.FilterType;
        }

        private PWFilterTypes GetTorqueFilterType()
        {
            if (this.ConfigSetupInfo == null)
            {
                return PWFilterTypes.Unknown;
            }

            IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
            if (channels.Count <= 0)
            {
                return PWFilterTypes.Unknown;
            }
            IPWAnalogTorqueChannel channel1 = channels[0] as IPWAnalogTorqueChannel;
            if (channel1 == null)
            {
                return PWFilterTypes.Unknown;
            }
            return channel1.FilterType;
        }

        /// <summary>
        /// The first analog speed channel's frequency, or NaN when it cannot be read; the
        /// SpeedFilterFrequency getter seeds both fields from this.
        /// </summary>
        private double GetSpeedFilterFrequency()
        {
            if (this.ConfigSetupInfo == null)
            {
                return double.NaN;
            }

            IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
            if (channels.Count <= 0)
            {
                return double.NaN;
            }
            IPWAnalogSpeedChannel channel1 = channels[0] as IPWAnalogSpeedChannel;
            if (channel1 == null)
            {
                return double.NaN;
            }
            return channel1.FilterFrequency;
        }

        private double GetTorqueFilterFrequency()
        {
            if (this.ConfigSetupInfo == null)
            {
                return double.NaN;
            }

            IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
            if (channels.Count <= 0)
            {
                return double.NaN;
            }
            IPWAnalogTorqueChannel channel1 = channels[0] as IPWAnalogTorqueChannel;
            if (channel1 == null)
            {
                return double.NaN;
            }
            return channel1.FilterFrequency;
        }

        /// <summary>
        /// A NaN request is ignored. Otherwise the request is recorded and the actual frequency is
        /// clipped against the cached common list, which is filled here if still null.
        /// </summary>
        private void SetSpeedFilterFrequency(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }
            bool changed = false;

            _speedFilterFrequency_Requested = value;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
                // With no analog speed channels, the method returns before the actual value
                // changes, and nothing is notified.
                if (channels.Count <= 0)
                {
                    return;
                }
                _speedFilterFrequency_Actual = ChannelHelper.ClipToListValue(_speedFilterFrequency_Requested, AvailableSpeedFilterFrequencies);
                foreach (IPWAnalogSpeedChannel item in channels)
                {
                    if (item.FilterFrequency != _speedFilterFrequency_Actual)
                    {
                        changed = true;
                        item.FilterFrequency = _speedFilterFrequency_Actual;
                    }
                }
            }
            if (changed)
            {
                NotifyPropertyChanged("SpeedFilterFrequency");
            }
        }

        /// <summary>
        /// Mirrors SetSpeedFilterFrequency for analog torque channels and the torque frequency
        /// cache.
        /// </summary>
        private void SetTorqueFilterFrequency(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }
            bool changed = false;

            _torqueFilterFrequency_Requested = value;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
                if (channels.Count <= 0)
                {
                    return;
                }
                _torqueFilterFrequency_Actual = ChannelHelper.ClipToListValue(_torqueFilterFrequency_Requested, AvailableTorqueFilterFrequencies);
                foreach (IPWAnalogTorqueChannel item in channels)
                {
                    if (item.FilterFrequency != _torqueFilterFrequency_Actual)
                    {
                        changed = true;
                        item.FilterFrequency = _torqueFilterFrequency_Actual;
                    }
                }
            }
            if (changed)
            {
                NotifyPropertyChanged("TorqueFilterFrequency");
            }
        }

        /// <summary>
        /// An empty list with no configuration; otherwise the frequencies common to all analog
        /// speed channels.
        /// </summary>
        private List<double> GetSupportedSpeedFilterFrequencies()
        {
            if (this.ConfigSetupInfo == null)
            {
                return new List<double>();
            }

            IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed);
            return GetAllSupportedFilterFrequencies(channels);
        }

        private List<double> GetSupportedTorqueFilterFrequencies()
        {
            if (this.ConfigSetupInfo == null)
            {
                return new List<double>();
            }

            IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque);
            return GetAllSupportedFilterFrequencies(channels);
        }

        /// <summary>
        /// Returns the frequencies offered by every channel in the list: the first channel's list,
        /// narrowed by each further channel. An empty list gives an empty result.
        /// </summary>
        private List<double> GetAllSupportedFilterFrequencies(IReadOnlyList<IPWChannel> channels)
        {
            List<double> result = new List<double>();

            if (channels.Count <= 0)
            {
                return result;
            }

            result.AddRange(channels[0].AvailableFilterFrequencies);

            for (int i = 1; i < channels.Count; i++)
            {
                List<double> temp = new List<double>(channels[i].AvailableFilterFrequencies);

                // Example: [10, 100, 1000] and [100, 1000, 5000] give [100, 1000]. Intersect keeps
                // the first list's order and drops duplicates, while a single channel's list is
                // returned as it is.
                result = new List<double>(result.Intersect(temp));
            }
            return result;
        }
        #endregion Torque/Speed filter channel GetterSetter

        #region Digital channel GetterSetter

        /// <summary>
        /// Keeps the value pending and writes it to every digital speed channel present. Only
        /// deserialization and ReApplyHardwareChannels call this.
        /// </summary>
        private void SetUseReferencePulse(bool useReference)
        {
            _loadedUseReferencePulse = useReference;
            if (this.ConfigSetupInfo != null)
            {
                foreach (IPWDigitalSpeedChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed))
                {
                    item.UseReferencePulse = _loadedUseReferencePulse.Value;
                }
            }
        }

        private void SetInvertReferencePulse(bool invertReferencePulse)
        {
            _loadedInvertReferencePulse = invertReferencePulse;
            if (this.ConfigSetupInfo != null)
            {
                foreach (IPWDigitalSpeedChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed))
                {
                    item.InvertReferencePulse = _loadedInvertReferencePulse.Value;
                }
            }
        }

        private void SetReferencePulseAngleOffset(double referencePulseAngleOffset)
        {
            _loadedReferencePulseAngleOffset = referencePulseAngleOffset;
            if (this.ConfigSetupInfo != null)
            {
                foreach (IPWDigitalSpeedChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed))
                {
                    item.ReferencePulseAngleOffset = _loadedReferencePulseAngleOffset.Value;
                }
            }
        }

        /// <summary>
        /// Invert is written to digital and analog torque channels alike, so one setting covers
        /// both kinds.
        /// </summary>
        private void SetInvertTorque(bool invertTorque)
        {
            _loadedInvertTorque = invertTorque;
            if (this.ConfigSetupInfo != null)
            {
                foreach (IPWDigitalTorqueChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalTorque))
                {
                    item.InvertTorque = _loadedInvertTorque.Value;
                }
                foreach (IPWAnalogTorqueChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogTorque))
                {
                    item.InvertTorque = _loadedInvertTorque.Value;
                }
            }
        }

        /// <summary>
        /// Mirrors SetInvertTorque for digital and analog speed channels.
        /// </summary>
        private void SetInvertSpeed(bool invertSpeed)
        {
            _loadedInvertSpeed = invertSpeed;
            if (this.ConfigSetupInfo != null)
            {
                foreach (IPWDigitalSpeedChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed))
                {
                    item.InvertSpeed = _loadedInvertSpeed.Value;
                }
                foreach (IPWAnalogSpeedChannel item in this.ConfigSetupInfo.GetChannels(PWChannelType.AnalogSpeed))
                {
                    item.InvertSpeed = _loadedInvertSpeed.Value;
                }
            }
        }

        /// <summary>
        /// Always stores the value. With no digital speed channels it returns without notifying;
        /// otherwise it writes channels that differ and notifies when any did.
        /// </summary>
        private void SetSpeedMinimumPulseWidth(PWMinimumPulseWidth value)
        {
            bool changed = false;
            _speedMinimumPulseWidth = value;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalSpeed);
                if (channels.Count <= 0)
                {
                    return;
                }

                foreach (IPWDigitalSpeedChannel item in channels)
                {
                    if (item.MinimumPulseWidth != _speedMinimumPulseWidth)
                    {
                        changed = true;
                        item.MinimumPulseWidth = _speedMinimumPulseWidth;
                    }
                }
            }

            if (changed)
            {
                NotifyPropertyChanged("SpeedMinimumPulseWidth");
            }
        }

        /// <summary>
        /// Mirrors SetSpeedMinimumPulseWidth for digital torque channels.
        /// </summary>
        private void SetTorqueMinimumPulseWidth(PWMinimumPulseWidth value)
        {
            bool changed = false;
            _torqueMinimumPulseWidth = value;

            if (this.ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = this.ConfigSetupInfo.GetChannels(PWChannelType.DigitalTorque);
                if (channels.Count <= 0)
                {
                    return;
                }

                foreach (IPWDigitalTorqueChannel item in channels)
                {
                    if (item.MinimumPulseWidth != _torqueMinimumPulseWidth)
                    {
                        changed = true;
                        item.MinimumPulseWidth = _torqueMinimumPulseWidth;
                    }
                }
            }

            if (changed)
            {
                NotifyPropertyChanged("TorqueMinimumPulseWidth");
            }
        }

        #endregion Digital channel GetterSetter

        /// <summary>
        /// Writes every stored request back onto the current channels, in the order auto-range,
        /// spans, filter frequencies, filter flags. It then refreshes FilterCanBeDisabled and, on a
        /// valid configuration, replays and clears the pending deserialized digital settings.
        /// </summary>
        protected override void ReApplyHardwareChannels()
        {
            SetAutoRangeEnabledSpeed(_autoRange_Requested_Speed);
            SetAutoRangeEnabledTorque(_autoRange_Requested_Torque);
            SetTorqueSpan(_torqueSpan_Requested);
            SetSpeedSpan(_speedSpan_Requested);
            // The frequency caches are rebuilt from the current channels before the frequencies
            // are clipped against them.
            _torqueFilterFrequencies = GetSupportedTorqueFilterFrequencies();
            _speedFilterFrequencies = GetSupportedSpeedFilterFrequencies();
            SetTorqueFilterFrequency(_torqueFilterFrequency_Requested);
            SetSpeedFilterFrequency(_speedFilterFrequency_Requested);
            // The enabled flags come after the frequencies, as in the FilterFrequency event
            // handlers.
            SetTorqueFilterEnabled(_torqueFilterEnabled);
            SetSpeedFilterEnabled(_speedFilterEnabled);

            UpdateFilterCanBeDisabled();

            // Pending values are replayed only on a valid configuration. Otherwise they stay
            // pending for a later call, and GetObjectData keeps saving them.
            if (this.ConfigSetupInfo != null && this.ConfigSetupInfo.IsValid())
            {
                if (_loadedUseReferencePulse != null)
                {
                    SetUseReferencePulse(_loadedUseReferencePulse.Value);
                }
                // Cleared even after the setter stored the value again, so from now on
                // GetObjectData reads the live channel values.
                _loadedUseReferencePulse = null;

                if (_loadedInvertReferencePulse != null)
                {
                    SetInvertReferencePulse(_loadedInvertReferencePulse.Value);
                }
                _loadedInvertReferencePulse = null;

                if (_loadedReferencePulseAngleOffset != null)
                {
                    SetReferencePulseAngleOffset(_loadedReferencePulseAngleOffset.Value);
                }
                _loadedReferencePulseAngleOffset = null;

                if (_loadedInvertTorque != null)
                {
                    SetInvertTorque(_loadedInvertTorque.Value);
                }
                _loadedInvertTorque = null;

                if (_loadedInvertSpeed != null)
                {
                    SetInvertSpeed(_loadedInvertSpeed.Value);
                }
                _loadedInvertSpeed = null;
            }
        }

        /// <summary>
        /// Comparing the bool with the nullable cache is false while the cache is null, so the
        /// first call always stores the value and notifies.
        /// </summary>
        private void UpdateFilterCanBeDisabled()
        {
            var updated = GetFilterCanBeDisabled();
            if (updated == _filtersCanBeDisabled)
            {
                return;
            }
            _filtersCanBeDisabled = updated;
            NotifyPropertyChanged("FilterCanBeDisabled");
        }

        #region ToString

        /// <summary>
        /// Appends span, transducer and filter sections to the base text. The interface getters
        /// used here may seed the lazily loaded fields.
        /// </summary>
        public override string ToString()
        {
            string ret = base.ToString();
            string I1 = "\t";
            string I2 = INDENT;
            IPWMechanicalConfigSetup ipwCamEngConfSetup = this;

            ret += Environment.NewLine;
            ret += Environment.NewLine;
            ret += Properties.Resources.IDS_SPAN + ":";
            ret += Environment.NewLine;
            // Torque spans are shown in Nm and speed spans in RPM, together with the auto-range
            // state.
            ret += I2 + Properties.Resources.IDS_TORQUES + ":" + I1 + Format(ipwCamEngConfSetup.TorqueSpan, ipwCamEngConfSetup.AutoRangeEnabled_Torque, "Nm");
            ret += Environment.NewLine;
            ret += I2 + Properties.Resources.IDS_SPEEDS + ":" + I1 + Format(ipwCamEngConfSetup.SpeedSpan, ipwCamEngConfSetup.AutoRangeEnabled_Speed, "RPM");

            IReadOnlyList<IPWChannel> torqueChannels_Dig = ipwCamEngConfSetup.GetChannels(PWChannelType.DigitalTorque);
            IReadOnlyList<IPWChannel> torqueChannels_Ana = ipwCamEngConfSetup.GetChannels(PWChannelType.AnalogTorque);

            if (torqueChannels_Dig != null || torqueChannels_Ana != null)
            {
                ret += Environment.NewLine;
                ret += Environment.NewLine;
                ret += Properties.Resources.IDS_TORQUE_TRANSDUCERS + ":";
                ret = AddSensors(ret, I1, torqueChannels_Dig);
                ret = AddSensors(ret, I1, torqueChannels_Ana);
            }

            IReadOnlyList<IPWChannel> speedChannels_Dig = ipwCamEngConfSetup.GetChannels(PWChannelType.DigitalSpeed);
            IReadOnlyList<IPWChannel> speedChannels_Ana = ipwCamEngConfSetup.GetChannels(PWChannelType.AnalogSpeed);

            if (speedChannels_Dig != null || speedChannels_Ana != null)
            {
                ret += Environment.NewLine;
                ret += Environment.NewLine;
                ret += Properties.Resources.IDS_SPEED_TRANSDUCERS + ":";
                ret = AddSensors(ret, I1, speedChannels_Dig);
                ret = AddSensors(ret, I1, speedChannels_Ana);
            }

            // Filter lines are built only for kinds with analog channels. An empty string means no
            // line, and a disabled filter shows the localized off text instead of a frequency.
            string filterTorque = string.Empty;
            string filterSpeed = string.Empty;

            if (torqueChannels_Ana != null && torqueChannels_Ana.Count > 0)
            {
                filterTorque = ipwCamEngConfSetup.TorqueFilterEnabled ? Format(ipwCamEngConfSetup.TorqueFilterFrequency, "Hz") : Properties.Resources.IDS_OFF;
            }
            if (speedChannels_Ana != null && speedChannels_Ana.Count > 0)
            {
                filterSpeed = ipwCamEngConfSetup.SpeedFilterEnabled ? Format(ipwCamEngConfSetup.SpeedFilterFrequency, "Hz") : Properties.Resources.IDS_OFF;
            }

            // The filter heading appears only when at least one kind produced a line.
            if (!string.IsNullOrEmpty(filterTorque) || !string.IsNullOrEmpty(filterSpeed))
            {
                ret += Environment.NewLine;
                ret += Environment.NewLine;
                ret += Properties.Resources.IDS_FILTER + ":";
                if (!string.IsNullOrEmpty(filterTorque))
                {
                    ret += Environment.NewLine;
                    ret += I2 + Properties.Resources.IDS_TORQUES + ":" + I1 + filterTorque;
                }
                if (!string.IsNullOrEmpty(filterSpeed))
                {
                    ret += Environment.NewLine;
                    ret += I2 + Properties.Resources.IDS_SPEEDS + ":" + I1 + filterSpeed;
                }
            }

            return ret;
        }

        #endregion ToString
    }
}
