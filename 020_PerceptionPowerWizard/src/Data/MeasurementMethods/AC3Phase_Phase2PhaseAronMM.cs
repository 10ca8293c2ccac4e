/*
 * Builds the formula set for a three-phase system measured with two line-to-line voltages (u_12,
 * u_32) and two line currents (i_1, i_3). CreateFormulas aliases the configured channels and adds
 * the cycle provider's tracking operations. It then derives three phase voltages and the missing
 * current, and passes the six signals to base helpers for power, phi/cos phi, fundamental RMS,
 * space vectors and harmonics. Finally it deploys the result to the database. The resulting inputs
 * are kept in fields, which CreateFormulas stores before calling UpdateOperationProperties to
 * style them, and which CleanupRTFDBFormulas releases.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.Win32;
using Perception.PowerWizard.Shared;

using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.MeasurementMethods
{

    /// <summary>
    /// Two phase m-1 measurement method for a three phase-neutral powersystem ILO
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage()]
    internal class AC3Phase_Phase2PhaseAronMM : ElectricalMeasurementMethod
    {
        /// <summary>
        /// CreateFormulas reads indexes 0 and 1 of both the current and the voltage channel lists,
        /// so the configuration setup has to supply at least two of each.
        /// </summary>
        public AC3Phase_Phase2PhaseAronMM(IPWMeasurementMethodInfo configInfo,
            IPWHardwareManager powerWizardChannelManager,
            IPWMeasurementPoint parent) :
            base(configInfo, powerWizardChannelManager, parent,
                  new ElectricalConfigurationSetupRequirements(2, true))
        { }

        /// <summary>
        /// Serialization constructor that hands the whole restore to the base class.
        /// </summary>
        protected AC3Phase_Phase2PhaseAronMM(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Releases the eight formula inputs stored at the end of CreateFormulas, then lets the
        /// base class clean up its own formulas.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // Remove formulas outputs stored
            _voltage_12 = null;
            _voltage_32 = null;
            _current_1 = null;
            _current_2 = null;
            _current_3 = null;
            _voltage_1 = null;
            _voltage_2 = null;
            _voltage_3 = null;
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// General Wrapper used to trace the last formula version date in the comments
        /// </summary>
        private string FormulaVersionInformation
        {
            // Embedded in the header comment of the generated formula block, so it appears in the
            // deployed formula text.
            get { return "version 2017 07 18"; }
        }

        /// <summary>
        /// Set only by the StoreFormula calls at the end of CreateFormulas and cleared by
        /// CleanupRTFDBFormulas; UpdateOperationProperties styles whatever these currently hold.
        /// </summary>
        private IPWFormulaInput _voltage_12,
            _voltage_32,
            _current_1,
            _current_2,
            _current_3,
            _voltage_1,
            _voltage_2,
            _voltage_3;


        protected override Control CreateConnectionDiagram()
        {
            // A new control bound to this instance is created on every call.
            return new AC3Phase_Phase2NPhaseN_1MM_UserControl(this);
        }

        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            // Only these three optional formula families are offered for selection with this
            // method.
            return new List<PWOptionalFormulas>(5)
            {   PWOptionalFormulas.FundamentalRMS,
                PWOptionalFormulas.SpaceVectors,
                PWOptionalFormulas.HarmonicAnlysis
            };
        }

        protected override void UpdateOperationProperties()
        {
            // For a non-electrical setup this returns before styling anything, so
            // base.UpdateOperationProperties is skipped as well.
            if (!(base.ConfigSetup is IPWElectricalConfigSetup))
                return;

            // Voltages
            GenericFormulaHelper.SetOperationProperties(_voltage_12, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3), 1);
            // The line voltages take the colours of phase voltages 1 and 3, because each is
            // referenced to phase 2 and named after its other phase.
            GenericFormulaHelper.SetOperationProperties(_voltage_32, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3), 1);

            // Currents
            GenericFormulaHelper.SetOperationProperties(_current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3), 1);
            // The calculated i_2 uses the phase 2 colour like a measured current; only its
            // SignalType, set in CreateFormulas, marks it as calculated.
            GenericFormulaHelper.SetOperationProperties(_current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3), 1);
            GenericFormulaHelper.SetOperationProperties(_current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3), 1);

            // Conversion n-1 to n
            GenericFormulaHelper.SetOperationProperties(_voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3), 1);
            GenericFormulaHelper.SetOperationProperties(_voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3), 1);
            GenericFormulaHelper.SetOperationProperties(_voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3), 1);

            base.UpdateOperationProperties();
        }

        protected override string GetVoltageChannelName(int index)
        {
            // Index 0 and 1 name the two line-voltage channels; any other index is reported
            // through PERC_ASSERT and falls back to the base name.
            if (index == 0)
                return "u_12";
            else if (index == 1)
                return "u_32";
            percLib32.PERC_ASSERT(true, "Unknown index in GetVoltageChannelName(): " + index.ToString(), percLib32.PercSeverity.PERC_SEVERITY_ERROR);

            return base.GetVoltageChannelName(index);
        }



        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(
                 IPWFormulaDatabase database, IPWCycleProvider cycleProvider,
            out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The helper collects every operation added below into _.Operations, which is deployed
            // and copied before the using block disposes it.
            using (GenericFormulaHelper _ = new GenericFormulaHelper(database.FormulaFactory))
            {
                _.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                _.AddComment("BLOCK formulas AC3 n-1 " + FormulaVersionInformation + " (identical to Phase to Star plus Voltage conversion)");
                _.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Formulas allocation
                _.AddRegionStart("Variable allocation");
                _.AddComment("START of Variable allocation");

                // Channel signals from configsetup
                var currents = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
                var voltages = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);

                // Channel order matters: current index 1 is phase 3, not phase 2, and voltage
                // index 1 is u_32. The harmonics loops further down rely on this mapping.
                var i_1 = _.AddAlias(Identifier + ".i_1", Identifier, currents[0]);
                var i_3 = _.AddAlias(Identifier + ".i_3", Identifier, currents[1]);

                var v_12 = _.AddAlias(Identifier + ".u_12", Identifier, voltages[0]);
                var v_32 = _.AddAlias(Identifier + ".u_32", Identifier, voltages[1]);

                _.AddComment("END of Variable allocation");
                _.AddRegionEnd("Variable allocation");
                #endregion Formulas allocation

                _.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Control frequency tracking
                IReadOnlyList<IPWFormulaOperation> cycleTrackingOperations = null;
                IPWFormulaInput locFrequencyTracking = null, locCycleTracking = null;
                // With a null cycle provider, controlFrequency and both tracking outputs stay
                // null, and AddOperations receives a null list.
                var controlFrequency = cycleProvider?.GenerateFormulas(database, out cycleTrackingOperations,
                    out locFrequencyTracking, out locCycleTracking);
                _.AddOperations(cycleTrackingOperations);
                #endregion Control frequency tracking

                _.AddRegionStart("Voltage transformation conversion n-1 to n");
                _.AddComment("START of computing the three phase voltages from the two voltages measured");
                // System Formulas
                var v12v32Sum = _.CreateSum(v_12, v_32);
                var divThree = _.CreateDivide(v12v32Sum, 
                                              3);

                // Computes u_1 = u_12 - (u_12 + u_32)/3, which equals (2·u_12 - u_32)/3. Add*
                // calls are given a name under Identifier, while the Create* terms are passed only
                // as operands.
                var voltageNMissing_1 = _.AddSubtract(Identifier + ".u_1", Identifier, v_12, 
                                                                                       divThree);
                // Computes u_2 = (-u_12 - u_32)/3.
                var voltageScaling = _.CreateMultiplication(-1, v_12);
                var voltageScalingMinusU32 = _.CreateSubtract(voltageScaling, v_32);
                var voltageNMissing_2 = _.AddDivide(Identifier + ".u_2", Identifier, 
                                                                                       voltageScalingMinusU32, 
                                                                                       3);
                // Computes u_3 = u_32 - (u_12 + u_32)/3, which equals (2·u_32 - u_12)/3, reusing
                // the divThree term built for u_1.
                var voltageNMissing_3 = _.AddSubtract(Identifier + ".u_3", Identifier, v_32, 
                                                                                       divThree);
                _.AddComment("END of computing the three phase voltages from the two voltages measured");

                _.AddComment("START of computing the missing current from the two currents measured");
                // System Formulas
                var currentScaling = _.CreateMultiplication(-1, i_1);
                // With no neutral conductor the three currents sum to zero, so i_2 = -i_1 - i_3.
                // For example, i_1 = 5 and i_3 = -2 give i_2 = -3.
                var currentNMissing_2 = _.AddSubtract(Identifier + ".i_2", Identifier, currentScaling, i_3);
                _.AddComment("END of computing the missing current from the two currents measured");

                _.AddRegionEnd("Voltage transformation conversion n-1 to n");

                // Passed with `in` to the power and phi helpers, which can still add entries
                // because only the reference is read-only. It is handed out through
                // possibleMainMeterConfigSetupInfos at the end.
                var possibleMainMeterConfigSetupInfosList = new List<IPWMainMeterConfigSetupInfo>();
                #region 3x channel 3 phase powercalculation e.g. Active Power per Channel
                // Arguments come in phase pairs: (i_1, u_1), (i_2, u_2), (i_3, u_3). The returned
                // input becomes the activePower out value.
                activePower = AddTreePhasePowerCalculations(_,
                    controlFrequency,
                    i_1, voltageNMissing_1, currentNMissing_2, voltageNMissing_2,
                    i_3, voltageNMissing_3,
                    locCycleTracking,
                    in possibleMainMeterConfigSetupInfosList);
                #endregion PowerCalculation

                AddThreePhasePhiCosPhiOperations(_,
                     controlFrequency,
                     i_1, voltageNMissing_1, currentNMissing_2, voltageNMissing_2,
                     i_3, voltageNMissing_3,
                     in possibleMainMeterConfigSetupInfosList);

                #region Full Three phase Fundamental RMS
                AddThreePhaseFundamentalRMSOperations(_,
                    controlFrequency,
                    i_1, voltageNMissing_1, currentNMissing_2, voltageNMissing_2,
                    i_3, voltageNMissing_3);
                #endregion Full Three phase Fundamental RMS

                #region SpaceVector currents transformation
                // The space vector transformation is built from the three currents only.
                AddThreePhaseSpaceVectorTransformationOperations(_,
                    i_1, currentNMissing_2, i_3);
                #endregion

                // Select filter buffers for Harmonics analysis based on the user selection
                var inputChannelsToBuffer = new List<IPWFormulaInput>() { i_1,      currentNMissing_2,   i_3 };
                // Slot order is phase 1, 2, 3, and slot 1 holds the calculated i_2 or u_2.
                var voltageChannelsToBuffer = new List<IPWFormulaInput>() {  voltageNMissing_1,  voltageNMissing_2,   voltageNMissing_3 };
                // Compare if the input signal is in the selected list of outputs.
                // If not, set the value to null, the collection of signals willl exclude this element
                //      as operations are not allowed to have null elements
                for (int x = 0; x < currents.Count; x++)
                {
                    // Selection is checked against the raw channel inputs, not their aliases.
                    // Channel index 1 (phase 3) maps to slot 2, so slot 1 is never cleared by
                    // these loops. For example, if only currents[1] is selected, the list becomes
                    // {null, i_2, i_3}.
                    if (!this.SelectedHarmonicsFormulas.Contains(currents[x]))
                        inputChannelsToBuffer[x == 1 ? 2 : x] = null;
                }
                for (int x = 0; x < voltages.Count; x++)
                {
                    if (!this.SelectedHarmonicsFormulas.Contains(voltages[x]))
                        voltageChannelsToBuffer[x == 1 ? 2 : x] = null;
                }

                #region NPhase Harmonic analysis
                // Harmonics are evaluated against HarmonicsRatedFundamentalFrequency and the
                // controlFrequency from cycle tracking.
                AddNPhaseHarmonicAnalysisOperations(_,
                    controlFrequency,
                    inputChannelsToBuffer, voltageChannelsToBuffer,
                    this.HarmonicsRatedFundamentalFrequency);
                #endregion

                _.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Measurement method formulas on methods scope stored in fields
                StoreFormula(ref _voltage_12, v_12, _);
                StoreFormula(ref _voltage_32, v_32, _);

                StoreFormula(ref _current_1, i_1, _);
                StoreFormula(ref _current_2, currentNMissing_2, _);
                StoreFormula(ref _current_3, i_3, _);

                StoreFormula(ref _voltage_1, voltageNMissing_1, _);
                StoreFormula(ref _voltage_2, voltageNMissing_2, _);
                StoreFormula(ref _voltage_3, voltageNMissing_3, _);

                UpdateOperationProperties();

                // update signal types in new output operations
                i_1.SignalType = PWSignalType.Current;
                i_3.SignalType = PWSignalType.Current;
                v_12.SignalType = PWSignalType.Voltage;
                v_32.SignalType = PWSignalType.Voltage;
                currentNMissing_2.SignalType = PWSignalType.Current_Calculated;
                voltageNMissing_1.SignalType = PWSignalType.Voltage_Calculated;
                voltageNMissing_2.SignalType = PWSignalType.Voltage_Calculated;
                voltageNMissing_3.SignalType = PWSignalType.Voltage_Calculated;

                // Deploys the collected operations as a region keyed by Identifier; the caller
                // receives a separate list copy of them.
                database.DeployRegion(Identifier, _.Operations, false);
                possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfosList;
                return new List<IPWFormulaOperation>(_.Operations);
            }
        }

    }
}
