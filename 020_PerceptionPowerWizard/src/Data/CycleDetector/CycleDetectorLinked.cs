/*
 * A cycle provider that does no detection itself and instead reuses the cycle of another provider,
 * reached through a linked measurement point. Setting Link unregisters this object from the old
 * point and unhooks it, then registers with and hooks the new one. Valid, Enabled and
 * CycleProvider changes on that point are relayed as a Valid change. When formulas are built, the
 * linked provider's master, check and frequency formulas are fetched and re-exposed as aliases
 * under this provider's identifier, plus an averaged-frequency alias when the averager mode
 * reports RTFDB averaging. Configuration stores the link by identifier and resolves it by
 * searching the diagram's block connectors.
 */
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;

namespace Perception.PowerWizard.Data.CycleDetector
{
    #region Linked cycle detector

    [Serializable()]
    class CycleDetectorLinked : CycleProvider, IPWCycleProviderLink, IPWMeasurementPointUser, ISerializable, IPWDisposing
    {
        /// <summary>
        /// Measurement point whose cycle provider supplies the cycle; while linked, this object is
        /// registered as one of its users.
        /// </summary>
        private IPWMeasurementPoint _link;
        /// <summary>
        /// Aliases created by CreateFormulas; null before formulas are built and after
        /// DisposeFormulas, and the averaged one is set only when averaging is active.
        /// </summary>
        private IPWFormulaInput _cycle_check;
        private IPWFormulaInput _cycle_freq;
        private IPWFormulaInput _cycle_master;
        private IPWFormulaInput _cycle_freq_avg;

        public CycleDetectorLinked(IPWCycleProviderManager parent, IPWCycleProviderInfo info) : base(parent, info)
        {
        }

        #region IPWCycleProviderLink members

        IPWMeasurementPoint IPWCycleProviderLink.Link
        {
            get { return this._link; }
            set
            {
                // Valid is read before the change so that "Valid" is raised only when validity
                // actually flips; this is checked even when the link itself is unchanged.
                bool oldValid = this.Valid;
                if (this._link != value)
                {
                    SetLink(value);

                    NotifyPropertyChanged("Link");
                }

                if (oldValid != this.Valid)
                {
                    NotifyPropertyChanged("Valid");
                }
            }
        }

        #endregion

        private void SetLink(IPWMeasurementPoint measurementPoint)
        {
            // The handler and user registration are removed from the old point before the switch
            // and added to the new one after it, so a point is never left holding this object once
            // the link moves; null on either side is skipped.
            UnhookMeasurementPoint(this._link);

            this._link?.UnregisterUser(this);

            this._link = measurementPoint;

            HookMeasurementPoint(this._link);

            this._link?.RegisterUser(this);
        }

        /// <summary>
        /// Scans every block's connectors and returns the first measurement point whose Identifier
        /// equals the string exactly. Connectors with no point or no identifier are skipped, and no
        /// match gives null.
        /// </summary>
        private IPWMeasurementPoint GetMeasurementPoint(string strMeasurementPoint)
        {
            foreach (IPWBlock block in Parent?.Parent?.Diagram?.Blocks)
            {
                // Inputs and outputs go into one list so a single loop checks both, inputs first.
                List<IPWBlockConnector> listInputOuptuts = new List<IPWBlockConnector>(block.Inputs);
                listInputOuptuts.AddRange(block.Outputs);
                foreach (IPWBlockConnector inputOutput in listInputOuptuts)
                {
                    if (inputOutput == null)
                    {
                        continue;
                    }

                    if (inputOutput.MeasurementPoint?.Identifier == null)
                    {
                        continue;
                    }

                    if (inputOutput?.MeasurementPoint?.Identifier != strMeasurementPoint)
                    {
                        continue;
                    }

                    return inputOutput.MeasurementPoint;
                }
            }

            return null;
        }

        /// <summary>
        /// Master gets no unit, and check and frequency get Hz; all three are stored with the cycle
        /// colour.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            GenericFormulaHelper.SetOperationProperties(this._cycle_master,
                storeFlag: true,
                color: PowerWizardColors.CYCLE_SETTING,
                unit: string.Empty);

            GenericFormulaHelper.SetOperationProperties(this._cycle_check,
                storeFlag: true,
                color: PowerWizardColors.CYCLE_SETTING,
                unit: "Hz");

            GenericFormulaHelper.SetOperationProperties(this._cycle_freq,
                storeFlag: true,
                color: PowerWizardColors.CYCLE_SETTING,
                unit: "Hz");

