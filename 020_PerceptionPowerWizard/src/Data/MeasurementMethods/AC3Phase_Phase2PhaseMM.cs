/*
 * Defines the measurement method for three-phase AC wired phase to phase, where three line
 * voltages and three currents are measured. CreateFormulas does the main work through a
 * GenericFormulaHelper. It aliases the channels and adds the cycle formulas from the provider. It
 * then derives star voltages from the line voltages and the cycle RMS of each line voltage and
 * their mean. Power, phi, fundamental RMS, space vector and harmonic formulas come from base
 * helpers. Finally it deploys everything as one region. The resulting inputs are kept in fields so
 * UpdateOperationProperties can reapply units and colors, and CleanupRTFDBFormulas clears them.
 */
namespace Perception.PowerWizard.Data.MeasurementMethods
{
    using ConfigSetups;
    using ConnectionDiagram;
    using Formula;
    using Interfaces;
    using Perception.Win32;
    using Shared;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// Measurement method for three line voltages and three currents, whose phase voltages are
    /// computed from the line voltages.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Serializable]
    internal class AC3Phase_Phase2PhaseMM : ElectricalMeasurementMethod
    {
        #region Publicly available Elements


        /// <summary>
        /// Every instance hands the base the same ElectricalConfigurationSetupRequirements(3,
        /// true). CreateFormulas reads entries 0 to 2 of the current and voltage input lists.
        /// </summary>
        public AC3Phase_Phase2PhaseMM(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent) : base(measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(3, true))
        {

        }
        #endregion
        #region protected Elements


        /// <summary>
        /// Sets no fields of this class; the formula references are filled only by CreateFormulas.
        /// </summary>
        protected AC3Phase_Phase2PhaseMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
           
        }
        #endregion
        #region Private Elements

        /// <summary>
        /// Drops every reference stored by CreateFormulas before the base cleanup runs. The fields
        /// stay null until CreateFormulas runs again.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _voltage_12 = null;
            _voltage_23 = null;
            _voltage_31 = null;
            _voltage_rms_12 = null;
            _voltage_rms_23 = null;
            _voltage_rms_31 = null;
            _voltages_sum_pp = null;
            _current_1 = null;
            _current_2 = null;
            _current_3 = null;
            _voltage_1 = null;
            _voltage_2 = null;
            _voltage_3 = null;
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Embedded in the header comment of the generated formula block.
        /// </summary>
        const string FormulaVersionInformation = "version 2017 07 18";

        /// <summary>
        /// References kept from the last CreateFormulas run, so that UpdateOperationProperties can
        /// set unit and color on them later.
        /// </summary>
        IPWFormulaInput _voltage_12;
        IPWFormulaInput _voltage_23;
        IPWFormulaInput _voltage_31;
        IPWFormulaInput _voltage_rms_12;
        IPWFormulaInput _voltage_rms_23;
        IPWFormulaInput _voltage_rms_31;
        /// <summary>
        /// Despite the name, this holds the average of the three line RMS values (see the
        /// StoreFormula call near the end of CreateFormulas), not the sum.
        /// </summary>
        IPWFormulaInput _voltages_sum_pp;
        IPWFormulaInput _current_1;
        IPWFormulaInput _current_2;
        IPWFormulaInput _current_3;
        IPWFormulaInput _voltage_1;
        IPWFormulaInput _voltage_2;
        IPWFormulaInput _voltage_3;

