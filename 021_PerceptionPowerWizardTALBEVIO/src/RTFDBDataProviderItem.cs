/*
 * Exposes a real-time formula as a data provider. It follows an attached RTFormula, re-raises the
 * formula's property changes under its own property names, and reads data through a min/max
 * subscription. After Formula is set, StartProviding opens the subscription and forwards each
 * added section as a DataAdded event. Sample, step and cycle-time reads all go through that
 * subscription and return null, empty or NaN while none is open. StopProviding or disposal closes
 * it, and the derived classes in this document add only their expression text.
 */
using System;
using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.Core.Property;
using System.Drawing;
using System.ComponentModel;
using Perception.Core.Extensions;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Synchronizer;
namespace Perception.PowerWizard.TALBEVIO
{
    internal abstract class RTFDBDataProviderItem : RTFDBItem, IPWDataProvider, IPWDataNotifier, ISourceNamesProvider, IPWCycleTimeProvider
    {
        /// <summary>
        /// The subscription factory comes from the parent and may be null, in which case
        /// StartProviding does nothing. The provider properties are built with the identifier
        /// formed from the current group and name.
        /// </summary>
        public RTFDBDataProviderItem(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
            _subscriptionFactory = Parent?.SubscriptionFactory;
            _properties = new DataProviderProperties(Identifier);
        }

        #region IPWDataNotifier members

        /// <summary>
        /// Raises DataAdded with the time range of the new data, and does nothing when no handler
        /// is attached.
        /// </summary>
        protected void NotifyDataAdded(double startTime, double endTime)
        {
            _dataAdded?.Invoke(this, startTime, endTime);
        }

        /// <summary>
        /// Handlers are kept in a private delegate so NotifyDataAdded can invoke them and disposal
        /// can clear them directly.
        /// </summary>
        event Interfaces.DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add
            {
                _dataAdded += value;
            }
            remove
            {
                _dataAdded -= value;
            }
        }

        /// <summary>
        /// Opens a subscription only when three things hold: the result type allows it, no
        /// subscription is open yet, and the formula yields a data source name. A repeated call is
        /// therefore a no-op.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
            if (!(this as IPWDataNotifier).ProvidingAllowed)
                return;

            if (_subscription != null)
                return;
            var dataSource = GetDataSourceName();
            if (string.IsNullOrEmpty(dataSource))
                return;
            // The cached sample step is dropped so GetXStep measures it again from the new
            // subscription.
            _cachedXStep = null;

            // A null factory or a null result leaves the item without a subscription, and the
            // method returns before hooking anything.
            _subscription = _subscriptionFactory?.SubscribeMinMax(dataSource, string.Empty, 20, 0.1, 0.1, 1000);
            if (_subscription == null)
                return;

