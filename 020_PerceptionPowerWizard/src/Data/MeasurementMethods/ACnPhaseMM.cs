/*
 * Builds the formula set for an N-phase AC measurement, where N is the voltage channel count of
 * the current setup requirements. CreateFormulas aliases each phase's current and voltage channel
 * input and adds cycle provider operations. It then adds power, phi/cos phi, fundamental RMS,
 * space vector and harmonic operations and deploys the result as a database region. The per-phase
 * aliases it keeps are what UpdateOperationProperties later restyles, so that method has nothing
 * to do until CreateFormulas has run. CleanupRTFDBFormulas empties them again. Setting PhaseCount
 * through the interface replaces the setup requirements and raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable()]
    [ExcludeFromCodeCoverage]
    internal class ACnPhaseMM : ElectricalMeasurementMethod, IPWPhaseChangingMeasurementMethod
    {
        #region private fields
        /// <summary>
        /// Per-phase aliases from the last CreateFormulas run, index i being phase i + 1;
        /// UpdateOperationProperties takes its loop bound from this list and indexes
        /// _voltageAliases with the same index, so both lists must hold the same number of entries.
        /// </summary>
        private List<IPWFormulaInput> _currentAliases = new List<IPWFormulaInput>();
        private List<IPWFormulaInput> _voltageAliases = new List<IPWFormulaInput>();
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with requirements built from 4, the same argument the PhaseCount setter fills
        /// with the requested phase count.
        /// </summary>
        public ACnPhaseMM(IPWMeasurementMethodInfo measurementMethodInfo,
            IPWHardwareManager powerWizardChannelManager,
            IPWMeasurementPoint parent)
            : base(measurementMethodInfo, powerWizardChannelManager, parent,
            new ElectricalConfigurationSetupRequirements(4, false)) { }
        #endregion

        #region Assembly Specific Methods

        /// <summary>
        /// Sets up the deserialized data
        /// </summary>
        /// <param name="info">The serialization info</param>
        /// <param name="context">The serialization context</param>
        protected ACnPhaseMM(SerializationInfo info,
                                   StreamingContext context)
            : base(info, context) { }
        #endregion

        #region Serialization

        /// <summary>
        /// Emptying the aliases before the base cleanup makes later UpdateOperationProperties calls
        /// loop zero times until CreateFormulas stores new aliases.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _currentAliases?.Clear();
            _voltageAliases?.Clear();
            base.CleanupRTFDBFormulas();
        }
        #endregion

        #region ElectricalMeasurementMethod overrides

        /// <summary>
        /// Get the version of the electrical formula version this measurement method uses.
        /// </summary>
        private string FormulaVersionInformation => "version 2018 12 17";

        /// <summary>
        /// Creates the connection diagram user control.
        /// </summary>
        protected override Control CreateConnectionDiagram()
        {
            return new ConnectionDiagram.NPhaseMM_UserControl(this);
        }

        /// <summary>
        /// Gets the list of possible optional formulas
        /// </summary>
        /// <returns>List of possible optional formulas</returns>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            return new List<PWOptionalFormulas>
            {
                PWOptionalFormulas.HarmonicAnlysis
            };
        }

        /// <summary>
        /// Updates the formula properties (most to do with formula hiding/rawdata).
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            // Without an electrical config setup the method returns before the base call too, so
            // no block formulas are hidden either.
            if (!(ConfigSetup is IPWElectricalConfigSetup)) { return; }

            // With three stored phases, i runs 0 to 2 and the colours are requested for phases 1,
            // 2 and 3 of 3.
            var phaseCount = _currentAliases.Count;

            for (var i = 0; i < phaseCount; i++)
            {
                //Hiding of intermediate formulas and RAW_DATA output of current and voltage
                GenericFormulaHelper.SetOperationProperties(_currentAliases[i], "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                    PowerWizardColors.GetCurrentNPhase(i + 1, phaseCount), 1);
                GenericFormulaHelper.SetOperationProperties(_voltageAliases[i], "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                    PowerWizardColors.GetVoltageNPhase(i + 1, phaseCount), 1);
            }

            //Hiding of the block formulas only calling the base class --> must be last.
            base.UpdateOperationProperties();
        }

        /// <summary>
        /// Create the formulas
        /// </summary>
        /// <param name="database">The PW database to use while cration the formula from the PW database.</param>
        /// <param name="cycleProvider">The cycle provider to use for the standard values, if possible.</param>
        /// <param name="activePower">the over all calculated power formula.</param>
        /// <param name="possibleMainMeterConfigSetupInfos">Out: The possible additional config setup info</param>
        /// <returns>The formula operations created for this measurement method</returns>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database,
            IPWCycleProvider cycleProvider, out IPWFormulaInput activePower,
            out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            using (var fh = new GenericFormulaHelper(database.FormulaFactory))
            {
                // Read once so the comments, the alias loop and the signal type loop all use the
                // same N; both channel input lists must hold at least N entries or the indexing
                // below fails.
                var phaseCount = PhaseCount;
                fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                fh.AddComment($"BLOCK formulas N-phase {FormulaVersionInformation}");
                fh.AddComment($"for N = {phaseCount}");
                fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                fh.AddRegionStart("Variable allocation");
                fh.AddComment("START of Variable allocation");
                var currentChannelFormulaInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
                var voltageChannelFormulaInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);

                var currentValues = new List<IPWFormulaInput>();
                var voltageValues = new List<IPWFormulaInput>();

                for (var i = 0; i < phaseCount; i++)
                {
                    // Aliases are named after this method's Identifier, for example Identifier.i_1
                    // and Identifier.u_1 for the first phase.
                    currentValues.Add(fh.AddAlias($"{Identifier}.i_{i + 1}", Identifier, currentChannelFormulaInputs[i]));
                    voltageValues.Add(fh.AddAlias($"{Identifier}.u_{i + 1}", Identifier, voltageChannelFormulaInputs[i]));
                }
                fh.AddComment("END of Variable allocation");
                fh.AddRegionEnd("Variable allocation");
                fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                IReadOnlyList<IPWFormulaOperation> cycleFormulaOperations = null;
                IPWFormulaInput cycleTimeInput = null;
                IPWFormulaInput cycleRMSInput = null;
                // Get Cycle Provider (contains all cycle formulas)
                var cycleProviderFormulaOutput = cycleProvider?.GenerateFormulas(database, out cycleFormulaOperations, out cycleTimeInput, out cycleRMSInput);
                fh.AddOperations(cycleFormulaOperations);
                var mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

                // start dealing with the formulas for calculating power
                activePower = AddNPhasePowerCalculations(fh, cycleProviderFormulaOutput, currentValues, voltageValues, cycleRMSInput, ref mainMeterConfigSetupInfos);

                AddNPhasePhiCosPhiOperations(fh, cycleProviderFormulaOutput, currentValues, voltageValues, false, mainMeterConfigSetupInfos);
                AddNPhaseFundamentalRMSOperations(fh, cycleProviderFormulaOutput, currentValues, voltageValues);
                AddNPhaseSpaceVectorTransformationOperations(fh, currentValues);

                // Copies are taken so that nulling unselected phases here does not alter
                // currentValues, which are stored as aliases and typed further down.
                var harmonicsCurrentValues = new List<IPWFormulaInput>(currentValues);
                var harmonicsVoltageValues = new List<IPWFormulaInput>(voltageValues);
                for (var i = 0; i < currentChannelFormulaInputs.Count; i++)
                {
                    // A null entry marks a channel that is not in SelectedHarmonicsFormulas;
                    // position i in the channel input list matches alias i, so the harmonic helper
                    // sees which phases to analyse.
                    if (!SelectedHarmonicsFormulas.Contains(currentChannelFormulaInputs[i]))
                    {
                        harmonicsCurrentValues[i] = null;
                    }
                }
                for (var i = 0; i < voltageChannelFormulaInputs.Count; i++)
                {
                    if (!SelectedHarmonicsFormulas.Contains(voltageChannelFormulaInputs[i]))
                    {
                        harmonicsVoltageValues[i] = null;
                    }
                }

                AddNPhaseHarmonicAnalysisOperations(fh, cycleProviderFormulaOutput, harmonicsCurrentValues, harmonicsVoltageValues,
                    HarmonicsRatedFundamentalFrequency);
                fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Stored before the next call because UpdateOperationProperties reads
                // _currentAliases and _voltageAliases to set units, raw data output and colours.
                StoreFormula(ref _currentAliases, currentValues, fh);
                StoreFormula(ref _voltageAliases, voltageValues, fh);

                // to get correct units
                UpdateOperationProperties();

                // Signal types are assigned on the full alias lists, including phases excluded
                // from harmonic analysis.
                for (var i = 0; i < phaseCount; i++)
                {
                    currentValues[i].SignalType = PWSignalType.Current;
                    voltageValues[i].SignalType = PWSignalType.Voltage;
                }

                database.DeployRegion(Identifier, fh.Operations, false);

                possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;

                // A new list is returned rather than fh.Operations itself, since fh is disposed
                // when the using block ends.
                return new List<IPWFormulaOperation>(fh.Operations);
            }
        }

        private int PhaseCount
        {
            get
            {
                // Falls back to 0 when there are no requirements or the capability gives null,
                // which makes every per-phase loop in CreateFormulas run zero times.
                return SetupRequirements?.GetCapability(PWCapsInt.VoltageChannelCount) ?? 0;
            }
        }
        #endregion

        #region IPWPhaseChangingMeasurementMethod methods

        int IPWPhaseChangingMeasurementMethod.PhaseCount
        {
            get
            {
                return PhaseCount;
            }
            set
            {
                // Zero or negative values are ignored silently, leaving requirements and
                // notifications untouched.
                if (value <= 0)
                { return; }

                // Setting the same count again does nothing, so listeners are only told about an
                // actual change.
                if (value != PhaseCount)
                {
                    // New requirements change which channels and optional formulas apply, hence
                    // the three notifications that follow.
                    ChangeSetupRequirements(new ElectricalConfigurationSetupRequirements(value, false));
                    NotifyPropertyChanged("PhaseCount");
                    NotifyPropertyChanged("PossibleOptionalFormulas");
                    NotifyPropertyChanged("ConfigSetup");
                }
            }
        }
        #endregion
    }
}