        protected override Control CreateConnectionDiagram()
        {
            return new AC3Phase_Phase2PhaseMM_UserControl(this);
        }
        /// <summary>
        /// Builds a new list on each call with five optional formula kinds.
        /// </summary>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            return new List<PWOptionalFormulas>
            {
                PWOptionalFormulas.HarmonicAnlysis,
                PWOptionalFormulas.SpaceVectors,
                PWOptionalFormulas.FundamentalRMS,
                PWOptionalFormulas.PhiAndCosPhi,
                PWOptionalFormulas.AnglesToFirstVoltage
            };
        }

        /// <summary>
        /// If ConfigSetup is not an electrical setup, it returns before touching any field, and the
        /// base update is skipped as well.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            if (!(ConfigSetup is IPWElectricalConfigSetup))
            {
                return;
            }
            // Line voltage n uses the same color as star voltage n, and the average RMS value uses
            // the color of a single-phase voltage.
            GenericFormulaHelper.SetOperationProperties(_voltage_12, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_23, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_31, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_rms_12, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_rms_23, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_rms_31, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
            GenericFormulaHelper.SetOperationProperties(_voltages_sum_pp, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 1));
            GenericFormulaHelper.SetOperationProperties(_current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
            base.UpdateOperationProperties();
        }
        /// <summary>
        /// Maps indices 0, 1 and 2 to the line voltage names; any other index is reported through
        /// PERC_ASSERT and then named by the base implementation.
        /// </summary>
        protected override string GetVoltageChannelName(int index)
        {
            if (index == 0) return "u_12";
            if (index == 1) return "u_23";
            if (index == 2) return "u_31";
            percLib32.PERC_ASSERT(true, "Unknown index in GetVoltageChannelName(): " + index, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            return base.GetVoltageChannelName(index);
        }

        /// <summary>
        /// Returns a copy of all generated operations, passes back the active power input and the
        /// main meter setups that the power and phi helpers collected. The order of helper calls
        /// sets the order of the generated operations.
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database,
                                                                                   IPWCycleProvider cycleProvider,
                                                                                   out IPWFormulaInput activePower,
                                                                                   out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            using (var helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                helper.AddComment("BLOCK formulas AC3 PP " + FormulaVersionInformation);
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                helper.AddRegionStart("Variable allocation");
                helper.AddComment("START of Variable allocation");

                // Indices 0 to 2 are read from both lists, so each list must hold at least three
                // entries.
                var currentDefinitions = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);//retrives the 3 current definitions in order
                var voltageDefinitions = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);//retrives the 3 - Line voltages definitions in order

                IPWFormulaInput current_1 = helper.AddAlias(Identifier + ".i_1", Identifier, currentDefinitions[0]);
                IPWFormulaInput current_2 = helper.AddAlias(Identifier + ".i_2", Identifier, currentDefinitions[1]);
                IPWFormulaInput current_3 = helper.AddAlias(Identifier + ".i_3", Identifier, currentDefinitions[2]);
                IPWFormulaInput voltage_12 = helper.AddAlias(Identifier + ".u_12", Identifier, voltageDefinitions[0]);
                IPWFormulaInput voltage_23 = helper.AddAlias(Identifier + ".u_23", Identifier, voltageDefinitions[1]);
                IPWFormulaInput voltage_31 = helper.AddAlias(Identifier + ".u_31", Identifier, voltageDefinitions[2]);

                helper.AddComment("END of Variable allocation");
                helper.AddRegionEnd("Variable allocation");
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                IReadOnlyList<IPWFormulaOperation> cycleOperations = null;
                IPWFormulaInput cyclePeriod = null;
                IPWFormulaInput cycleFrequency = null;

                // With a null cycleProvider, cycle, cycleOperations, cyclePeriod and
                // cycleFrequency keep their null initial values, and those nulls flow into
                // AddOperations and the later calls.
                IPWFormulaInput cycle = cycleProvider?.GenerateFormulas(database, out cycleOperations, out cyclePeriod, out cycleFrequency);

                helper.AddOperations(cycleOperations);

                helper.AddRegionStart("Voltage transformation Triangle to Star");
                helper.AddComment("START of Voltage transformation Triangle to Star");

                // Each star voltage is the difference of the two line voltages meeting at that
                // phase, divided by 3, which is exact when the star voltages sum to zero. For
                // example, with u_1=100, u_2=-50 and u_3=-50, u_12=150 and u_31=-150, so
                // (150-(-150))/3=100.
                IPWFormulaInput u_12_sub_u_31 = helper.CreateSubtract(voltage_12, voltage_31);
                IPWFormulaInput voltage1 = helper.AddDivide(Identifier + ".u_1", Identifier, u_12_sub_u_31, 3.0);

                IPWFormulaInput u_23_sub_u_12 = helper.CreateSubtract(voltage_23, voltage_12);
                IPWFormulaInput voltage2 = helper.AddDivide(Identifier + ".u_2", Identifier, u_23_sub_u_12, 3.0);

                IPWFormulaInput u_31_sub_u_23 = helper.CreateSubtract(voltage_31, voltage_23);
                IPWFormulaInput voltage3 = helper.AddDivide(Identifier + ".u_3", Identifier, u_31_sub_u_23, 3.0);

                helper.AddComment("END of Voltage transformation Triangle to Star");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
                helper.AddComment("START of Computing the True RMS voltage signals Phase to Phase");

                // RMS over each cycle of the measured line voltages, not of the derived star
                // voltages.
                var voltage_rms_12 = helper.AddCycleRMS(Identifier + ".U_12", Identifier, voltage_12, cycle);
                var voltage_rms_23 = helper.AddCycleRMS(Identifier + ".U_23", Identifier, voltage_23, cycle);
                var voltage_rms_31 = helper.AddCycleRMS(Identifier + ".U_31", Identifier, voltage_31, cycle);

                helper.AddComment("Computing the mean(or collective) voltage");
                // The sum is created without a name; only the average, divided by 3, is added
                // under a name.
                var voltages_sum_pp = helper.CreateSum(voltage_rms_12, voltage_rms_23, voltage_rms_31);
                var average_voltage_rms_pp = helper.AddDivide(Identifier + "." + GreekCharactersAndNames.SIGMA + "_U_PP", Identifier, voltages_sum_pp, 3.0);

                helper.AddComment("END of Computing the True RMS voltage signals Phase to Phase");
                // Closes the region opened before the star transformation, so the RMS formulas sit
                // inside it too.
                helper.AddRegionEnd("Voltage transformation Triangle to Star");

                var mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
                // The power, phi and fundamental RMS helpers get the derived star voltages paired
                // with the currents. The first two add their main meter setups to the shared list.
                activePower = AddTreePhasePowerCalculations(helper, cycle, current_1, voltage1, current_2, voltage2, current_3, voltage3, cycleFrequency, mainMeterConfigSetupInfos);
                AddThreePhasePhiCosPhiOperations(helper, cycle, current_1, voltage1, current_2, voltage2, current_3, voltage3, mainMeterConfigSetupInfos);
                AddThreePhaseFundamentalRMSOperations(helper, cycle, current_1, voltage1, current_2, voltage2, current_3, voltage3);
                AddThreePhaseSpaceVectorTransformationOperations(helper, current_1, current_2, current_3);

                // Slot i of each list belongs to channel definition i. A slot is set to null when
                // that definition is not among SelectedHarmonicsFormulas, so only selected
                // channels are analysed.
                var currentHarmonics = new List<IPWFormulaInput> { current_1, current_2, current_3 };
                var voltageHarmonics = new List<IPWFormulaInput> { voltage1, voltage2, voltage3 };

                // Each list has three slots, so neither definition count may exceed three here.
                for (var i = 0; i < currentDefinitions.Count; i++)
                {
                    if (!SelectedHarmonicsFormulas.Contains(currentDefinitions[i]))
                        currentHarmonics[i] = null;
                }

                // Selection is decided by the measured line voltage definitions, but the slots
                // hold the derived star voltages.
                for (var i = 0; i < voltageDefinitions.Count; i++)
                {
                    if (!SelectedHarmonicsFormulas.Contains(voltageDefinitions[i]))
                        voltageHarmonics[i] = null;
                }

                AddNPhaseHarmonicAnalysisOperations(helper, cycle, currentHarmonics, voltageHarmonics, HarmonicsRatedFundamentalFrequency);


                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // The fields must be updated before UpdateOperationProperties runs, since that
                // method reads them to set units and colors.
                StoreFormula(ref _voltage_12, voltage_12, helper);
                StoreFormula(ref _voltage_23, voltage_23, helper);
                StoreFormula(ref _voltage_31, voltage_31, helper);
                StoreFormula(ref _voltage_rms_12, voltage_rms_12, helper);
                StoreFormula(ref _voltage_rms_23, voltage_rms_23, helper);
                StoreFormula(ref _voltage_rms_31, voltage_rms_31, helper);
                StoreFormula(ref _voltages_sum_pp, average_voltage_rms_pp, helper);
                StoreFormula(ref _current_1, current_1, helper);
                StoreFormula(ref _current_2, current_2, helper);
                StoreFormula(ref _current_3, current_3, helper);
                StoreFormula(ref _voltage_1, voltage1, helper);
                StoreFormula(ref _voltage_2, voltage2, helper);
                StoreFormula(ref _voltage_3, voltage3, helper);
                UpdateOperationProperties();
                // Measured channels are marked as current or voltage, while the derived star
                // voltages are marked as calculated.
                current_1.SignalType = PWSignalType.Current;
                current_2.SignalType = PWSignalType.Current;
                current_3.SignalType = PWSignalType.Current;
                voltage_12.SignalType = PWSignalType.Voltage;
                voltage_23.SignalType = PWSignalType.Voltage;
                voltage_31.SignalType = PWSignalType.Voltage;
                voltage1.SignalType = PWSignalType.Voltage_Calculated;
                voltage2.SignalType = PWSignalType.Voltage_Calculated;
                voltage3.SignalType = PWSignalType.Voltage_Calculated;

                // The region is deployed under Identifier. The returned list is copied from
                // helper.Operations while the helper is still alive, before the using block
                // disposes it.
                database.DeployRegion(Identifier, helper.Operations);
                possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }
        #endregion
    }
}