            // The handler is attached before Start so sections reported once the subscription runs
            // reach NotifyDataAdded.
            _subscription.DataAdded += OnSubscription_DataAdded;
            _subscription.Start();

        }

        void IPWDataNotifier.StopProviding()
        {
            // The field is cleared before the old subscription is detached, stopped and disposed,
            // so a second call finds null and returns at once.
            var localSub = _subscription;
            _subscription = null;

            if (localSub == null)
                return;

            localSub.DataAdded -= OnSubscription_DataAdded;
            localSub.Stop();
            localSub.Dispose();
            localSub = null;
        }

        /// <summary>
        /// Every result type is allowed except the two string types. With no formula the type is
        /// null, which differs from both, so providing is allowed.
        /// </summary>
        bool IPWDataNotifier.ProvidingAllowed
        {
            get
            {
                CtrlRTFormulaDBResultType? resultType = Formula?.ResultType;

                return (resultType != CtrlRTFormulaDBResultType.XValueString && resultType != CtrlRTFormulaDBResultType.String);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Maps formula property names to this item's property names; for example, a StorageEnabled
        /// change is reported as SignalType. Other names are ignored.
        /// </summary>
        private void formula_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(RTFormula.Name):
                    base.NotifyPropertyChanged("Name");
                    break;
                case nameof(RTFormula.StorageEnabled):
                    base.NotifyPropertyChanged("SignalType");
                    break;
                case nameof(RTFormula.Units):
                    base.NotifyPropertyChanged("Units");
                    break;
                case nameof(RTFormula.PrimaryColor):
                    base.NotifyPropertyChanged("Color");
                    break;
                case nameof(RTFormula.LowerValue):
                    base.NotifyPropertyChanged("DisplayFrom");
                    break;
                case nameof(RTFormula.UpperValue):
                    base.NotifyPropertyChanged("DisplayTo");
                    break;
                case nameof(RTFormula.ResultType):
                    // The cached data type is refreshed before the notification so listeners
                    // reading DataType see the new type.
                    _cachedDataType = GetDataType();
                    base.NotifyPropertyChanged("SignalType");
                    break;
                case nameof(RTFormula.NumberFormatting):
                    base.NotifyPropertyChanged("NumberFormatting");
                    break;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Returns Unknown when no formula is attached.
        /// </summary>
        private PWDataType GetDataType()
        {
            var f = this.Formula;
            return f != null ? ConvertToPowerWizardType(f.ResultType) : PWDataType.Unknown;
        }
        /// <summary>
        /// Built as the group name, an underscore, then the name without its group prefix. For
        /// example, group "G" and name "G.A.B" give "G_A.B".
        /// </summary>
        private string Identifier
        {
            get
            {
                return $"{GroupName}_{RemoveGroupName(Name, GroupName)}";
            }
        }
        private void OnSubscription_DataAdded(object sender, Section section)
        {
            NotifyDataAdded(section.Start, section.End);
        }
        /// <summary>
        /// Strips a leading "group." prefix; if the prefix does not match, keeps only the part
        /// after the last dot. For example, "G.A.B" gives "A.B" with group "G" and "B" with group
        /// "H". A name without dots comes back whole, and a null or empty name gives an empty
        /// string.
        /// </summary>
        private string RemoveGroupName(string fullName, string groupName)
        {
            if (string.IsNullOrEmpty(fullName))
                return string.Empty;

            if (!string.IsNullOrEmpty(groupName) && fullName.StartsWith($"{groupName}."))
            {
                return fullName.Remove(0, groupName.Length + 1);
            }
            else
            {
                char[] dot = { '.' };
                var splitName = fullName.Split(dot);
                if (splitName.Length > 0)
                    return splitName[splitName.Length - 1];
            }

            return fullName;
        }
        #endregion
        #region Overridden Methods

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // The handler is unhooked and an open subscription stopped only on explicit
                // disposal; the finalizer path only drops the reference.
                PropertyChanged.UnhookPropertyChanged(_formula, formula_PropertyChanged);
                (this as IPWDataNotifier).StopProviding();

                // Clearing the delegate releases every DataAdded handler held by this item.
                this._dataAdded = null;
            }

            _formula = null;

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Copies the current Identifier into the provider properties, which otherwise keep the ID
        /// set at construction.
        /// </summary>
        protected override void UpdateID()
        {
            _properties.ID = Identifier;
        }

        #endregion

        #region Interceptors
        internal override string Units
        {
            get
            {
                return base.Units;
            }
            set
            {
                // The base value is stored first, then written to the formula only when it
                // differs, so an equal value causes no write.
                base.Units = value;

                var formulaVal = this.Formula;
                if (formulaVal != null && formulaVal.Units != value)
                {
                    formulaVal.Units = value;
                }
            }
        }

        internal override double ScalingFactor
        {
            get
            {
                return base.ScalingFactor;
            }
            set
            {
                // The scaling factor is stored on the formula as its RangeMultiplier, again
                // written only when it differs.
                base.ScalingFactor = value;
                var formulaVal = this.Formula;
                if (formulaVal != null && formulaVal.RangeMultiplier != value)
                {
                    formulaVal.RangeMultiplier = value;
                }
            }
        }

        #endregion


        /// <summary>
        /// Returns empty when FormulaName is empty or no formula is attached; otherwise returns the
        /// formula's own real-time source name.
        /// </summary>
        internal string GetRealTimeFormulaSourceName()
        {
            if (string.IsNullOrEmpty(this.FormulaName))
            {
                return string.Empty;
            }

            ISourceNamesProvider sourceProvider = Formula;

            return sourceProvider != null ? sourceProvider.RealTimeFormulaSourceName : string.Empty;
        }

        /// <summary>
        /// Same rule as above but for the data source name. StartProviding needs this value to be
        /// non-empty before it subscribes.
        /// </summary>
        internal string GetDataSourceName()
        {
            if (string.IsNullOrEmpty(this.FormulaName))
            {
                return string.Empty;
            }

            ISourceNamesProvider sourceProvider = Formula;

            return (sourceProvider != null ? sourceProvider.DataSourceName : string.Empty);
        }

        /// <summary>
        /// Boolean and constant-logic results map to Calculated_sync, and floating-point results
        /// map to Calculated_async. Every other type, including both string types, falls to
        /// Unknown.
        /// </summary>
        internal static PWDataType ConvertToPowerWizardType(CtrlRTFormulaDBResultType resultType)
        {
            switch (resultType) 
            {
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousBooleanValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_BooleanTimeOut:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableBooleanValue: case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantLogicScalar:
                    return PWDataType.Calculated_sync;

                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue: case CtrlRTFormulaDBResultType.RTFormulaDBResultType_ConstantFloatingPointScalar:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_IntegrableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_DifferentiableFloatingPointValue:
                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MaximumFloatingPointValue: case CtrlRTFormulaDBResultType.RTFormulaDBResultType_MinimumFloatingPointValue:
                    return PWDataType.Calculated_async;

                case CtrlRTFormulaDBResultType.RTFormulaDBResultType_Unknown:
                default:
                    return PWDataType.Unknown;
            }
        }
        #region IPWDataProvider Members

        /// <summary>
        /// Computed fresh on each read, while Properties.ID changes only through the constructor
        /// and UpdateID.
        /// </summary>
        string IPWDataProvider.ID
        {
            get { return Identifier; }
        }

        string IPWDataProvider.Name
        {
            get { return Name; }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                return GroupName;
            }
            set
            {
                GroupName = value;
            }
        }

        string ISourceNamesProvider.RealTimeFormulaSourceName
        {
            get
            {
                return GetRealTimeFormulaSourceName();
            }
        }

        string ISourceNamesProvider.DataSourceName
        {
            get
            {
                return GetDataSourceName();
            }
        }

        /// <summary>
        /// Computed on first read and cached afterwards. The Formula setter and a ResultType change
        /// refresh the cache.
        /// </summary>
        PWDataType IPWDataProvider.DataType
        {
            get
            {
                if (_cachedDataType.HasValue)
                    return _cachedDataType.Value;
                _cachedDataType = GetDataType();
                return _cachedDataType.Value;
            }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get
            {
                return SignalType;
            }
        }

        /// <summary>
        /// False when no formula is attached; otherwise follows StorageEnabled.
        /// </summary>
        bool IPWDataProvider.Enabled
        {
            get
            {
                var f = this.Formula;
                return f != null && f.StorageEnabled;
            }
        }

        /// <summary>
        /// Without a formula the fallbacks are red, empty units, and the full double range for the
        /// display limits.
        /// </summary>
        Color IPWDataProvider.Color
        {
            get
            {
                var f = this.Formula;
                return f != null ? f.PrimaryColor : Color.Red;
            }
        }

        string IPWDataProvider.Units
        {
            get
            {
                var f = this.Formula;
                return f != null ? f.Units : String.Empty;
            }
        }

        double IPWDataProvider.DisplayFrom
        {
            get
            {
                var f = this.Formula;
                return f != null ? f.LowerValue : Double.MinValue;
            }
        }

        double IPWDataProvider.DisplayTo
        {
            get 
            {
                var f = this.Formula;
                return f != null ? f.UpperValue : Double.MaxValue;
            }
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.None; }
        }

        /// <summary>
        /// The outputs stay null, NaN and null when no subscription is open or the returned data is
        /// not valid.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = Double.NaN;
            triggerTimes = null;
            var d = _subscription?.Data(new Section(startTime, endTime));
            if (d != null && d.Valid)
            {
                values = d.CopySamples(0);
                // The step is reported as twice XStep, the same doubling GetXStep applies to
                // SampleInterval.
                xStep = d.XStep * 2;
                triggerTimes = d.CopyTriggerTimes();
            }
        }

        /// <summary>
        /// Unlike the other overload, trigger times start as an empty array rather than null, and
        /// the segment is not checked for validity. With no subscription, values and times stay
        /// null.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            triggerTimes = new double[0];

            AsyncDataSegment seg = _subscription?.DataWithTimes(new Section(startTime, endTime, triggerTimes));
            if (seg != null)
            {
                values = seg.CopySamples(0);
                times = seg.CopyTimes(0);
                triggerTimes = seg.CopyTriggerTimes();
            }
        }

        /// <summary>
        /// Returns the cached step once one has been measured. A NaN result, which occurs when no
        /// segment is available, is not cached, so later calls try again. Only StartProviding
        /// clears the cache, so other time ranges reuse the first measured step.
        /// </summary>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            if (_cachedXStep.HasValue)
                return _cachedXStep.Value;

            double xStep = Double.NaN;
            var d = _subscription?.Segment(new Section(startTime, endTime));
            if (d != null)
            {
                xStep = d.SampleInterval * 2;
                _cachedXStep = xStep;
            }

            return xStep;
        }
        
        /// <summary>
        /// Reads give an empty string and writes are dropped when no formula is attached.
        /// </summary>
        string IPWDataProvider.NumberFormatting
        {
            get
            {
                var f = this.Formula;
                if (f == null) return string.Empty;
                return f.NumberFormatting;
            }
            set
            {
                var f = this.Formula;
                if (f == null) return;

                f.NumberFormatting = value;
            }
        }

        DataProviderProperties IPWDataProvider.Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                _properties = value;
            }
        }
        #endregion
        
        internal RTFormula Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the old formula's handler is
                // unhooked before the field changes, so only the current formula drives
                // notifications. The data type is then recomputed, giving Unknown for null.
                if (_formula != value)
                {
                    PropertyChanged.UnhookPropertyChanged(_formula, formula_PropertyChanged);
                    _formula = value;
                    _cachedDataType = GetDataType();
                    PropertyChanged.HookPropertyChanged(_formula, formula_PropertyChanged);
                }
            }
        }

        #region IPWCycleTimeProvider

        /// <summary>
        /// Only for floating-point results. Scans the sample times from newest back to find the latest one
        /// not after end, then uses the sample before it as start.
        /// </summary>
        void IPWCycleTimeProvider.GetLastCycleTime(ref double start, ref double end)
        {
            // Reads _cachedDataType directly, so the type must already have been filled by the
            // Formula setter, DataType or a ResultType change. Otherwise start and end stay
            // unchanged.
            if (_cachedDataType == PWDataType.Calculated_async)
            {
                AsyncDataSegment seg = _subscription?.DataWithTimes(new Section(start, end));
                if (seg != null)
                {
                    double[] triggerTimes = seg.CopyTimes(0);
                    if (triggerTimes.Length != 0)
                    {
                        // With times 1, 2, 3, 4 and end 3.5, time 4 is skipped, 3 becomes end and
                        // 2 becomes start. A NaN end takes the newest time. If only the first time
                        // qualifies, end becomes that time and start keeps its passed value. If no
                        // time qualifies, both stay unchanged.
                        for (int i = triggerTimes.Length - 1; i >= 0; i--)
                        {
                            double triggerEnd = triggerTimes[i];
                            if (Double.IsNaN(end) || !(triggerEnd > end))
                            {
                                end = triggerEnd;
                                if (i > 0)
                                {
                                    start = triggerTimes[i - 1];
                                    break;
                                }
                            }
                        }

                    }
                }
            }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Taken from the parent at construction; null means no subscription can ever be opened.
        /// </summary>
        private ISubscriptionFactory _subscriptionFactory;
        /// <summary>
        /// Non-null only between a successful StartProviding and the next StopProviding.
        /// </summary>
        private IMinMaxSubscription _subscription;

        private RTFormula _formula;

        /// <summary>
        /// Sample step measured by GetXStep, cleared by each StartProviding.
        /// </summary>
        private double? _cachedXStep;
        /// <summary>
        /// Null until first computed, and read directly by GetLastCycleTime.
        /// </summary>
        private PWDataType? _cachedDataType;

        private DataProviderProperties _properties;

        /// <summary>
        /// Holds the handlers of the explicit DataAdded event and is cleared on disposal.
        /// </summary>
        private Interfaces.DataAddedEventHandler _dataAdded;
        #endregion
    }
}