            // Copies from the frequency alias, so it must stay after the frequency's properties
            // are set.
            GenericFormulaHelper.CopyOperationProperties(this._cycle_freq_avg, this._cycle_freq);
            base.UpdateOperationProperties();
        }

        /// <summary>
        /// Each alias is named Identifier plus a suffix constant and points at the linked
        /// provider's own formula, so later formulas read the linked cycle under this provider's
        /// name. Returns the master alias, and passes out the check and frequency aliases plus the
        /// collected operations.
        /// </summary>
        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                string masterCycleID = this._link?.Identifier;
                IPWFormulaInput cycleCheckAlias = null;
                IPWFormulaInput cycleFreqAlias = null;
                // The three sources are null when there is no link or the link has no cycle
                // provider, and they are passed to AddAlias as they are.
                IPWFormulaInput cycleMasterAlias = this._link?.CycleProvider?.GetCycleFormulas(database, out cycleCheckAlias, out cycleFreqAlias);

                helper.AddRegionStart("Cycle computation and Cycle check");

                helper.AddComment("START of Computing the CYCLE MASTER");
                this._cycle_master = helper.AddAlias(Identifier + c_CycleMaster, Identifier, cycleMasterAlias);
                helper.AddComment("END of Computing the CYCLE MASTER");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                helper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");

                this._cycle_check = helper.AddAlias(Identifier + c_CycleCheck, Identifier, cycleCheckAlias);
                this._cycle_freq = helper.AddAlias(Identifier + c_CycleFrequency, Identifier, cycleFreqAlias);

                if (Preferences.Instance.AveragerSettings.Mode.IsRTFDBAveraging())
                {
                    // The source is addressed by name, e.g. linked provider "CD1" gives
                    // "CD1.Average.Frequency", aliased here as this Identifier +
                    // ".Average.Frequency".
                    IPWFormulaInput cycleFreqAvgAlias = helper.CreateAlias(_link?.CycleProvider?.Identifier + ".Average.Frequency", _link?.CycleProvider?.Identifier);

                    this._cycle_freq_avg = helper.AddAlias(Identifier + ".Average.Frequency", Identifier + ".Average", cycleFreqAvgAlias);
                }

                helper.AddComment("END of Computing the CYCLE CHECK");

                helper.AddRegionEnd("Cycle computation and Cycle check");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Runs after the aliases exist, because it configures the fields assigned above.
                UpdateOperationProperties();

                this._cycle_master.SignalType = PWSignalType.Cycle_Master;
                this._cycle_check.SignalType = PWSignalType.Cycle_Check;
                this._cycle_freq.SignalType = PWSignalType.Cycle_Freq;

                // May be null when averaging was not active.
                if (this._cycle_freq_avg != null)
                {
                    this._cycle_freq_avg.SignalType = PWSignalType.Cycle_Freq;
                }

                // Copied into a new list before the helper is disposed at the end of the using
                // block.
                operations = new List<IPWFormulaOperation>(helper.Operations);
                cycleCheck = this._cycle_check;
                cycleFreq = this._cycle_freq;

                return this._cycle_master;
            }
        }

        /// <summary>
        /// Returns the first operation whose name matches (case-sensitive) as IPWFormulaInput, or
        /// null if it is not one; a null list or no match gives null, and only the first match is
        /// tried.
        /// </summary>
        private IPWFormulaInput GetOperation(IReadOnlyList<IPWFormulaOperation> operations, string name)
        {
            if (operations == null)
            {
                return null;
            }
            foreach (IPWFormulaOperation op in operations)
            {
                if (string.Compare(op.Name, name) != 0)
                {
                    continue;
                }
                return op as IPWFormulaInput;
            }

            return null;
        }

        /// <summary>
        /// True only when a link exists and is both enabled and valid; the field is read once into
        /// a local so every check sees the same object.
        /// </summary>
        protected override bool Valid
        {
            get
            {
                IPWMeasurementPoint link = this._link;

                if (link == null)
                {
                    return false;
                }

                if (!link.Enabled)
                {
                    return false;
                }

                return link.Valid;
            }
        }

        /// <summary>
        /// Holds at most one reason: either the link is missing, or it is disabled or invalid
        /// (formatted with its identifier); the list is empty exactly when Valid is true.
        /// </summary>
        protected override IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                List<string> reasons = new List<string>();

                IPWMeasurementPoint link = this._link;

                if (link == null)
                {
                    string reason = Properties.Resources.IDS_ERROR_NO_LINKED_CYCLE_DETECTOR;
                    reasons.Add(reason);
                }
                else if (!(link.Valid && link.Enabled))
                {
                    string reason = string.Format(Properties.Resources.IDS_ERROR_NO_VALID_LINKED_CYCLE_DETECTOR, link.Identifier);
                    reasons.Add(reason);
                }

                return reasons;
            }
        }

        /// <summary>
        /// Writes the provider name and the link identifier under the "IPWCycleProvider" prefix; a
        /// null dictionary is replaced and handed back through ref, and with no link the identifier
        /// written is null.
        /// </summary>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }

            string strPrefix = "IPWCycleProvider";

            config.SetValue(strPrefix, ((IPWCycleProvider)this).Information.Name);
            config.SetValue(strPrefix + ".Link", ((IPWCycleProviderLink)this).Link?.Identifier);
        }

        public override void SetConfig(ref Dictionary<string, string> config)
        {
            string strPrefix = "IPWCycleProvider";
            // The link changes only when the key is present, and an identifier that matches no
            // connector clears it; unlike the Link setter, no Link or Valid notification is
            // raised.
            if (config.ContainsKey(strPrefix + ".Link"))
            {
                string link = config.GetString(strPrefix + ".Link", string.Empty);
                SetLink(GetMeasurementPoint(link));
            }
        }

        #region IPWDisposing members

        /// <summary>
        /// Raised from DisposeInternal so holders of this provider can drop it.
        /// </summary>
        private event EventHandler _disposing;
        event EventHandler IPWDisposing.Disposing { add { this._disposing += value; } remove { this._disposing -= value; } }
        private void NotifyDisposing()
        {
            this._disposing?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            // Subscribers are told before base disposal and before the link is dropped, so they
            // still see the linked state.
            NotifyDisposing();
            base.DisposeInternal(disposing);
            // Unhooks and unregisters this object from the point whatever the disposing flag.
            SetLink(null);
        }

        /// <summary>
        /// Disposes each alias that exists and clears the fields, so later null checks see no
        /// formulas.
        /// </summary>
        internal override void DisposeFormulas()
        {
            this._cycle_check?.Dispose();
            this._cycle_freq?.Dispose();
            this._cycle_master?.Dispose();
            this._cycle_freq_avg?.Dispose();

            this._cycle_check = null;
            this._cycle_freq = null;
            this._cycle_master = null;
            this._cycle_freq_avg = null;
        }

        #region Serializible

        /// <summary>
        /// Key under which the linked measurement point is serialized.
        /// </summary>
        const string serCycleDetectorLink = "CycleDetectorLinked.Link";

        protected CycleDetectorLinked(
            System.Runtime.Serialization.SerializationInfo info,
            StreamingContext context)
            : base(info,context)
        {
            // Restores the link and its PropertyChanged handler, which assigning the field alone
            // would not add.
            this._link = SerializationHelper.GetValue(info, serCycleDetectorLink, (IPWMeasurementPoint)null);
            HookMeasurementPoint(this._link);
        }

        void System.Runtime.Serialization.ISerializable.GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            GetObjectData(info, context);
        }

        protected override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written with the interface as the declared type, matching the type used when it is
            // read back.
            info.AddValue(serCycleDetectorLink, _link, typeof(IPWMeasurementPoint));
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnMeasurementPointPropertyChanged;
            }
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnMeasurementPointPropertyChanged;
            }
        }

        /// <summary>
        /// CycleProvider, Valid and Enabled changes on the point are each forwarded as "Valid";
        /// other properties are ignored.
        /// </summary>
        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case ("CycleProvider"):
                    {
                        NotifyPropertyChanged("Valid");
                    }
                    break;
                case ("Valid"):
                case ("Enabled"):
                    {
                        NotifyPropertyChanged("Valid");
                    }
                    break;
            }
        }

        #endregion Serialisation
        
        /// <summary>
        /// Two tab-separated label/value lines: the detector type with the linked label, then the
        /// link identifier, which is empty when there is no link.
        /// </summary>
        protected override string GetSetupDescription()
        {
            string description = string.Empty;

            string delimit = "\t";
            description += Properties.Resources.IDS_CYCLEDETECTOR_TYPE + ":" + delimit + Properties.Resources.IDS_CYCLEDETECTOR_LINKED;
            description += Environment.NewLine;

            IPWCycleProviderLink cycleProviderLink = this;
            description += Properties.Resources.IDS_LINKED + ":" + delimit + cycleProviderLink.Link?.Identifier;

            return description;
        }
    }
    #endregion class CycleDetectorLinked
}
