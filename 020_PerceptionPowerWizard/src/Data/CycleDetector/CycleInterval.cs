/*
 * Defines a cycle provider that splits time into fixed intervals of Interval seconds.
 * CreateFormulas builds a formula chain in a fixed order. An interval alias feeds the cycle
 * master, and the master feeds a cycle-frequency formula used as the cycle check. An alias of that
 * check gives the cycle frequency, and a running mean of the frequency uses the diagram's
 * averaging inputs. The five formula inputs are kept in fields, so changing Interval only pushes
 * the new value into the existing alias. DisposeFormulas releases the inputs and clears the
 * fields. GetConfig and SetConfig exchange the interval through a string dictionary, and the
 * interval is also serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Cycle provider that cuts fixed time intervals (CycleInterval): a cycle every Interval
    /// seconds, with its cycle check, frequency and averaged frequency like the other providers.
    /// </summary>
    [Serializable]
    internal class CycleInterval : CycleProvider, IPWCycleInterval, ISerializable
    {
        /// <summary>
        /// Serialization key for the interval in seconds.
        /// </summary>
        private const string serInterval = "CycleInterval.Interval";

        /// <summary>
        /// Default interval of one second; Valid requires it to be above zero.
        /// </summary>
        private double _interval = 1.0;
        /// <summary>
        /// Null until CreateFormulas runs and again after DisposeFormulas.
        /// </summary>
        private IPWFormulaInput _intervalAlias, _cycleMaster, _cycleCheck, _cycleFreq, _cycleFreqAvg;

        public CycleInterval(IPWCycleProviderManager parent, IPWCycleProviderInfo info) : base(parent, info)
        {
        }

        protected CycleInterval(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Falls back to one second when the key is absent.
            _interval = SerializationHelper.GetValue(info, serInterval, 1.0);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(serInterval, _interval);
        }

        double IPWCycleInterval.Interval
        {
            get => _interval;
            set
            {
                if (_interval != value)
                {
                    // Valid is captured first, so a change across zero is reported. For example,
                    // going from 1.0 to 0 raises a Valid change, while going from 1.0 to 2.0 does
                    // not.
                    bool oldValid = Valid;
                    _interval = value;
                    (_intervalAlias as IPWUpdateValue)?.Update(value);
                    // Before formulas exist the alias is null and only the field changes;
                    // afterwards the running alias takes the new value without the chain being
                    // rebuilt.
                    NotifyPropertyChanged(nameof(IPWCycleInterval.Interval));
                    if (oldValid != Valid)
                    {
                        NotifyPropertyChanged(nameof(IPWCycleProvider.Valid));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cycle master and gives the operations, the cycle check and the cycle
        /// frequency through the out parameters.
        /// </summary>
        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                formulaHelper.AddRegionStart("Cycle computation and Cycle check");
                formulaHelper.AddComment("START of Computing the CYCLE MASTER");
                // The interval enters the formulas as a named alias, so a later Interval change
                // can update it in place.
                _intervalAlias = formulaHelper.AddAlias(Identifier + ".Cycle_interval", Identifier, _interval);
                // The interval and its reference signal: it has none of its own, so the post-processing
                // database takes its reference channel.
                _cycleMaster = formulaHelper.AddCycleInterval(Identifier + c_CycleMaster, Identifier, _intervalAlias, null);
                formulaHelper.AddComment("END of Computing the CYCLE MASTER");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
                _cycleCheck = formulaHelper.AddCycleFrequency(Identifier + c_CycleCheck, Identifier, _cycleMaster);
                _cycleFreq = formulaHelper.AddAlias(Identifier + c_CycleFrequency, Identifier, _cycleCheck);
                // Without a diagram the averaging inputs are passed as null.
                _cycleFreqAvg = formulaHelper.AddAverageMean(_cycleFreq, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                formulaHelper.AddRegionEnd("Cycle computation and Cycle check");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Runs after all five inputs are created, because it sets units and colors on each
                // of them.
                UpdateOperationProperties();
                if (_cycleMaster != null)
                {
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
                    // The averaged frequency is tagged with the same signal type as the plain
                    // frequency.
                    _cycleFreqAvg.SignalType = PWSignalType.Cycle_Freq;
                }

                // The operations are copied into a new list while the helper is still alive,
                // before the using block disposes it.
                operations = new List<IPWFormulaOperation>(formulaHelper.Operations);
                cycleCheck = _cycleCheck;
                cycleFreq = _cycleFreq;
                return _cycleMaster;
            }
        }

        protected override void UpdateOperationProperties()
        {
            // The interval alias is shown in seconds, the check and frequency in hertz, and the
            // cycle master without a unit.
            _intervalAlias.SetOperationProperties("s", true, PowerWizardColors.CYCLE_SETTING);
            _cycleMaster.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            _cycleCheck.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);
            _cycleFreq.SetOperationProperties("Hz", true, PowerWizardColors.CYCLE_SETTING);
            // This must follow the frequency line, because the mean copies the frequency's
            // properties as they are at that moment.
            _cycleFreqAvg.CopyOperationProperties(_cycleFreq);
            base.UpdateOperationProperties();
        }

        internal override void DisposeFormulas()
        {
            foreach (IPWFormulaInput input in new[] { _intervalAlias, _cycleMaster, _cycleCheck, _cycleFreq, _cycleFreqAvg })
            {
                // Inputs that were never created are skipped.
                input?.Dispose();
            }
            // Clearing the fields makes the Interval setter stop updating a disposed alias.
            _intervalAlias = _cycleMaster = _cycleCheck = _cycleFreq = _cycleFreqAvg = null;
        }

        /// <summary>
        /// A zero or negative interval is invalid.
        /// </summary>
        protected override bool Valid => _interval > 0;

        /// <summary>
        /// An interval of -1, for example, gives a single reason formed from the interval label, a
        /// colon and -1.
        /// </summary>
        protected override IReadOnlyCollection<string> InvalidReasons => Valid ? new List<string>() : new List<string> { Resources.IDS_INTERVAL + ": " + _interval };

        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
            {
                // A null dictionary is replaced by a new one, which the caller receives through
                // the ref parameter.
                config = new Dictionary<string, string>();
            }
            config.SetValue("IPWCycleProvider", ((IPWCycleProvider)this).Information?.Name);
            config.SetValue("IPWCycleProvider.Interval", _interval);
        }

        public override void SetConfig(ref Dictionary<string, string> config)
        {
            // A dictionary without the interval key leaves the provider unchanged.
            if (config != null && config.ContainsKey("IPWCycleProvider.Interval"))
            {
                ((IPWCycleInterval)this).Interval = config.GetDouble("IPWCycleProvider.Interval", _interval);
            }
        }

        protected override string GetSetupDescription()
        {
            string tab = "\t";
            // Produces two lines, each a label and a value separated by a tab: the detector type,
            // then the interval formatted with the unit s.
            return Resources.IDS_CYCLEDETECTOR_TYPE + ":" + tab + Resources.IDS_CYCLEDETECTOR_TIMED
                + Environment.NewLine + Resources.IDS_INTERVAL + ":" + tab + ConfigSetups.ConfigSetup.Format(_interval, "s");
        }
    }
}
