/*
 * A voltage-and-current channel that can also act as a temperature data source. While the
 * underlying channel is enabled and in one of the two temperature signal-conditioner modes, it
 * reports itself as an enabled raw temperature provider in use. In that state, StartProviding
 * opens a min/max subscription on the channel's data source name. The subscription's data-added
 * events are re-raised as this channel's DataAdded. Data and sample-step queries go through that
 * subscription. StopProviding releases it. When the channel is not in temperature mode, the
 * provider members report unknown, empty or disabled values.
 */
using System.Drawing;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.Synchronizer;
using Perception.RTFormulaDatabase;
using Perception.Core.Extensions;
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.StandardFunctions;
using Perception.Common;
namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    internal class TALBEVIOVoltageCurrentTemperatureChannel : TALBEVIOVoltageAndCurrentChannel, IPWDataProvider, IPWDataNotifier, ISourceNamesProvider
    {
        /// <summary>
        /// Creates the min/max subscriptions; made once in the constructor.
        /// </summary>
        private ISubscriptionFactory _subscriptionFactory;
        /// <summary>
        /// Non-null only between a successful StartProviding and the next StopProviding.
        /// </summary>
        private IMinMaxSubscription _subscription;
        /// <summary>
        /// The doubled sample interval from the first successful segment lookup; it is cleared when
        /// a new subscription starts.
        /// </summary>
        private double? _cachedXStep;

        public TALBEVIOVoltageCurrentTemperatureChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor) : base(channel, provider, capaRestrictor)
        {
            _subscriptionFactory = new SubscriptionFactory();
        }

        /// <summary>
        /// Temperature mode makes the channel count as in use even when the base class says it is
        /// not.
        /// </summary>
        protected override bool InUse
        {
            get
            {
                if (base.InUse) return true;
                return TemperatureMode;
            }
        }

        protected override void OnCommonSettingsChanged(object sender, CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled)
        {
            base.OnCommonSettingsChanged(sender, mask, mode, storageEnabled, name, primaryColor, secondaryColor, userNote1, userNote2, userNote3, userNote4, samplingEnabled);

            // SignalType depends on both the conditioner mode and sampling enabled, so it is
            // raised once for each of the two bits that is set, twice if both are set.
            if ((mask & CtrlChannelSettingItem.ctrlChannelSettingItemSignalConditionerMode) != 0)
                NotifyPropertyChanged(nameof(SignalType));

            if ((mask & CtrlChannelSettingItem.SamplingEnabled) != 0)
                NotifyPropertyChanged(nameof(SignalType));
        }

        #region IPWDataProvider

        DataProviderProperties IPWDataProvider.Properties
        {
            get { return Properties; }
            set { Properties = value; }
        }

        string IPWDataProvider.ID
        {
            // Null when the channel has no identification.
            get { return (this as IPWChannel).Identification?.Identifier; }
        }

        string IPWDataProvider.Name
        {
            get 
            {
                // Outside temperature mode the provider has no real name, and the fixed text shown
                // here is returned.
                if (TemperatureMode) 
                    return this.GetDataSourceName();

                return "N/A";
            }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                if (TemperatureMode) 
                    return "Temperature";
                return string.Empty;
            }
            // The group name is derived from the mode, so assigned values are ignored.
            set { }
        }

        PWDataType IPWDataProvider.DataType
        {
            get 
            {
                if (TemperatureMode) 
                    return PWDataType.Raw;
                return PWDataType.Unknown;
            }
        }
        PWSignalType IPWDataProvider.SignalType
        {
            get 
            { 
                if (TemperatureMode) return PWSignalType.Temperature;
                return PWSignalType.Unknown;
            }
        }

        bool IPWDataProvider.Enabled
        {
            get
            {
                return TemperatureMode;
            }
        }

        Color IPWDataProvider.Color
        {
            get
            {
                // With no underlying channel the colour falls back to red; otherwise the stored
                // primary colour is read as an OLE colour value.
                if (_channel == null) return Color.Red;
                return ColorTranslator.FromOle((int)PrimaryColor);
            }
        }

        string IPWDataProvider.Units
        {
            get
            {
                return (this as IPWChannel).Units;
            }
        }

        double IPWDataProvider.DisplayFrom
        {
            get
            {
                // Fallback range when there is no underlying channel: from 10 to -10.
                if (_channel == null) return 10.0;
                return RangeFrom;
            }
        }
        double IPWDataProvider.DisplayTo
        {
            get
            {
                if (_channel == null) return -10.0;
                return RangeTo;
            }
        }

        /// <summary>
        /// Outputs stay null, NaN and null unless a subscription exists and returns a valid result.
        /// Only the first sample array is copied. The step is doubled, as in GetXStep; for example,
        /// an XStep of 0.001 gives 0.002.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
            var retVal = _subscription?.Data(new Section(startTime, endTime));
            if (retVal != null && retVal.Valid)
            {
                values = retVal.CopySamples(0);
                xStep = retVal.XStep * 2;
                triggerTimes = retVal.CopyTriggerTimes();
            }                
        }
        /// <summary>
        /// Unlike the overload above, the result is not checked for validity. When there is no
        /// subscription or no result, trigger times is an empty array, not null.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            triggerTimes = new double[0];

            var retVal = _subscription?.DataWithTimes(new Section(startTime, endTime));
            if (retVal != null)
            {
                values = retVal.CopySamples(0);
                times = retVal.CopyTimes(0);
                triggerTimes = retVal.CopyTriggerTimes();
            }

        }

        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            // Once cached, the value is returned for any time range until a new subscription
            // clears it.
            if (_cachedXStep != null) return _cachedXStep.Value;

            double retVal = double.NaN;
            
            var segment = _subscription?.Segment(new Section(startTime, endTime));
            if (segment != null)
            {
                // For example, a sample interval of 0.0005 gives a step of 0.001. No value is
                // cached while no subscription or segment exists, so the next call tries again.
                retVal = segment.SampleInterval * 2;
                _cachedXStep = retVal;
            }

            return retVal;
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.Low; }
        }

        string IPWDataProvider.NumberFormatting { get; set; }

        #endregion

        #region IPWDataNotifier

        private Interfaces.DataAddedEventHandler _dataAdded;
        protected void NotifyDataAdded(double startTime, double endTime)
        {
            _dataAdded?.Invoke(this, startTime, endTime);
        }

        event Interfaces.DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { _dataAdded += value; }
            remove { _dataAdded -= value; }
        }
        /// <summary>
        /// Each guard returns silently: not allowed, not in temperature mode, already subscribed,
        /// or no data source name. Repeated calls therefore never stack subscriptions.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {

            if (!(this as IPWDataNotifier).ProvidingAllowed) return;

            if (!(this as IPWDataProvider).Enabled)
                return;

            if (_subscription != null)
                return;
            var dataSourceName = GetDataSourceName();
            if (string.IsNullOrEmpty(dataSourceName))
                return;
            _subscription = _subscriptionFactory?.SubscribeMinMax(dataSourceName, string.Empty, 20, 0.1, 0.1, 1000);
            if (_subscription == null)
                return;
            // A new subscription may have a different sample step, so the cached one is discarded.
            _cachedXStep = null;

            // Hooked before Start, so notifications from the started subscription reach the
            // handler.
            _subscription.DataAdded += OnSubscription_DataAdded;
            _subscription.Start();
        }

        void IPWDataNotifier.StopProviding()
        {
            // A subscription made earlier is released even if temperature mode was switched off
            // before stopping.
            if (_subscription == null)
                return;
            // Unhook, stop, dispose, then null, so that a later StartProviding can subscribe
            // again.
            _subscription.DataAdded -= OnSubscription_DataAdded;
            _subscription.Stop();
            DisposeExtensions.Dispose(_subscription);
            _subscription = null;
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            get { return true; }
        }

        /// <summary>
        /// Re-raises the subscription's data-added section as this channel's own event, passing its
        /// start and end times.
        /// </summary>
        private void OnSubscription_DataAdded(object sender, Section section)
        {
            NotifyDataAdded(section.Start, section.End);
        }

        internal bool TemperatureMode
        {
            get
            {
                // A disabled channel is never in temperature mode, whatever its conditioner mode
                // is.
                if (_channel != null)
                {
                    bool enabled = _channel.Enabled;
                    if (!enabled) return false;
                    if (_channel.SignalConditionerMode == CtrlChannelSignalConditionerMode.ctrlChannelSignalConditionerModeTemperature
                        || _channel.SignalConditionerMode == CtrlChannelSignalConditionerMode.ctrlChannelSignalConditionerModeTempStrainVoltage)
                        return true;
                }
                return false;
            }
        }

        #endregion IPWDataNotifier

        /// <summary>
        /// The name in the recording that contains the normalized measurement values.
        /// </summary>
        string ISourceNamesProvider.RealTimeFormulaSourceName
        {
            get { return GetRealTimeFormulaSourceName(); }
        }

        /// <summary>
        /// The name in the recording that contains the min and max measurement values for this channel.
        /// </summary>
        string ISourceNamesProvider.DataSourceName
        {
            get { return GetDataSourceName(); }
        }

        private string GetRealTimeFormulaSourceName()
        {
            // Empty when the underlying channel does not implement ISourceNamesProvider.
            var channel = _channel as ISourceNamesProvider;
            return channel == null ? string.Empty : channel.RealTimeFormulaSourceName;
        }

        private string GetDataSourceName()
        {
            // An empty result here makes StartProviding do nothing and gives the provider an empty
            // name in temperature mode.
            var channel = _channel as ISourceNamesProvider;
            return channel == null ? string.Empty : channel.DataSourceName;
        }
    }

}
