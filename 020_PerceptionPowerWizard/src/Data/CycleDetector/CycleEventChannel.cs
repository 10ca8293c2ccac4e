/*
 * Cycle provider that turns the events of one hardware channel into cycles and builds the formula
 * chain for them. Parameter aliases feed a cycle-event formula, the cycle master. The master's
 * frequency is the cycle check, which is aliased as the cycle frequency and averaged. The source
 * is held either as a live channel or, after loading or once the channel disappears, only by its
 * identification. Changes to the hardware channel list call ReAttachChannels to find the channel
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Cycle provider on the events of a channel (an event bit, a line-frequency signal): every
    /// Cycles events make a cycle (CycleEvent). Its formulas are the source alias and parameters,
    /// the cycle master, the cycle check (frequency of the cycles), the frequency and, when the
    /// formulas are averaged, its mean.
    /// </summary>
    [Serializable]
    internal class CycleEventChannel : CycleProvider, IPWCycleEventChannel, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Serialization keys. Renaming them makes earlier saved data unreadable under the new
        /// names.
        /// </summary>
        private const string serSource = "CycleEvent.Source";
        private const string serCycles = "CycleEvent.Cycles";
        private const string serTimeout = "CycleEvent.Timeout";

        /// <summary>
        /// _source is the live channel. _loadedSourceID holds its identification while no live
        /// channel is attached: it is set by deserialization or by ReAttachSource and cleared
        /// whenever Source is assigned.
        /// </summary>
        private IPWChannel _source;
        private IPWChannelID _loadedSourceID;
        /// <summary>
        /// Number of source events per cycle; the default is 1.
        /// </summary>
        private double _cycles = 1;
        /// <summary>
        /// Kept as a bool but passed to the formulas as 1 or 0.
        /// </summary>
        private bool _timeout = true;
        /// <summary>
        /// Formula inputs created by CreateFormulas and set to null by DisposeFormulas.
        /// UpdateOperationProperties dereferences each of them, so it needs them to exist.
        /// </summary>
        private IPWFormulaInput _sourceAlias, _count, _holdOff, _direction, _timeoutAlias;
        private IPWFormulaInput _cycleMaster, _cycleCheck, _cycleFreq, _cycleFreqAvg;

        public CycleEventChannel(IPWCycleProviderManager parent, IPWCycleProviderInfo info) : base(parent, info)
        {
            // Subscribes to the hardware channel list at construction. If the parent chain has no
            // hardware manager yet, nothing is subscribed.
            HookHardwareManager();
        }

        protected CycleEventChannel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Only the identification is read here. The live channel is looked up afterwards in
            // OnDeserialization.
            _loadedSourceID = SerializationHelper.GetValue(info, serSource, (IPWChannelID)null);
            _cycles = SerializationHelper.GetValue(info, serCycles, 1.0);
            _timeout = SerializationHelper.GetValue(info, serTimeout, true);
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // A provider that is already disposed or being disposed neither subscribes nor
            // reattaches.
            if (IsDisposed || IsDisposing)
            {
                return;
            }
            // Runs the base class callback first. It then subscribes to the channel list and turns
            // _loadedSourceID into a live channel, work that needs the deserialized object graph
            // to be complete.
            OnDeserialization();
            HookHardwareManager();
            ((IPWCycleEvent)this).ReAttachChannels();
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Forwards to the virtual override so subclasses can add their own values.
            GetObjectData(info, context);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Saves the live channel's identification, or the loaded one when no channel was
            // found. This way a source that isn't attached still survives a save.
            info.AddValue(serSource, _source?.Identification ?? _loadedSourceID, typeof(IPWChannelID));
            info.AddValue(serCycles, _cycles);
            info.AddValue(serTimeout, _timeout);
        }

        #region Source

        /// <summary>
        /// Null when the provider has no manager, or that manager has no parent.
        /// </summary>
        protected IPWHardwareManager HardwareManager => Parent?.Parent?.PowerWizardHardwareManager;

        /// <summary>
        /// The channel whose events make the cycles.
        /// </summary>
        protected IPWChannel Source
        {
            get => _source;
            set
            {
                // Assigning the same reference raises no events.
                if (_source == value)
                {
                    return;
                }
                // Validity depends only on _source, so it is compared before and after. For
                // example, going from null to a channel raises both Source and Valid, while
                // swapping one channel for another raises only Source.
                bool oldValid = Valid;
                (_source as INotifyPropertyChanged).UnhookPropertyChanged(OnSourcePropertyChanged);
                // Unsubscribed from the old channel before the swap and subscribed to the new one
                // after it, so only the current source reports property changes here.
                _source = value;
                // A source assigned explicitly replaces any pending loaded identification.
                _loadedSourceID = null;
                (_source as INotifyPropertyChanged).HookPropertyChanged(OnSourcePropertyChanged);
                NotifyPropertyChanged(nameof(IPWCycleEvent.Source));
                if (oldValid != Valid)
                {
                    NotifyPropertyChanged(nameof(IPWCycleProvider.Valid));
                }
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Units matter, because the source alias shows the channel's units.
            if (e.PropertyName == nameof(IPWChannel.Units))
            {
                UpdateOperationProperties();
            }
        }

        private void HookHardwareManager()
        {
            if (HardwareManager?.Channels is INotifyCollectionChanged channels)
            {
                // The handler is removed before it is added, so repeated calls from the
                // constructor and deserialization leave exactly one subscription.
                channels.CollectionChanged -= OnHardwareChannelsChanged;
                channels.CollectionChanged += OnHardwareChannelsChanged;
            }
        }

        private void UnhookHardwareManager()
        {
            if (HardwareManager?.Channels is INotifyCollectionChanged channels)
            {
                channels.CollectionChanged -= OnHardwareChannelsChanged;
            }
        }

        private void OnHardwareChannelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ((IPWCycleEvent)this).ReAttachChannels();
        }

        /// <summary>
        /// Finds the source again: a loaded source by its identification, a source that went away
        /// is kept by its identification until it comes back.
        /// </summary>
        protected virtual void ReAttachSource()
        {
            IPWHardwareManager manager = HardwareManager;
            // A live source that is no longer in the hardware list is reduced to its
            // identification. Assigning null clears _loadedSourceID, which is why the id is stored
            // after that assignment.
            if (_source != null && manager?.Channels != null && !manager.Channels.Contains(_source))
            {
                IPWChannelID id = _source.Identification;
                Source = null;
                _loadedSourceID = id;
            }
            // With no live source, the identification is looked up. If it isn't found, the id
            // stays for the next change of the channel list.
            if (_source == null && _loadedSourceID != null)
            {
                IPWChannel channel = manager?.GetChannelFromID(_loadedSourceID);
                if (channel != null)
                {
                    Source = channel;
                }
            }
        }

        #endregion

        #region Formulas

        /// <summary>
        /// Builds the formulas in a fixed order, each later one referring to earlier ones: the
        /// parameter aliases, the cycle master on them, the cycle check as the master's frequency,
        /// the frequency alias and its average. It returns the master and hands out the check, the
        /// frequency and a copy of every operation the helper created.
        /// </summary>
        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                formulaHelper.AddRegionStart("Cycle Parameters");
                formulaHelper.AddComment("Defining cycle parameters");
                // Source as IPWFormulaInput is null when there is no source, or when the channel
                // is not a formula input.
                _sourceAlias = formulaHelper.AddAlias(Identifier + ".Cycle_source", Identifier, Source as IPWFormulaInput);
                _count = formulaHelper.AddAlias(Identifier + ".Cycle_count", Identifier, _cycles);
                // Hold-off and direction are fixed at 0. Only the count and the timeout follow the
                // fields.
                _holdOff = formulaHelper.AddAlias(Identifier + ".Cycle_holdoff", Identifier, 0d);
                _direction = formulaHelper.AddAlias(Identifier + ".Cycle_direction", Identifier, 0d);
                // The timeout becomes 1 or 0, the same mapping the Timeout setter uses.
                _timeoutAlias = formulaHelper.AddAlias(Identifier + ".Cycle_timeout", Identifier, _timeout ? 1d : 0d);
                formulaHelper.AddComment("End of cycle parameters");
                formulaHelper.AddRegionEnd("Cycle Parameters");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                formulaHelper.AddRegionStart("Cycle computation and Cycle check");
                formulaHelper.AddComment("START of Computing the CYCLE MASTER");
                _cycleMaster = formulaHelper.AddCycleEvent(Identifier + c_CycleMaster, Identifier, _sourceAlias, _count, _holdOff, _direction, _timeoutAlias);
                formulaHelper.AddComment("END of Computing the CYCLE MASTER");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
                formulaHelper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");
                _cycleCheck = formulaHelper.AddCycleFrequency(Identifier + c_CycleCheck, Identifier, _cycleMaster);
                _cycleFreq = formulaHelper.AddAlias(Identifier + c_CycleFrequency, Identifier, _cycleCheck);
                // Averaging uses the diagram's time, sample and skip inputs. Without a diagram,
                // nulls are passed.
                _cycleFreqAvg = formulaHelper.AddAverageMean(_cycleFreq, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                formulaHelper.AddComment("END of Computing the CYCLE CHECK");
                formulaHelper.AddRegionEnd("Cycle computation and Cycle check");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Runs only after all inputs exist, because it sets properties on every one of
                // them.
                UpdateOperationProperties();

                if (_cycleMaster != null)
                {
                    // The averaged frequency gets the same signal type as the plain frequency.
                    _cycleMaster.SignalType = PWSignalType.Cycle_Master;
                }
                if (_cycleCheck != null)
                {
                    _cycleCheck.SignalType = PWSignalType.Cycle_Check;
                }
                if (_cycleFreq != null)
                {
                    _cycleFreq.SignalType = PWSignalType.Cycle_Freq;
                }
                if (_cycleFreqAvg != null)
                {
                    _cycleFreqAvg.SignalType = PWSignalType.Cycle_Freq;
                }

                // The operations are copied before the using block disposes the helper.
                operations = new List<IPWFormulaOperation>(formulaHelper.Operations);
                cycleCheck = _cycleCheck;
                cycleFreq = _cycleFreq;
                return _cycleMaster;
            }
        }

        /// <summary>
        /// Sets each input's unit and colour. The source alias takes the channel's units, hold-off
        /// and timeout are in seconds, and the check and frequency are in Hz. The average copies
        /// the frequency's properties, so it must come after _cycleFreq.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            _sourceAlias.SetOperationProperties(_source?.Units, true, PowerWizardColors.CYCLE_SOURCE);
            _count.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _holdOff.SetOperationProperties("s", true, PowerWizardColors.CYCLE_SETTING);
            _direction.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _timeoutAlias.SetOperationProperties("s", true, PowerWizardColors.CYCLE_SETTING);
            _cycleMaster.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycleCheck.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);
            _cycleFreq.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);
            _cycleFreqAvg.CopyOperationProperties(_cycleFreq);
            base.UpdateOperationProperties();
        }

        internal override void DisposeFormulas()
        {
            // Disposes every input that exists and then sets all of them to null, so a later
            // CreateFormulas starts from nothing.
            foreach (IPWFormulaInput input in new[] { _sourceAlias, _count, _holdOff, _direction, _timeoutAlias, _cycleMaster, _cycleCheck, _cycleFreq, _cycleFreqAvg })
            {
                input?.Dispose();
            }
            _sourceAlias = _count = _holdOff = _direction = _timeoutAlias = null;
            _cycleMaster = _cycleCheck = _cycleFreq = _cycleFreqAvg = null;
        }

        #endregion

        /// <summary>
        /// Valid only with a live channel; a pending loaded identification doesn't count.
        /// </summary>
        protected override bool Valid => _source != null;

        protected override IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                // Empty when valid. Otherwise it holds the single no-source reason.
                List<string> reasons = new List<string>();
                if (_source == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE);
                }
                return reasons;
            }
        }

        public override void GetConfig(ref Dictionary<string, string> config)
        {
            // A null dictionary is replaced by a new one, which the caller gets back through ref.
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }
            // The name is stored under the bare prefix. The other keys add a dot, giving
            // IPWCycleProvider.Cycles and IPWCycleProvider.Timeout, which matches SetConfig's
            // prefix. The source is not part of the config.
            string prefix = "IPWCycleProvider";
            config.SetValue(prefix, ((IPWCycleProvider)this).Information?.Name);
            config.SetValue(prefix + ".Cycles", _cycles);
            config.SetValue(prefix + ".Timeout", _timeout);
        }

        public override void SetConfig(ref Dictionary<string, string> config)
        {
            string prefix = "IPWCycleProvider.";
            if (config == null)
            {
                return;
            }
            // Only keys that are present are applied. Values go through the interface setters, so
            // the aliases update and change events fire.
            if (config.ContainsKey(prefix + "Cycles"))
            {
                ((IPWCycleEvent)this).Cycles = config.GetDouble(prefix + "Cycles", _cycles);
            }
            if (config.ContainsKey(prefix + "Timeout"))
            {
                ((IPWCycleEvent)this).Timeout = config.GetBoolean(prefix + "Timeout", _timeout);
            }
        }

        protected virtual string TypeDescription => Resources.IDS_CYCLEEVENT_CHANNEL_NAME;

        protected override string GetSetupDescription()
        {
            // Each line of the report is a label, a colon, a tab and a value. A missing source
            // shows as an empty name followed by " ()".
            string tab = "\t";
            string report = Resources.IDS_CYCLEDETECTOR_TYPE + ":" + tab + TypeDescription;
            report += Environment.NewLine + Resources.IDS_CYCLEDETECTOR_SOURCE + ":" + tab + _source?.Name + " (" + _source?.UserName + ")";
            report += Environment.NewLine + Resources.IDS_CYCLEDETECTOR_CYCLES + ":" + tab + _cycles;
            report += Environment.NewLine + Resources.IDS_CYCLEDETECTOR_TIMEOUT + ":" + tab + (_timeout ? Resources.IDS_ENABLED : Resources.IDS_DISABLED);
            return report;
        }

        #region IPWCycleEvent

        /// <summary>
        /// Both interfaces expose the same Source, but only IPWCycleEventChannel can set it.
        /// </summary>
        IPWChannel IPWCycleEvent.Source => Source;

        IPWChannel IPWCycleEventChannel.Source
        {
            get => Source;
            set => Source = value;
        }

        double IPWCycleEvent.Cycles
        {
            get => _cycles;
            set
            {
                // An equal value is ignored. Otherwise the count alias is updated too, if the
                // formulas exist.
                if (_cycles != value)
                {
                    _cycles = value;
                    (_count as IPWUpdateValue)?.Update(value);
                    NotifyPropertyChanged(nameof(IPWCycleEvent.Cycles));
                }
            }
        }

        bool IPWCycleEvent.Timeout
        {
            get => _timeout;
            set
            {
                // An equal value is ignored. Otherwise the alias receives 1 or 0, as in
                // CreateFormulas.
                if (_timeout != value)
                {
                    _timeout = value;
                    (_timeoutAlias as IPWUpdateValue)?.Update(value ? 1 : 0);
                    NotifyPropertyChanged(nameof(IPWCycleEvent.Timeout));
                }
            }
        }

        void IPWCycleEvent.ReAttachChannels()
        {
            // The source is the only channel this provider reattaches.
            ReAttachSource();
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from the channel list and the source, and drops the channel, before
                // the base class disposes.
                UnhookHardwareManager();
                (_source as INotifyPropertyChanged).UnhookPropertyChanged(OnSourcePropertyChanged);
                _source = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
