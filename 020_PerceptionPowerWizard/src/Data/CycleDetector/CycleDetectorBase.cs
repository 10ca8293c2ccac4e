/*
 * Builds and maintains the formula chain that detects cycles on a chosen source channel and
 * derives cycle-check and cycle-frequency signals from it. CreateFormulas turns the stored
 * settings into aliases, a hardware filter, a cycle detector, a cycle frequency and an average,
 * and keeps each resulting handle in a field. The property setters then push new values straight
 * into those live formulas through IPWUpdateValue, and DisposeFormulas releases them. The source
 * is held either as a resolved channel or, after loading, as a channel ID that AttachChannels
 * resolves through the hardware manager, which runs again whenever that manager's channel
 * collection changes. Settings persist through serialization and through the string dictionary
 * used by GetConfig and SetConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.CycleDetector
{
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase")]
    internal abstract class CycleDetectorBase : CycleProvider, IPWCycleDetector, ISerializable, IDeserializationCallback
    {
        private IPWChannel _source;
        /// <summary>
        /// Defaults for a newly built detector. A 500 Hz maximum fundamental gives a 1000 Hz filter
        /// cutoff and a 0.001 s holdoff in CreateFormulas. Deserialization applies its own defaults
        /// when a key is missing, and these can differ from the ones here.
        /// </summary>
        private double _cycles = 1, _level = 0, _hysteresisStatic = 1, _hysteresisDynamic = 5, _maxFundamentalFreq = 500;
        private bool _useHysteresisDynamic = true, _maxFundamentalFreq_Enabled = true, _timeout = true;
        /// <summary>
        /// Handles to the formula inputs made by CreateFormulas. They stay null until the formulas
        /// exist and are set back to null by DisposeFormulas, so each setter's cast to
        /// IPWUpdateValue yields null and skips the live update while there are no formulas.
        /// </summary>
        private IPWFormulaInput _cycle_source_alias, _cycle_detector_count, _cycle_detector_level, _cycle_detector_hysteresis_mode, _cycle_detector_hysteresis, _cycle_detector_holdoff;
        private IPWFormulaInput _cycle_detector_filter_type_alias, _cycle_detector_cutoff_frequency_alias, _cycle_detector_direction_alias, _cycle_detector_timeout_alias;
        private IPWFormulaInput _cycle_source_filt;
        private IPWFormulaInput _cycle_master, _cycle_check, _cycle_freq, _cycle_freq_avg;

        /// <summary>
        /// Channel ID read during deserialization or kept while no matching channel is available.
        /// AttachChannels clears it once the hardware manager returns a channel, so at most one of
        /// this and _source normally holds the reference.
        /// </summary>
        private IPWChannelID _loadedChannelSourceID;
        /// <summary>
        /// Formula input looked up by channel identifier in the dictionary passed to
        /// ReAttachChannels. It stands in for the source when only a loaded ID is known, and it
        /// alone is enough to make Valid true.
        /// </summary>
        private IPWFormulaInput _sourceFormula;

        //serialization data
        private const string serCycleDetectSource = "CycleDetector.Source";
        /// <summary>
        /// These keys are shared by the deserialization constructor and GetObjectData. Changing one
        /// means previously stored values under the old key fall back to the constructor's
        /// defaults.
        /// </summary>
        private const string serCycleDetectCycles = "CycleDetector.Cycles";
        private const string serCycleDetectLevel = "CycleDetector.Level";
        private const string serUseCycleDetectHysteresisDynamic = "CycleDetector.UseHysteresisDynamic";
        private const string serCycleDetectHysteresisStatic = "CycleDetector.HysteresisStatic";
        private const string serCycleDetectHysteresisDynamic = "CycleDetector.HysteresisDynamic";
        private const string serCycleDetectMaxFundamentalEnabled = "CycleDetector.MaxFundamentalEnabled";
        private const string serCycleDetectMaxFundamentalFrequency = "CycleDetector.MaxFundamentalFrequency";
        private const string serCycleDetectTimeout = "CycleDetector.Timeout";

        /// <summary>
        /// Subscribes to the hardware manager's channel collection, so that adding or removing
        /// channels re-runs AttachChannels. The hook is skipped when the parent chain yields no
        /// manager.
        /// </summary>
        public CycleDetectorBase(IPWCycleProviderManager parent, IPWCycleProviderInfo info) : base(parent, info)
        {
            HookPowerWizardHardwareManager(GetHardwareManager());
        }

        /// <summary>
        /// Sets the unit and colour of every stored formula input and then defers to the base
        /// class. Each field is dereferenced without a null check, so this must run only after
        /// CreateFormulas has assigned them all, as CreateFormulas itself does.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            string sourceUOM = _source?.Units;

            // Hysteresis is expressed in percent in dynamic mode and in the source's own units in
            // static mode.
            string hysUOM = sourceUOM;

            if (_useHysteresisDynamic)
                hysUOM = "%";

            _cycle_source_alias.SetOperationProperties(sourceUOM, true, PowerWizardColors.CYCLE_SOURCE);
            _cycle_detector_count.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_level.SetOperationProperties(sourceUOM, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_hysteresis_mode.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_hysteresis.SetOperationProperties(hysUOM, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_holdoff.SetOperationProperties("s", true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_filter_type_alias.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_cutoff_frequency_alias.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_direction_alias.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_detector_timeout_alias.SetOperationProperties("s", true, PowerWizardColors.CYCLE_SETTING);

            _cycle_source_filt.SetOperationProperties(sourceUOM, true, PowerWizardColors.CYCLE_SOURCE);
            _cycle_master.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycle_check.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);
            _cycle_freq.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);

            // The averaged frequency takes its properties from _cycle_freq, so it is assigned
            // after _cycle_freq has its own.
            _cycle_freq_avg.CopyOperationProperties(_cycle_freq);

            //let base do the last update
            base.UpdateOperationProperties();
        }

        /// <summary>
        /// Emits the cycle formulas in a fixed order: parameter aliases, the filtered source, the
        /// cycle master, then the frequency derived from it. The cycle master is returned, while
        /// the cycle check and the cycle frequency are passed out. Later inputs are built from
        /// earlier ones, so the order of steps cannot change. The helper is disposed at the end of
        /// the using block, which is why its operations are copied into a new list.
        /// </summary>
        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                //see if we really want the cycle frequency
                bool use_FH = _maxFundamentalFreq_Enabled;
                double max_FH = _maxFundamentalFreq;

                // The cutoff is twice the maximum fundamental, regardless of whether the limit is
                // enabled. For example, 500 Hz gives 1000 Hz, while NaN or a non-positive value
                // gives 0.
                double cycle_cutoff = (double.IsNaN(max_FH) || max_FH <= 0) ? 0 : max_FH * 2;//it's * 2 due to nyquist's rule
                double filterType = use_FH ? 1 : 0;
                // The holdoff is the period of the cutoff frequency, and it applies only when the
                // limit is enabled and positive. For example, 500 Hz gives 1 / 1000 = 0.001 s;
                // when the limit is disabled the holdoff is 0.
                double holoff = (use_FH && (!double.IsNaN(max_FH) && max_FH > 0)) ? 1 / (max_FH * 2) : 0;//it's * 2 due to nyquist's rule
                double direction = 0;
                double timeout = _timeout ? 1 : 0;

                //define our cycle params
                /// -Cycle_count = Cycles {count}
                /// -Cycle_level = Level
                /// -Cycle_hyst_mode = UseHysteresisDynamic
                /// -Cycle_hyst = Hysteresis
                /// -Cycle_holdoff = 1/(2*cycle_cutoff) if UseHysteresisDynamic, else 0
                /// *-Cycle_filter_type = 1
                /// *-Cycle_cutoff_frequency = 2*information->_MaxFundamentalFreq
                /// *-Cycle_source_filt = HWFilter(source, Cycle_filter_type, Cycle_cutoff_frequency))
                /// *-Cycle_direction = 0
                /// *-Cycle_timeout = 1
                formulaHelper.AddRegionStart("Cycle Parameters");
                formulaHelper.AddComment("Defining cycle parameters");

                // The source alias uses the live channel when one is attached, and also when no
                // loaded ID exists, in which case it is built from a null input. When only a
                // loaded ID exists, it uses the formula found by ReAttachChannels instead. If
                // neither applies, the field keeps whatever it held before.
                if (_source != null || _loadedChannelSourceID == null)
                {
                    _cycle_source_alias = formulaHelper.AddAlias(Identifier + ".Cycle_source", Identifier, _source as IPWFormulaInput);
                }
                else if (_sourceFormula != null)
                {
                    _cycle_source_alias = formulaHelper.AddAlias(Identifier + ".Cycle_source", Identifier, _sourceFormula);
                }

                _cycle_detector_count = formulaHelper.AddAlias(Identifier + ".Cycle_count", Identifier, _cycles);
                _cycle_detector_level = formulaHelper.AddAlias(Identifier + ".Cycle_level", Identifier, _level);

                // The mode is passed to the formula as a number: 1 means dynamic and 0 means
                // static.
                int hysMode = 0;
                if (_useHysteresisDynamic)
                    hysMode = 1;

                _cycle_detector_hysteresis_mode = formulaHelper.AddAlias(Identifier + ".Cycle_hyst_mode", Identifier, (double)hysMode);

                // Only the hysteresis value for the active mode goes into the single Cycle_hyst
                // alias. The UseHysteresisDynamic setter swaps the value when the mode changes.
                if (_useHysteresisDynamic)
                {
                    _cycle_detector_hysteresis = formulaHelper.AddAlias(Identifier + ".Cycle_hyst", Identifier, _hysteresisDynamic);                    
                }
                else
                {
                    _cycle_detector_hysteresis = formulaHelper.AddAlias(Identifier + ".Cycle_hyst", Identifier, _hysteresisStatic);                    
                }

                _cycle_detector_holdoff = formulaHelper.AddAlias(Identifier + ".Cycle_holdoff", Identifier, holoff);

                _cycle_detector_filter_type_alias = formulaHelper.AddAlias(Identifier + ".Cycle_filter_type", Identifier, filterType);

                _cycle_detector_cutoff_frequency_alias = formulaHelper.AddAlias(Identifier + ".Cycle_cutoff_frequency", Identifier, cycle_cutoff);

                _cycle_detector_direction_alias = formulaHelper.AddAlias(Identifier + ".Cycle_direction", Identifier, direction);

                _cycle_detector_timeout_alias = formulaHelper.AddAlias(Identifier + ".Cycle_timeout", Identifier, timeout);

                // The filtered source is what the cycle detector reads. Its filter type and cutoff
                // come from the aliases above, so MaxFundamentalFreq changes reach it through
                // those aliases.
                _cycle_source_filt = formulaHelper.AddHWFilter(Identifier + ".Cycle_source_filt", Identifier, _cycle_source_alias, _cycle_detector_filter_type_alias, _cycle_detector_cutoff_frequency_alias);

                formulaHelper.AddComment("End of cycle parameters");
                formulaHelper.AddRegionEnd("Cycle Parameters");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                //now define the cycle calculations
                formulaHelper.AddRegionStart("Cycle computation and Cycle check");

                //do our CYCLE DETECTION, uses *-Cycle_source_filt
                formulaHelper.AddComment("START of Computing the CYCLE MASTER");
                _cycle_master = formulaHelper.AddCycleDetector(Identifier + c_CycleMaster, Identifier, _cycle_source_filt, _cycle_detector_count, _cycle_detector_level, _cycle_detector_hysteresis, _cycle_detector_holdoff, _cycle_detector_direction_alias, _cycle_detector_timeout_alias, _cycle_detector_hysteresis_mode);
                formulaHelper.AddComment("END of Computing the CYCLE MASTER");

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                //check for cycle frequency
                formulaHelper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");

                // The cycle check is the frequency computed from the cycle master, so the cycle
                // master must be created first.
                _cycle_check = formulaHelper.AddCycleFrequency(Identifier + c_CycleCheck, Identifier, _cycle_master);

                //add frequency
                _cycle_freq = formulaHelper.AddAlias(Identifier + c_CycleFrequency, Identifier, _cycle_check);

                // Averaging uses the diagram's time, sample-count and skip inputs, each of which
                // is null when no diagram is set.
                _cycle_freq_avg = formulaHelper.AddAverageMean(_cycle_freq, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);

                formulaHelper.AddComment("END of Computing the CYCLE CHECK");
                formulaHelper.AddRegionEnd("Cycle computation and Cycle check");

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                //update properties
                UpdateOperationProperties();

                _cycle_master.SignalType = PWSignalType.Cycle_Master;
                _cycle_check.SignalType = PWSignalType.Cycle_Check;
                _cycle_freq.SignalType = PWSignalType.Cycle_Freq;
                // The average is the only result guarded for null before its signal type is set.
                if (_cycle_freq_avg != null)
                    _cycle_freq_avg.SignalType = PWSignalType.Cycle_Freq;

                operations = new List<IPWFormulaOperation>(formulaHelper.Operations);

                cycleCheck = _cycle_check;
                cycleFreq = _cycle_freq;
                return _cycle_master;
            }
        }
        
        /// <summary>
        /// True when either a resolved channel or a formula from the configuration dictionary
        /// provides the source.
        /// </summary>
        protected override bool Valid
        {
            get
            {
                if (_source == null && _sourceFormula == null)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Builds a new list on each read and adds the missing-source message whenever no resolved
        /// channel is attached.
        /// </summary>
        protected override IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                List<string> invalidReasons = new List<string>();
                if (_source == null)
                    invalidReasons.Add(Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE);
                return invalidReasons;
            }
        }

        #region Config methods
        /// <summary>
        /// Writes the provider name and five settings (Cycles, Level, both hysteresis values and
        /// the mode) under keys prefixed with "IPWCycleProvider". A null dictionary is replaced by
        /// a new one, which is why the parameter is passed by ref.
        /// </summary>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
                config = new Dictionary<string, string>();

            string CycleProviderName = "IPWCycleProvider";
            config.SetValue(CycleProviderName, ((IPWCycleProvider)this).Information.Name);

            config.SetValue(CycleProviderName + ".Cycles", Cycles);
            config.SetValue(CycleProviderName + ".Level", Level);
            config.SetValue(CycleProviderName + ".HysteresisDynamic", HysteresisDynamic);
            config.SetValue(CycleProviderName + ".HysteresisStatic", HysteresisStatic);
            config.SetValue(CycleProviderName + ".UseHysteresisDynamic", UseHysteresisDynamic);
        }

        /// <summary>
        /// Reads back only the five keys written by GetConfig, and each is applied only when
        /// present. The values go through the property setters, so live formulas and change
        /// notifications are updated. A value that fails to parse falls back to the current
        /// setting.
        /// </summary>
        public override void SetConfig(ref Dictionary<string, string> config)
        {
            string CycleProviderName = "IPWCycleProvider.";
            string key = string.Empty;

            key = CycleProviderName + "Cycles";
            if (config.ContainsKey(key))
                Cycles = config.GetDouble(key, Cycles);

            key = CycleProviderName + "Level";
            if (config.ContainsKey(key))
                Level = config.GetDouble(key, Level);

            key = CycleProviderName + "HysteresisDynamic";
            if (config.ContainsKey(key))
                HysteresisDynamic = config.GetDouble(key, HysteresisDynamic);

            key = CycleProviderName + "HysteresisStatic";
            if (config.ContainsKey(key))
                HysteresisStatic = config.GetDouble(key, HysteresisStatic);

            key = CycleProviderName + "UseHysteresisDynamic";
            if (config.ContainsKey(key))
                UseHysteresisDynamic = config.GetBoolean(key, UseHysteresisDynamic);
        }
        #endregion

        /// <summary>
        /// When disposing, releases the loaded ID, unsubscribes from both the hardware manager and
        /// the source channel, and drops the channel before the base class runs its own disposal.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _loadedChannelSourceID?.Dispose();
                _loadedChannelSourceID = null;

                UnhookPowerWizardHardwareManager(GetHardwareManager());

                //remove events
                ((_source as INotifyPropertyChanged)).UnhookPropertyChanged(OnSourcePropertyChanged);
                _source = null;
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Disposes each formula input and nulls its field. After that, the setters find no
        /// IPWUpdateValue to push into, and CreateFormulas can rebuild the inputs from scratch.
        /// </summary>
        internal override void DisposeFormulas()
        {
            _cycle_source_alias?.Dispose();
            _cycle_detector_count?.Dispose();
            _cycle_detector_level?.Dispose();
            _cycle_detector_hysteresis_mode?.Dispose();
            _cycle_detector_hysteresis?.Dispose();
            _cycle_detector_holdoff?.Dispose();
            _cycle_detector_filter_type_alias?.Dispose();
            _cycle_detector_cutoff_frequency_alias?.Dispose();
            _cycle_detector_direction_alias?.Dispose();
            _cycle_detector_timeout_alias?.Dispose();
            _cycle_source_filt?.Dispose();
            _cycle_master?.Dispose();
            _cycle_check?.Dispose();
            _cycle_freq?.Dispose();
            _cycle_freq_avg?.Dispose();

            _cycle_source_alias = null;
            _cycle_detector_count = null;
            _cycle_detector_level = null;
            _cycle_detector_hysteresis_mode = null;
            _cycle_detector_hysteresis = null;
            _cycle_detector_holdoff = null;
            _cycle_detector_filter_type_alias = null;
            _cycle_detector_cutoff_frequency_alias = null;
            _cycle_detector_direction_alias = null;
            _cycle_detector_timeout_alias = null;
            _cycle_source_filt = null;
            _cycle_master = null;
            _cycle_check = null;
            _cycle_freq = null;
            _cycle_freq_avg = null;
        }

        #region Event handlers
        /// <summary>
        /// Only a change to the channel's Span refreshes the units and colours. Other property
        /// changes on the source are ignored.
        /// </summary>
        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWVoltageChannel.Span):
                    UpdateOperationProperties();
                    break;
            }
        }
        #endregion
        #region IDeserializableCallback members

        /// <summary>
        /// Runs once the object graph has been restored. The deserialization constructor does not
        /// hook the hardware manager, so the hook happens here, and the saved channel ID is then
        /// resolved. Nothing happens if the object is already disposed or being disposed.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (IsDisposed || IsDisposing)
                return;

            OnDeserialization();

            //hook PW's HardreManager channel collection changes
            HookPowerWizardHardwareManager(GetHardwareManager());

            AttachChannels();
        }
        #endregion

        #region Serialization
        /// <summary>
        /// The channel ID is read before the settings so that AttachChannels can resolve it later.
        /// When a key is absent, these defaults apply: 0.5 cycles, level 0, dynamic mode, both
        /// hysteresis values 0, the limit disabled at 500 Hz, and timeout on.
        /// </summary>
        protected CycleDetectorBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Load channels ID first. This will import to the right target when hook up event handler completes
            _loadedChannelSourceID = SerializationHelper.GetValue(info, serCycleDetectSource, (IPWChannelID)null);

            // Now copy settings data
            _cycles = SerializationHelper.GetValue(info, serCycleDetectCycles, 0.5);
            _level = SerializationHelper.GetValue(info, serCycleDetectLevel, 0.0);
            _useHysteresisDynamic = SerializationHelper.GetValue(info, serUseCycleDetectHysteresisDynamic, true);
            _hysteresisStatic = SerializationHelper.GetValue(info, serCycleDetectHysteresisStatic, 0.0);
            _hysteresisDynamic = SerializationHelper.GetValue(info, serCycleDetectHysteresisDynamic, 0.0);
            _maxFundamentalFreq_Enabled = SerializationHelper.GetValue(info, serCycleDetectMaxFundamentalEnabled, false);
            _maxFundamentalFreq = SerializationHelper.GetValue(info, serCycleDetectMaxFundamentalFrequency, 500.0);
            _timeout = SerializationHelper.GetValue(info, serCycleDetectTimeout, true);
        }

        /// <summary>
        /// The explicit interface member forwards to the overridable method, so derived classes
        /// extend what gets written.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            /// With properly implemented serialization, _source will always be null, and _loadedChannelSourceID will have the object we want for serialization
            info.AddValue(serCycleDetectSource, _source?.Identification ?? _loadedChannelSourceID, typeof(IPWChannelID));
            info.AddValue(serCycleDetectCycles, _cycles);
            info.AddValue(serCycleDetectLevel, _level);
            info.AddValue(serUseCycleDetectHysteresisDynamic, _useHysteresisDynamic);
            info.AddValue(serCycleDetectHysteresisStatic, _hysteresisStatic);
            info.AddValue(serCycleDetectHysteresisDynamic, _hysteresisDynamic);
            info.AddValue(serCycleDetectMaxFundamentalEnabled, _maxFundamentalFreq_Enabled);
            info.AddValue(serCycleDetectMaxFundamentalFrequency, _maxFundamentalFreq);
            info.AddValue(serCycleDetectTimeout, _timeout);
        }
        #endregion
        #region Formula helpers
        /// <summary>
        /// Resets the formula source and then looks up the loaded ID's identifier in the given
        /// dictionary. Nothing is found when the ID is null because the channel is already
        /// resolved, or when the dictionary is null.
        /// </summary>
        private void AttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            _sourceFormula = null;

            //Lookup the source if loaded from a config
            if (_loadedChannelSourceID != null && channelConfig != null)
            {
                string id = _loadedChannelSourceID.Identifier;
                if (channelConfig.ContainsKey(id))
                {
                    _sourceFormula = channelConfig[id];
                }
            }
        }

        /// <summary>
        /// Re-resolves the source from scratch. A live channel is first converted back to its ID
        /// and dropped, and that ID is then looked up in the hardware manager. If the channel is no
        /// longer present, the ID is kept for a later attempt. Source and Valid notifications fire
        /// only when their values actually change, and the property-changed handler is moved to the
        /// new channel.
        /// </summary>
        private void AttachChannels()
        {
            bool oldValid = Valid;
            IPWChannel oldChannel = _source;

            //remove events
            ((_source as INotifyPropertyChanged)).UnhookPropertyChanged(OnSourcePropertyChanged);
            if (_source != null)
            {
                // Keeping the ID lets the lookup below find the same channel again, or remember it
                // if the channel has vanished.
                _loadedChannelSourceID = _source?.Identification;
                _source = null;
            }

            //Lookup the source if loaded from a config
            if (_loadedChannelSourceID != null)
            {
                _source = GetChannelFromSourceID(_loadedChannelSourceID);
                if (_source != null)
                    _loadedChannelSourceID = null;
            }

            //only if this is different do we update
            if (oldChannel != _source)
            {
                NotifyPropertyChanged(nameof(Source));
            }

            bool newValid = Valid;
            if (oldValid != newValid)
                NotifyPropertyChanged(nameof(Valid));

            //add events
            ((_source as INotifyPropertyChanged)).HookPropertyChanged(OnSourcePropertyChanged);
        }

        /// <summary>
        /// Returns null when the ID is null or when no hardware manager is reachable, instead of
        /// throwing.
        /// </summary>
        private IPWChannel GetChannelFromSourceID(IPWChannelID id)
        {
            if (id == null)
                return null;

            IPWHardwareManager hwMgr = GetHardwareManager();
            if (hwMgr == null)
                return null;

            return hwMgr.GetChannelFromID(id);
        }

        private IPWHardwareManager GetHardwareManager()
        {
            // The hardware manager is reached through two levels of parents, and any missing level
            // yields null.
            return Parent?.Parent?.PowerWizardHardwareManager;
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            System.Collections.Specialized.INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels;
            if (channels != null)
                channels.CollectionChanged += OnHardwareManagerChannelCollectionChanged;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            System.Collections.Specialized.INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels;
            if (channels != null)
                channels.CollectionChanged -= OnHardwareManagerChannelCollectionChanged;
        }

        private void OnHardwareManagerChannelCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //basicly if a channel get changed, re-attach
            AttachChannels();
        }

        #endregion

        #region IPWCycleDetector Members
        IPWChannel IPWCycleDetector.Source => Source;

        double IPWCycleDetector.Cycles { get => Cycles; set => Cycles = value; }
        double IPWCycleDetector.Level { get => Level; set => Level = value; }
        bool IPWCycleDetector.UseHysteresisDynamic { get => UseHysteresisDynamic; set => UseHysteresisDynamic = value; }
        double IPWCycleDetector.HysteresisDynamic { get => HysteresisDynamic; set => HysteresisDynamic = value; }
        double IPWCycleDetector.HysteresisStatic { get => HysteresisStatic; set => HysteresisStatic = value; }
        bool IPWCycleDetector.MaxFundamentalFreq_Enabled { get => MaxFundamentalFreq_Enabled; set => MaxFundamentalFreq_Enabled = value; }
        double IPWCycleDetector.MaxFundamentalFreq { get => MaxFundamentalFreq; set => MaxFundamentalFreq = value; }
        bool IPWCycleDetector.Timeout { get => Timeout; set => Timeout = value; }


        /// <summary>
        /// Looks up the formula by the currently held ID first, so a formula is only found while
        /// the channel is still unresolved. The channel is then re-resolved against the hardware
        /// manager.
        /// </summary>
        void IPWCycleDetector.ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            AttachChannels(channelConfig);

            //Channel not valid anymore
            AttachChannels();
        }
        #endregion

        #region Property updaters

        /// <summary>
        /// The source channel 
        /// </summary>
        protected IPWChannel Source
        {
            get
            {
                return _source;
            }
            // Swaps the property-changed subscription from the old channel to the new one and
            // notifies only on a real change. Valid is compared before and after, because a null
            // channel can invalidate the detector.
            set
            {
                bool oldValid = Valid;

                if (value != _source)
                {
                    //remove events
                    ((_source as INotifyPropertyChanged)).UnhookPropertyChanged(OnSourcePropertyChanged);

                    //update
                    _source = value;

                    //add events
                    ((_source as INotifyPropertyChanged)).HookPropertyChanged(OnSourcePropertyChanged);

                    NotifyPropertyChanged(nameof(Source));
                }

                bool newValid = Valid;
                if (oldValid != newValid)
                    NotifyPropertyChanged(nameof(Valid));
            }
        }

        /// <summary>
        /// The count propert for the Cycle detector.
        /// </summary>
        protected double Cycles
        {
            get
            {
                return _cycles;
            }
            // Each setter ignores an unchanged value. Otherwise it stores the value, pushes it
            // into the matching live alias when formulas exist, and raises a notification. For
            // example, setting 2 updates Cycle_count to 2 without rebuilding the formulas.
            set
            {
                if (value != _cycles)
                {
                    _cycles = value;

                    IPWUpdateValue i = _cycle_detector_count as IPWUpdateValue;
                    i?.Update(_cycles);

                    NotifyPropertyChanged(nameof(Cycles));
                }
            }
        }

        /// <summary>
        /// The level property for the Cycle detector.
        /// </summary>
        protected double Level
        {
            get
            {
                return _level;
            }
            set
            {
                if (value != _level)
                {
                    _level = value;

                    IPWUpdateValue i = _cycle_detector_level as IPWUpdateValue;
                    i?.Update(_level);

                    NotifyPropertyChanged(nameof(Level));
                }
            }
        }

        protected bool UseHysteresisDynamic
        {
            get
            {
                return _useHysteresisDynamic;
            }
            // Updates the mode alias to 1 or 0 and loads the matching hysteresis value into
            // Cycle_hyst. Both updates are skipped when the mode alias is not an IPWUpdateValue.
            // Units are then refreshed, because the hysteresis unit switches between percent and
            // the source's units.
            set
            {
                if (value != _useHysteresisDynamic)
                {
                    _useHysteresisDynamic = value;

                    IPWUpdateValue i = _cycle_detector_hysteresis_mode as IPWUpdateValue;
                    if (i != null)
                    {
                        double updateVal = 0;
                        if (_useHysteresisDynamic)
                            updateVal = 1;

                        i.Update(updateVal);

                        i = _cycle_detector_hysteresis as IPWUpdateValue;
                        if (_useHysteresisDynamic)
                            i?.Update(_hysteresisDynamic);
                        else
                            i?.Update(_hysteresisStatic);
                    }

                    UpdateOperationProperties();
                    NotifyPropertyChanged(nameof(UseHysteresisDynamic));
                }
            }
        }

        protected double HysteresisDynamic
        {
            get
            {
                return _hysteresisDynamic;
            }
            set
            {
                if (value != _hysteresisDynamic)
                {
                    _hysteresisDynamic = value;

                    // Pushed into the live alias only while dynamic mode is active. Otherwise the
                    // UseHysteresisDynamic setter pushes it when the mode is toggled.
                    IPWUpdateValue i = _cycle_detector_hysteresis as IPWUpdateValue;
                    if (_useHysteresisDynamic)
                        i?.Update(_hysteresisDynamic);

                    NotifyPropertyChanged(nameof(HysteresisDynamic));
                }
            }
        }

        protected double HysteresisStatic
        {
            get
            {
                return _hysteresisStatic;
            }
            set
            {
                if (value != _hysteresisStatic)
                {
                    _hysteresisStatic = value;

                    // Same as HysteresisDynamic: pushed only while static mode is active.
                    IPWUpdateValue i = _cycle_detector_hysteresis as IPWUpdateValue;
                    if (!_useHysteresisDynamic)
                        i?.Update(_hysteresisStatic);

                    NotifyPropertyChanged(nameof(HysteresisStatic));
                }
            }
        }

        protected bool MaxFundamentalFreq_Enabled
        {
            get
            {
                return _maxFundamentalFreq_Enabled;
            }
            // Toggles the filter type between 1 and 0 and recomputes the holdoff. The cutoff stays
            // the same because it does not depend on this flag. For example, enabling the limit at
            // 500 Hz sets the holdoff to 0.001 s, and disabling it sets the holdoff to 0.
            set
            {
                if (value != _maxFundamentalFreq_Enabled)
                {
                    _maxFundamentalFreq_Enabled = value;

                    IPWUpdateValue i = _cycle_detector_filter_type_alias as IPWUpdateValue;
                    if (i != null)
                    {
                        double updateVal = _maxFundamentalFreq_Enabled ? 1 : 0;
                        i.Update(updateVal);
                    }

                    i = _cycle_detector_holdoff as IPWUpdateValue;
                    if (i != null)
                    {
                        double holdoff = (value && (!double.IsNaN(_maxFundamentalFreq) && _maxFundamentalFreq > 0)) ? 1 / (_maxFundamentalFreq * 2) : 0;

                        i.Update(holdoff);
                    }

                    NotifyPropertyChanged(nameof(MaxFundamentalFreq_Enabled));
                }
            }
        }

        protected double MaxFundamentalFreq
        {
            get
            {
                return _maxFundamentalFreq;
            }
            set
            {
                double newVal = value;
                // A non-positive input is stored as double.Epsilon, so the stored frequency stays
                // above zero.
                if (value <= 0)
                    newVal = double.Epsilon;

                if (newVal != _maxFundamentalFreq)
                {
                    _maxFundamentalFreq = newVal;

                    IPWUpdateValue i = _cycle_detector_cutoff_frequency_alias as IPWUpdateValue; 
                    if (i != null)
                    {
                        // The cutoff is recomputed the same way as in CreateFormulas. For example,
                        // 250 Hz gives 500 Hz.
                        double updateVal = (double.IsNaN(_maxFundamentalFreq) || _maxFundamentalFreq <= 0) ? 0 : _maxFundamentalFreq * 2;/// -Cycle_cutoff_frequency = 2*information->_MaxFundamentalFreq
                        i.Update(updateVal);
                    }

                    i = _cycle_detector_holdoff as IPWUpdateValue;
                    if (i != null)
                    {
                        // The holdoff is recomputed only while the limit is enabled. For example,
                        // 250 Hz gives 1 / 500 = 0.002 s; when the limit is disabled the holdoff
                        // is 0.
                        double holdoff = (!_maxFundamentalFreq_Enabled || double.IsNaN(_maxFundamentalFreq) || _maxFundamentalFreq <= 0) ? 0 : 1 / (_maxFundamentalFreq * 2);

                        i.Update(holdoff);
                    }

                    NotifyPropertyChanged(nameof(MaxFundamentalFreq));
                }
            }
        }

        protected bool Timeout
        {
            get
            {
                return _timeout;
            }
            // Pushes 1 or 0 into the timeout alias when formulas exist.
            set
            {
                if (value != _timeout)
                {
                    _timeout = value;

                    IPWUpdateValue i = _cycle_detector_timeout_alias as IPWUpdateValue;
                    if (i != null)
                    {
                        double updateVal = _timeout ? 1 : 0;
                        i.Update(updateVal);
                    }

                    NotifyPropertyChanged(nameof(Timeout));
                }
            }
        }

        #endregion

        #region Setup description
        /// <summary>
        /// Builds a tab-separated, line-per-setting report through the interface view of this
        /// object. With no source attached, the name and user name concatenate as empty, so the
        /// source line shows " ()". Hysteresis is shown with the value and unit of the active mode,
        /// and the maximum fundamental is shown only when enabled.
        /// </summary>
        protected override string GetSetupDescription()
        {
            //  Cycle Detector settings
            // 
            string report = string.Empty;
            string separatorTab = "\t";
            // Add the common parts
            IPWCycleDetector cycle_detector = this;
            report += Resources.IDS_CYCLEDETECTOR_TYPE + ":" + separatorTab + Resources.IDS_CYCLEDETECTOR;

            string source = cycle_detector?.Source?.Name + " (" + cycle_detector?.Source?.UserName + ")";
            string uom = cycle_detector?.Source?.Units;

            report += System.Environment.NewLine;
            report += Resources.IDS_CYCLEDETECTOR_SOURCE + ":" + separatorTab + source;

            report += System.Environment.NewLine;
            report += Resources.IDS_CYCLEDETECTOR_CYCLES + ":" + separatorTab + cycle_detector.Cycles;

            report += System.Environment.NewLine;
            report += Resources.IDS_CYCLEDETECTOR_LEVEL + ":" + separatorTab + ConfigSetup.Format(cycle_detector.Level, uom);

            string hysUOM = cycle_detector.UseHysteresisDynamic ? "%" : uom;
            double hysVal = cycle_detector.UseHysteresisDynamic ? cycle_detector.HysteresisDynamic : cycle_detector.HysteresisStatic;

            report += System.Environment.NewLine;
            report += Resources.IDS_CYCLEDETECTOR_HYSTERESIS + ":" + separatorTab + ConfigSetup.Format(hysVal, hysUOM);

            string setupStr = Resources.IDS_DISABLED;
            if (cycle_detector.MaxFundamentalFreq_Enabled)
            {
                setupStr = ConfigSetup.Format(cycle_detector.MaxFundamentalFreq, "Hz") ?? "";
            }

            report += System.Environment.NewLine;
            report += Resources.IDS_CYCLEDETECTOR_MAXFUNDAMENTALFREQUENCY + ":" + separatorTab + setupStr;

            setupStr = cycle_detector.Timeout ? Resources.IDS_ENABLED : Resources.IDS_DISABLED;

            report += System.Environment.NewLine;
            report += Resources.IDS_CYCLEDETECTOR_TIMEOUT + ":" + separatorTab + setupStr;

            return report;
        }
        #endregion
    }
}
