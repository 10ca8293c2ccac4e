/*
 * Wraps a ConfigSetupInfo, a hardware provider and a measurement method as an abstract
 * configuration setup. It listens to the info's PropertyChanged events. A "Channels" change
 * unhooks the channels, points each channel's Setup back at this object, then rehooks and
 * reapplies hardware channels through abstract members that derived types supply. Serialization
 * stores the info, the hardware manager and only the provider's assembly-qualified type name;
 * OnDeserialization later turns that name back into a provider by asking the restored manager.
 * Disposal raises Disposing, drops the measurement method and releases the info's channels.
 * ToString and the static helpers build indented, unit-suffixed summary text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    internal abstract class ConfigSetup : PropertyChanged, IPWConfigSetup, IPWConfigViaKeyValuePairs, IDeserializationCallback, IPWDisposing
    {
        #region Constructors

        /// <summary>
        /// The hardware manager comes from the info's Parent, so it stays null when configSetupInfo
        /// is null; hooking a null info is skipped by its type pattern.
        /// </summary>
        public ConfigSetup(ConfigSetupInfo configSetupInfo, IPWHardwareProvider hardwareProvider,
            IPWMeasurementMethod measurementMethod)
        {
            _configSetupInfo = configSetupInfo;

            if (_configSetupInfo is not null)
            {
                // To avoid issues where the configSetup references might be different
                // we want to make sure the hardware manager associated with this
                // configSetup, is the same as the config setup info
                // ... otherwise conflicts may occur when trying to compare hardware information
                _hardwareManager = _configSetupInfo.Parent;
            }

            // Now we need to hook the config setup
            HookConfigSetupInfo(_configSetupInfo);

            _hardwareProvider = hardwareProvider;

            // The formula wrapper is built last, after the info is hooked and the provider is
            // stored.
            SetMeasurementMethod(measurementMethod);
        }

        #endregion Constructors

        #region Fields

        /// <summary>
        /// Set to null during disposal, so members reached after Dispose see no info and fall back
        /// to empty lists or false.
        /// </summary>
        private ConfigSetupInfo _configSetupInfo;
        private IPWHardwareProvider? _hardwareProvider;
        private IPWHardwareManager? _hardwareManager;

        /// <summary>
        /// A read-only view over the measurement method's OptionalFormulas; SetMeasurementMethod
        /// replaces it and leaves it null when there is no method or no formulas.
        /// </summary>
        protected ReadOnlyObservableCollection<PWOptionalFormulas>? _optionalFormulas;

        private IPWMeasurementMethod? _measurementMethod;

        /// <summary>
        /// ConfigSetupInfoChannelsChanged calls UnhookChannels, then HookChannels, then
        /// ReApplyHardwareChannels, in that order; Cleanup calls only UnhookChannels.
        /// </summary>
        protected abstract void UnhookChannels();

        protected abstract void HookChannels();

        protected abstract void ReApplyHardwareChannels();

        /// <summary>
        /// Key-value form of the setup for IPWConfigViaKeyValuePairs; the dictionary is passed by
        /// ref.
        /// </summary>
        public abstract void GetConfig(ref Dictionary<string, string> config);

        public abstract void SetConfig(ref Dictionary<string, string> config);

        // Serialization & Deserialization
        private string _hardwareProviderID = string.Empty; // Special case...

        #endregion Fields

        #region Funcs

        /// <summary>
        /// Deserialization callbacks that arrive once disposal has started are ignored.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object? sender)
        {
            // If we aren't disposed, than allow pass along the deserialization to our child methods
            if (IsDisposed || IsDisposing)
                return;

            OnDeserialization();
        }

        protected void OnDeserialization()
        {
            // The stored type name is resolved once and then cleared, so a second callback does
            // not look the provider up again; if the manager is null, the provider becomes null.
            if (!string.IsNullOrEmpty(_hardwareProviderID))
            {
                _hardwareProvider = _hardwareManager?.GetProviderByType(Type.GetType(_hardwareProviderID)!);
                _hardwareProviderID = string.Empty;
            }
        }

        /// <summary>
        /// The provider object itself is not stored, only its type's assembly-qualified name, or
        /// null when there is no provider.
        /// </summary>
        protected void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serConfigSetupInfo, _configSetupInfo, typeof(ConfigSetupInfo));
            info.AddValue(serHardwareManager, _hardwareManager, typeof(IPWHardwareManager));
            info.AddValue(serHardwareProviderID, _hardwareProvider?.GetType()?.AssemblyQualifiedName, typeof(string));
        }

        /// <summary>
        /// Fields are read with the same keys GetObjectData writes; the info is hooked before the
        /// manager is restored, and the provider waits for OnDeserialization.
        /// </summary>
        internal ConfigSetup(SerializationInfo info, StreamingContext context)
        {
            _configSetupInfo = SerializationHelper.GetValue<ConfigSetupInfo>(info, serConfigSetupInfo, (ConfigSetupInfo)null!);
            HookConfigSetupInfo(_configSetupInfo);
            _hardwareManager = SerializationHelper.GetValue<IPWHardwareManager>(info, serHardwareManager, (IPWHardwareManager)null!);
            _hardwareProviderID = SerializationHelper.GetValue<string>(info, serHardwareProviderID, (string)null!);
        }

        IPWConfigSetupInfo IPWConfigSetup.ConfigSetupInfo => this.ConfigSetupInfo;

        /// <summary>
        /// Unhooks first, then resets every channel of every PWChannelType value, None included, to
        /// default settings.
        /// </summary>
        void IPWConfigSetup.Cleanup()
        {
            UnhookChannels();

            foreach (PWChannelType channelType in Enum.GetValues(typeof(PWChannelType)))
            {
                IReadOnlyList<IPWChannel>? channels = _configSetupInfo?.GetChannels(channelType, false);
                SetDefaultSettings(channels);
            }
        }

        IReadOnlyList<IPWChannel> IPWConfigSetup.GetChannels(PWChannelType channelType)
        {
            return GetChannels(channelType, false);
        }

        IReadOnlyList<IPWFormulaInput> IPWConfigSetup.GetChannelFormulaInputs(PWChannelType channelType)
        {
            // A new list is returned on each call, so callers never hold the info's own list; it
            // is empty when there is no info.
            List<IPWFormulaInput> formulaInputs = new();

            if (_configSetupInfo is not null)
                formulaInputs.AddRange(_configSetupInfo.GetChannelFormulaInputs(channelType));

            return formulaInputs;
        }

        IReadOnlyList<IPWChannel> IPWConfigSetup.GetChannels(PWChannelType channelType, bool include_if_null)
        {
            return GetChannels(channelType, include_if_null);
        }

        /// <summary>
        /// Copies the info's channels into a fresh list; include_if_null is passed through
        /// unchanged.
        /// </summary>
        private IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool include_if_null)
        {
            List<IPWChannel>? channels = new();

            if (_configSetupInfo is not null)
                channels.AddRange(_configSetupInfo.GetChannels(channelType, include_if_null));

            return channels;
        }

        /// <summary>
        /// False when the info is missing or reports itself invalid.
        /// </summary>
        bool IPWConfigSetup.Valid
        {
            get
            {
                if (_configSetupInfo is null)
                    return false;

                if (!_configSetupInfo.Valid)
                    return false;

                return true;
            }
        }

        ReadOnlyObservableCollection<PWOptionalFormulas>? IPWConfigSetup.OptionalFormulas => _optionalFormulas;

        /// <summary>
        ///     Gets the config setup info.
        /// </summary>
        /// <value>The config setup info.</value>
        protected ConfigSetupInfo ConfigSetupInfo => _configSetupInfo;

        /// <summary>
        /// True selects the provider's real-time formula database, false the post-processing one;
        /// null when no provider is set.
        /// </summary>
        IPWFormulaDatabase? IPWConfigSetup.GetDatabase(bool rtfdb)
        {
            return rtfdb ? _hardwareProvider?.RealTimeFormulaDatabase : _hardwareProvider?.PostProcessingFormulaDatabase;
        }

        /// <summary>
        /// Null lists and null entries are skipped.
        /// </summary>
        private void SetDefaultSettings(IReadOnlyList<IPWChannel>? channels)
        {
            if (channels is null)
                return;

            foreach (IPWChannel? channel in channels)
                channel?.SetDefaultSettings();
        }

        /// <summary>
        /// Gives each non-null channel a back-reference to this setup.
        /// </summary>
        private void SetConfigSetup(IReadOnlyList<IPWChannel>? channels)
        {
            if (channels is null)
                return;

            foreach (IPWChannel? channel in channels)
            {
                if (channel is not null)
                    channel.Setup = this;
            }
        }

        /// <summary>
        /// Channels are unhooked before their Setup is reassigned and rehooked afterwards, so
        /// handlers are not left attached to stale channels; listeners then get a "ConfigSetupInfo"
        /// change.
        /// </summary>
        private void ConfigSetupInfoChannelsChanged()
        {
            UnhookChannels();

            // Assign this configSetup to all items
            foreach (PWChannelType channelType in Enum.GetValues(typeof(PWChannelType)))
            {
                // None is skipped here, unlike in Cleanup.
                if (channelType == PWChannelType.None)
                    continue;

                IReadOnlyList<IPWChannel>? channels = _configSetupInfo?.GetChannels(channelType, false);
                SetConfigSetup(channels);
            }

            HookChannels();

            ReApplyHardwareChannels();

            // Indicate that the channels have been modified
            NotifyPropertyChanged("ConfigSetupInfo");
        }

        /// <summary>
        /// Disposing is raised before anything is torn down, so subscribers still see a working
        /// setup; the info is unhooked while the field still refers to it and only then cleared.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Make a note that we're disposing
                NotifyDisposing();

                // Passing null unhooks and releases the current formula wrapper.
                SetMeasurementMethod(null);

                // Unhook from the config setup info
                UnhookConfigSetupInfo();

                _configSetupInfo?.ReleaseChannels();

                _configSetupInfo = null!;
            }

            base.DisposeInternal(disposing);
        }

        #endregion Funcs

        /// <summary>
        /// Returns an empty string when the info's own text is empty; otherwise a heading, the info
        /// text indented by INDENT, a blank line and the sample rate line.
        /// </summary>
        public override string ToString()
        {
            string value = string.Empty;

            IPWConfigSetup? configSetup = this;

            string? channelSelection = configSetup?.ConfigSetupInfo?.ToString();

            if (!string.IsNullOrEmpty(channelSelection))
            {
                value += Resources.IDS_CHANNEL_SELECTION + ":";
                value += Environment.NewLine;

                string indentedText = IndentEachLine(channelSelection);

                value += indentedText;

                value += Environment.NewLine;

                value += Environment.NewLine;

                // The sample rate is taken from the first channel whose group reports one, or NaN
                // when none does.
                value += Resources.IDS_SAMPLERATE + ":\t" + FormatSampleRate(GetSampleRate(configSetup?.ConfigSetupInfo));
            }

            return value;
        }

        private string FormatSampleRate(double sampleRate)
        {
            string units = "S/s";
            // The units string goes to the converter and is also appended after the number.
            return FloatingPoint.ConvertDoubleToStringTrimmed(sampleRate, 4, units) + units;
        }

        private double GetSampleRate(IPWConfigSetupInfo? configSetupInfo)
        {
            IReadOnlyList<IPWChannel>? channels = configSetupInfo?.Channels;

            if (channels is null)
                return double.NaN;

            foreach (IPWChannel channel in channels)
            {
                // Channels without a ChannelGroup, or whose group has no rate, are passed over.
                double? sampleRate = channel.ChannelGroup?.SampleRate;

                if (sampleRate is not null)
                    return sampleRate.Value;
            }

            return double.NaN;
        }

        /// <summary>
        /// The second figure is the value divided by 2 and by the square root of 2; for 10 that
        /// gives about 3.5355 before trimming to four digits.
        /// </summary>
        internal static string FormatSpan(double value, bool autoRange, string units)
        {
            double newValue = value;
            string peak = FloatingPoint.ConvertDoubleToStringTrimmed(newValue, 4, units);
            string rms = FloatingPoint.ConvertDoubleToStringTrimmed(newValue / 2 / Math.Sqrt(2), 4, units);

            // Layout is value, units, three spaces, then the derived figure with units and " RMS"
            // in parentheses.
            string mergedString = String.Format("{0}{1}   ({2}{1} RMS)", peak, units, rms);
            // With autoRange the whole string is wrapped as the auto-range label followed by it in
            // parentheses.
            if (autoRange)
                return Resources.IDS_AUTORANGE + " (" + mergedString + ")";

            return mergedString;
        }

        /// <summary>
        /// Same auto-range wrapping as FormatSpan, around the plain unit-suffixed value.
        /// </summary>
        internal static string Format(double value, bool autoRange, string units)
        {
            string mergedString = Format(value, units);

            if (autoRange)
                return Resources.IDS_AUTORANGE + " (" + mergedString + ")";

            return mergedString;
        }

        internal static string Format(double value, string units)
        {
            return FloatingPoint.ConvertDoubleToStringTrimmed(value, 4, units) + units;
        }

        /// <summary>
        /// Appends one new line per non-null channel as indent, user name, colon, tab and sensor,
        /// using the IDS_NONE text when the sensor is empty; a null list returns the text
        /// unchanged.
        /// </summary>
        internal static string AddSensors(string formattedText, string tab, IReadOnlyList<IPWChannel>? channels)
        {
            string indent = INDENT;

            if (channels is null)
                return formattedText;

            foreach (IPWChannel? mChannel in channels)
            {
                if (mChannel is not null)
                {
                    formattedText += Environment.NewLine;

                    string value = string.IsNullOrEmpty(mChannel.Sensor) ? Resources.IDS_NONE : mChannel.Sensor;

                    formattedText += indent + mChannel.UserName + ":" + tab + value;
                }
            }

            return formattedText;
        }

        /// <summary>
        /// Prefixes the first line and every line after an Environment.NewLine with INDENT, so "A"
        /// + NewLine + "B" becomes "   A" + NewLine + "   B"; other line-break sequences are not
        /// indented.
        /// </summary>
        internal static string IndentEachLine(string statusDescription)
        {
            string indent = INDENT;

            if (string.IsNullOrEmpty(statusDescription))
                return statusDescription;

            return indent + statusDescription.Replace(Environment.NewLine, Environment.NewLine + indent);
        }

        /// <summary>
        /// Three spaces, shared by IndentEachLine and AddSensors.
        /// </summary>
        internal static string INDENT = "   ";

        /// <summary>
        /// The old wrapper is unhooked and released before the new method is stored, so handlers
        /// never remain on a collection this object no longer holds.
        /// </summary>
        internal virtual void SetMeasurementMethod(IPWMeasurementMethod? measurementMethod)
        {
            UnhookOptionalFormulas(_optionalFormulas);

            _optionalFormulas?.Dispose();

            _optionalFormulas = null;

            _measurementMethod = measurementMethod;

            // A wrapper is created only when both the method and its OptionalFormulas exist;
            // otherwise it stays null and the hook below does nothing.
            if ((_measurementMethod is not null) && (_measurementMethod.OptionalFormulas is not null))
                _optionalFormulas = new ReadOnlyObservableCollection<PWOptionalFormulas>(_measurementMethod.OptionalFormulas);

            HookOptionalFormulas(_optionalFormulas);
        }

        #region Const Strings

        /// <summary>
        /// These keys must match between GetObjectData and the serialization constructor.
        /// </summary>
        private const string serConfigSetupInfo = "ConfigSetup.ConfigSetupInfo";
        private const string serHardwareManager = "ConfigSetup.HardwareManager";
        private const string serHardwareProviderID = "ConfigSetup.HardwareProviderID";

        #endregion Const Strings

        #region Events

        /// <summary>
        /// Explicit interface event, backed by the private _disposing field below.
        /// </summary>
        event EventHandler? IPWDisposing.Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }

        private event EventHandler? _disposing;

        /// <summary>
        /// Raised at the start of disposal.
        /// </summary>
        private void NotifyDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        #endregion Events

        #region Helpers

        /// <summary>
        /// Only infos that implement INotifyPropertyChanged are listened to.
        /// </summary>
        private void HookConfigSetupInfo(ConfigSetupInfo configSetupInfo)
        {
            // Listen to changes in the configSetupInfo
            if (configSetupInfo is INotifyPropertyChanged notify)
                notify.PropertyChanged += OnConfigSetupInfoPropertyChanged;
        }

        /// <summary>
        /// Reads the current field, so it has to run before the field is cleared in
        /// DisposeInternal.
        /// </summary>
        private void UnhookConfigSetupInfo()
        {
            // Stop listening to changes in the configSetupInfo
            if (_configSetupInfo is INotifyPropertyChanged notify)
                notify.PropertyChanged -= OnConfigSetupInfoPropertyChanged;
        }

        /// <summary>
        /// ReadOnlyObservableCollection exposes CollectionChanged publicly only through
        /// INotifyCollectionChanged, which is why the cast is needed.
        /// </summary>
        private void HookOptionalFormulas(ReadOnlyObservableCollection<PWOptionalFormulas>? optionalFormulas)
        {
            // Listen to changes in the OptionalFormulas
            if (optionalFormulas is INotifyCollectionChanged notify)
                notify.CollectionChanged += OptionalFormulasCollectionChanged;
        }

        private void UnhookOptionalFormulas(ReadOnlyObservableCollection<PWOptionalFormulas>? optionalFormulas)
        {
            // Stop listening to changes in the OptionalFormulas
            if (optionalFormulas is INotifyCollectionChanged notify)
                notify.CollectionChanged -= OptionalFormulasCollectionChanged;
        }

        /// <summary>
        /// Only "Channels" and "Valid" are acted on; "Valid" is raised again from this object so
        /// binders watching the setup see it.
        /// </summary>
        private void OnConfigSetupInfoPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Channels":
                    ConfigSetupInfoChannelsChanged();
                    break;

                case "Valid":
                    NotifyPropertyChanged("Valid");
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Empty by default; derived setups override it to react to changes in the optional
        /// formulas.
        /// </summary>
        protected virtual void OptionalFormulasCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
        }

        #endregion Helpers
    }
}
