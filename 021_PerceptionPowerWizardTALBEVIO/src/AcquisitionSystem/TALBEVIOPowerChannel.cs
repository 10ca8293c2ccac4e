/*
 * Base for wizard channels built on one analog engine channel. Span, units and the enabled state
 * map straight onto the engine channel, while auto range, inversion and the chosen sensor are kept
 * locally. The constructor reads the engine channel's current sensor id as the initial sensor and
 * subscribes to its common, input-range and user-scaling events. Those events become property
 * notifications, and input-range events also update the cached range limits. The spans and sensors
 * offered come from the channel's capabilities through the helper class. Going into use registers
 * the channel with the analog capability restrictor; leaving use or disposing unregisters it, and
 * disposing also removes the event handlers.
 */
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Base of the wizard channels over one analog channel of the engine: its enabled state, units
    /// and span are the engine channel's; the spans and sensors it offers are those its
    /// capabilities list. While the channel is used in a setup, the capability restrictor locks the
    /// engine channel's settings. Auto range, inversion and the chosen sensor are held here, as
    /// the wizard sets them.
    /// </summary>
    internal abstract class TALBEVIOPowerChannel : TALBEVIOChannelBase
    {
        protected CtrlChannel _channel;
        private readonly AnalogChannelCapabilityRestrictor _capaRestrictor;
        private bool _autoRangeEnabled;
        private bool _invert;
        private string _sensor;
        private double _rangeFrom = double.NaN, _rangeTo = double.NaN;

        protected TALBEVIOPowerChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor)
            : base(channel?.Recorder, channel?.PhysicalName, provider)
        {
            _channel = channel;
            _capaRestrictor = capaRestrictor;
            // Keyed by the identifier the base constructor has already built.
            Properties = new DataProviderProperties(((IPWChannel)this).Identification.Identifier);
            if (_channel != null)
            {
                string sensorId = string.Empty;
                CtrlChannelSensorType sensorType = CtrlChannelSensorType.ctrlSensorType_None;
                CtrlChannelSensorDataSource dataSource = CtrlChannelSensorDataSource.ctrlSensorSource_Generic;
                bool libraryIdFound = false, transferFunctionFound = false;
                CtrlChannelLinearizationType linearization = CtrlChannelLinearizationType.ctrlLinearization_None;
                double[] coefficients = null;
                CtrlSensorStatus status = CtrlSensorStatus.OK;
                // Only sensorId is used; the other ref locals only satisfy the call's parameter
                // list.
                _channel.GetSensorSettings(default(CtrlChannelSensorSettingItem), ref sensorId, ref sensorType, ref dataSource,
                    ref libraryIdFound, ref transferFunctionFound, ref linearization, ref coefficients, ref status);
                _sensor = sensorId;

                // Subscribed only for a real channel; DisposeInternal removes the same three
                // handlers.
                _channel.SignalConditionerCommonSettingsChanged += OnCommonSettingsChanged;
                _channel.ScInputRangeSettingsChanged += OnInputRangeSettingsChanged;
                _channel.ScUserScalingSettingsChanged += OnUserScalingSettingsChanged;
            }
        }

        internal CtrlChannel Channel => _channel;

        protected override string EngineName => _channel?.Name;

        /// <summary>
        /// One-based position in the recorder's channel list, so the third channel gives 3. It is 0
        /// for no channel, and also 0 when the recorder does not list it, because IndexOf then
        /// returns -1.
        /// </summary>
        protected override int ChannelIndex => _channel == null ? 0 : _channel.Recorder.Channels.ToList().IndexOf(_channel) + 1;

        protected DataProviderProperties Properties { get; set; }

        #region Settings

        protected double Span
        {
            get { return _channel != null ? _channel.Span : double.NaN; }
            set
            {
                // The value is written straight to the engine; the wizard hears of it through
                // OnInputRangeSettingsChanged, which announces Span.
                if (_channel != null)
                    _channel.Span = value;
            }
        }

        /// <summary>
        /// The input spans the channel's input range capability lists as selectable.
        /// </summary>
        protected IReadOnlyList<double> AvailableSpans
        {
            get
            {
                if (_channel == null)
                    return new List<double>();
                Capabilities caps;
                // The capability is read on every call, so the list follows the engine's current
                // capabilities.
                _channel.GetCapabilities(CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_INPUT_RANGE, out caps);
                return TALBEVIOChannelHelper.GetAvailableValuesFromCapabilities(caps);
            }
        }

        protected override IReadOnlyList<double> Spans => AvailableSpans;

        protected bool AutoRangeEnabled
        {
            get { return _autoRangeEnabled; }
            set
            {
                if (_autoRangeEnabled == value)
                    return;
                _autoRangeEnabled = value;
                NotifyPropertyChanged(nameof(AutoRangeEnabled));
            }
        }

        protected bool Invert
        {
            get { return _invert; }
            set { _invert = value; }
        }

        protected bool InvertPossible => _channel != null;

        protected string Sensor
        {
            get { return _sensor; }
            set
            {
                if (_sensor == value)
                    return;
                // The value is stored as given, null included.
                _sensor = value;
                NotifyPropertyChanged(nameof(Sensor));
            }
        }

        protected override string SensorName => Sensor;

        /// <summary>
        /// Never null: a missing channel or null units become the empty string.
        /// </summary>
        protected override string ChannelUnits => _channel?.ScalingUnits ?? string.Empty;

        /// <summary>
        /// The engine channel's trace colour (OLE RGB).
        /// </summary>
        protected uint PrimaryColor
        {
            get
            {
                // Only the colour out-parameter is kept, read with the HWSummary setting item.
                _channel.GetSignalConditionerCommonSettings(CtrlChannelSettingItem.HWSummary, out _, out _, out _, out uint primaryColor,
                    out _, out _, out _, out _, out _, out _);
                return primaryColor;
            }
        }

        /// <summary>
        /// The input range of the engine channel: as the engine last reported it, else its span
        /// around zero.
        /// </summary>
        protected double RangeFrom => double.IsNaN(_rangeFrom) ? -Span / 2 : _rangeFrom;

        /// <summary>
        /// Example: with no reported range and a span of 20, the range is -10 to 10. Once the
        /// engine reports lower 0 and upper 5, those values are used and the span no longer
        /// matters.
        /// </summary>
        protected double RangeTo => double.IsNaN(_rangeTo) ? Span / 2 : _rangeTo;

        /// <summary>
        /// The sensors the channel's sensor list offers that the sensor database has for that type
        /// of channel.
        /// </summary>
        protected IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            if (_channel == null)
                return new List<Tuple<string, string>>();
            Capabilities caps;
            _channel.GetCapabilities(CtrlChannelCapabilities.icSensorList, out caps);
            // A null from the helper becomes an empty list, so callers never get null.
            return TALBEVIOChannelHelper.GetAvailableSensors(caps, channelType, sensorRequirement) ?? new List<Tuple<string, string>>();
        }

        protected override IReadOnlyList<Tuple<string, string>> AvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(channelType, sensorRequirement);
        }

        /// <summary>
        /// Enables or disables the engine channel and sets its units; name, colour and sensor are
        /// the wizard's.
        /// </summary>
        protected void SetChannel(CtrlChannel channel, bool enabled, string name, string units, Color color, string sensor)
        {
            // Works on the channel passed in, which may differ from _channel; a null one changes
            // nothing, not even the name or the sensor.
            if (channel == null)
                return;
            channel.Enabled = enabled;
            // Null or empty units leave the engine's units unchanged.
            if (!string.IsNullOrEmpty(units))
                channel.ScalingUnits = units;
            SetUserName(name);
            // Goes through the Sensor setter, so a different sensor raises a notification.
            Sensor = sensor;
        }

        protected override void SetDefaults()
        {
            base.SetDefaults();
            // AutoRangeEnabled goes through its setter and notifies only if it was true before.
            AutoRangeEnabled = false;
            Invert = false;
        }

        #endregion

        #region Engine events and restriction

        /// <summary>
        /// Virtual, so derived channels can react to more of the common settings; here only a name
        /// bit in the mask is forwarded, as the IPWChannel Name notification.
        /// </summary>
        protected virtual void OnCommonSettingsChanged(object sender, CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled)
        {
            if ((mask & CtrlChannelSettingItem.Name) != 0)
                NotifyPropertyChanged(nameof(IPWChannel.Name));
        }

        private void OnInputRangeSettingsChanged(object sender, CtrlInputRangeSettingItem mask, double upperValue, double lowerValue, double actualUpperValue, double actualLowerValue, double span, double offset, double gain, bool variableGain, bool autoRangeEnabled, double autoRangeTime, bool signalInvert)
        {
            // The engine's lower and upper values replace the span-derived range from now on; they
            // are cached on every event, whatever the mask.
            _rangeFrom = lowerValue;
            _rangeTo = upperValue;
            NotifyPropertyChanged(nameof(Span));
        }

        private void OnUserScalingSettingsChanged(object sender, CtrlUserScalingSettingItem mask, double multiplier, double offset, string userUnits)
        {
            // Any user-scaling change is announced as a units change, whatever the mask.
            NotifyPropertyChanged(nameof(IPWChannel.Units));
        }

        /// <summary>
        /// A channel in use has its engine settings locked; out of use they are free again.
        /// </summary>
        protected override void OnInUseChanged(bool inUse)
        {
            // Without an engine channel or a restrictor, a change of use locks or frees nothing.
            if (_channel == null || _capaRestrictor == null)
                return;
            if (inUse)
                _capaRestrictor.RegisterChannel(_channel);
            else
                _capaRestrictor.UnregisterChannel(_channel);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing && _channel != null)
            {
                _channel.SignalConditionerCommonSettingsChanged -= OnCommonSettingsChanged;
                _channel.ScInputRangeSettingsChanged -= OnInputRangeSettingsChanged;
                _channel.ScUserScalingSettingsChanged -= OnUserScalingSettingsChanged;
                // Unregisters whatever the use state, so the engine channel is no longer
                // registered with the restrictor after dispose.
                _capaRestrictor?.UnregisterChannel(_channel);
            }
            base.DisposeInternal(disposing);
        }

        #endregion
    }
}
