/*
 * Builds the formula chain for a mechanical measurement that reads one digital torque channel and
 * one analog speed channel. The raw inputs are aliased and then averaged per cycle, once on the
 * cycle provider's signal and once on this method's own cycle-master interval. Mean, standard
 * deviation and fluctuation statistics and the mechanical power are derived from these averages.
 * CreateFormulas stores every result in a field before it calls UpdateOperationProperties, because
 * that method styles those fields. The operations are then deployed as a region named by
 * Identifier, and CleanupRTFDBFormulas disposes the helper formulas and resets the fields so the
 * chain can be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Serializable measurement method; its own formula fields are filled only by CreateFormulas
    /// and are null until then or after cleanup.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class MechanicalMM_SpeedAnalogTorqueDigital : MechanicalMeasurementMethod
    {
#pragma warning disable CA1802
        #region Fields

        /// <summary>
        /// Register-based torque pulse alias, created together with the raw aliases in the variable
        /// allocation region.
        /// </summary>
        private IPWFormulaInput _torque_raw_pulse;
        /// <summary>
        /// Alias of the digital torque channel input; every torque average is computed from it.
        /// </summary>
        private IPWFormulaInput _torque_raw;
        /// <summary>
        /// Alias of the analog speed channel input; every speed average is computed from it.
        /// </summary>
        private IPWFormulaInput _speed_raw;
        /// <summary>
        /// Torque averaged on this method's own cycle-master interval rather than on the cycle
        /// provider's cycle.
        /// </summary>
        private IPWFormulaInput _torque_inst;
        /// <summary>
        /// Speed averaged on the same cycle-master interval as the torque, so the two instantaneous
        /// values line up.
        /// </summary>
        private IPWFormulaInput _speed_inst;
        /// <summary>
        /// Cycle interval detected from the raw torque signal, which gives a cycle even when
        /// another cycle is substituted.
        /// </summary>
        private IPWFormulaInput _cycle_master_inst;

        /// <summary>
        /// Helper operations, such as speed divided by 60, that no named field holds;
        /// CreateFormulas appends to this same list instance, and cleanup disposes the entries.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

        #endregion Fields
#pragma warning restore CA1802

        /// <summary>
        /// The base receives a requirements object built from fixed arguments; CreateFormulas then
        /// reads index 0 of the DigitalTorque and AnalogSpeed channel inputs.
        /// </summary>
        public MechanicalMM_SpeedAnalogTorqueDigital(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent) :
            base(measurementMethodInfo, powerWizardChannelManager, parent, new MechanicalConfigurationSetupRequirements(0, 1, 1, 0, true, false))
        {
        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        protected MechanicalMM_SpeedAnalogTorqueDigital(SerializationInfo info, StreamingContext context) : base(info, context) { }

        internal override void CleanupRTFDBFormulas()
        {
            // The entries are disposed first and the list is then cleared, so the same instance
            // starts empty for the next CreateFormulas; ?. skips both calls when the list is null.
            _intermediates?.Dispose(); _intermediates?.Clear();

            // Nulling the references makes UpdateOperationProperties see no stale formulas until
            // CreateFormulas runs again.
            _torque_raw_pulse = null;
            _torque_raw = null;
            _speed_raw = null;
            _torque_inst = null;
            _speed_inst = null;
            _cycle_master_inst = null;

            // The base call runs last and resets the shared fields such as _torque, _speed and the
            // power statistics.
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Embedded in the header comment of the generated formula block, so the deployed formulas
        /// show which generator produced them.
        /// </summary>
        private string FormulaVersionInformation => "version 2018 01 12";

        protected override Control CreateConnectionDiagram()
        {
            // The diagram control receives this instance, which gives it access to the method's
            // data.
            return new MechanicalMM_UserControl(this);
        }
        #region MeasurementMethod members

        protected override void UpdateOperationProperties()
        {
            var configSetup = ConfigSetup as IPWMechanicalConfigSetup;
            // When the setup is not mechanical the method returns early, and then neither these
            // outputs nor the base outputs are styled.
            if (configSetup == null)
            {
                return;
            }

            // torque  M  [Nm]
            GenericFormulaHelper.SetOperationProperties(_torque, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);

            // speed  n  [rpm]
            GenericFormulaHelper.SetOperationProperties(_speed, "RPM", true, PowerWizardColors.RPM_1, 1.0);

            //rawData
            GenericFormulaHelper.SetOperationProperties(_torque_raw, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1.0);
            // The raw aliases are shown only when RAW_DATA_DEFINER.ENABLE_RAW_DATA is set, while
            // the derived torque and speed are always shown.
            GenericFormulaHelper.SetOperationProperties(_speed_raw, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_1, 1.0);

            // Computation of the instantaneous torque / speed values
            GenericFormulaHelper.SetOperationProperties(_torque_inst, "Nm", true, PowerWizardColors.TORQUE_1, 1.0);
            GenericFormulaHelper.SetOperationProperties(_speed_inst, "RPM", true, PowerWizardColors.RPM_1, 1.0);

            // Register based torque pulse formula
            GenericFormulaHelper.SetOperationProperties(_torque_raw_pulse, string.Empty, true, PowerWizardColors.TORQUE_1, 1.0);
            // Instantaneous frequency measured by the cycle master (necessary for a substitution mode)
            GenericFormulaHelper.SetOperationProperties(_cycle_master_inst, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1.0);

            // The base styles the shared outputs, such as power and the statistics, after the
            // method-specific ones.
            base.UpdateOperationProperties();
        }

        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The helper collects the operations and is disposed at the end of the block, so its
            // Operations are copied into a new list before it is left.
            using (GenericFormulaHelper addFormula = new GenericFormulaHelper(database.FormulaFactory))
            {
                // The local refers to the field's list, so intermediates added here are the ones
                // cleanup later disposes.
                var intermediates = _intermediates;
                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                addFormula.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);
                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                addFormula.AddRegionStart("Variable allocation");
                addFormula.AddComment("START of Variable allocation");
                // Index 0 takes the first input of the channel type and throws if the setup
                // supplies none.
                var torqueRawPulse = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[0];
                var speedRawPulse = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed)[0];
                IPWFormulaInput clockTime = null;

                // Names are prefixed with Identifier, so every alias belongs to this measurement's
                // region and does not clash with other measurement points.
                var torqueRaw = addFormula.AddAlias(Identifier + ".M_raw", Identifier, torqueRawPulse);
                var speedRaw = addFormula.AddAlias(Identifier + ".n_raw", Identifier, speedRawPulse);

                var torqueRawPulseRegister = addFormula.AddAlias(Identifier + ".Torque_Raw", Identifier, clockTime);
                addFormula.AddComment("END of Variable allocation");
                addFormula.AddRegionEnd("Variable allocation");
                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                IReadOnlyList<IPWFormulaOperation> cycleOperations = null;
                IPWFormulaInput torqueForCycle = null, speedForCycle = null;
                // Generate the cycle formulas of the cycle provider
                var torqueInstantaneous = cycleProvider?.GenerateFormulas(database, out cycleOperations, out torqueForCycle, out speedForCycle);
                addFormula.AddOperations(cycleOperations);

                addFormula.AddRegionStart("Instantaneous Cycle computation");
                addFormula.AddComment("START of Computing the cycle based signals");
                // An alias of InstantaneousTimeConstant, so the cycle interval refers to a named
                // formula in this region.
                var instantaneousTimeConstantAlias = addFormula.AddAlias(Identifier + ".Instantaneous_time", Identifier, InstantaneousTimeConstant);
                //////////////////////////////////////////////////////////////////////////////////////////////////
                /// Instantaneous Cycle formula - Needed for substitution
                ///
                var cycleMasterInst = addFormula.AddCycleInterval(Identifier + ".Cycle_Master_inst", Identifier, instantaneousTimeConstantAlias, torqueRaw);
                addFormula.AddComment("END of Computing the cycle based signals");
                addFormula.AddRegionEnd("Instantaneous Cycle computation");

                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                addFormula.AddRegionStart("Cycle based computations");
                addFormula.AddComment("START of Computing the cycle based signals");
                ////////////////////////////////////////////////////////////////////////////////////////////////////////
                /// Completing all equations
                ///
                var torque = addFormula.AddCycleMean(Identifier + ".M", Identifier, torqueRaw, torqueInstantaneous);

                // When Diagram is null every settings argument passed here is null.
                var torqueMean = addFormula.AddAverageMean(torque, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageTotalSamplesFormulaInput, this.Diagram?.AverageSkipFormulaInput);
                var torqueStdDev = addFormula.AddAverageStdDev(torque, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageTotalSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput, this.Diagram?.AverageSkipFormulaInput);

                var torqueFluctuationMean = addFormula.AddFluctuationMean(torque, Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationTotalSamplesFormulaInput, this.Diagram?.FluctuationSkipFormulaInput);
                var torqueFluctuationStdDev = addFormula.AddFluctuationStdDev(torque, Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationTotalSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput, this.Diagram?.FluctuationSkipFormulaInput);

                var speed = addFormula.AddCycleMean(Identifier + ".n", Identifier, speedRaw, torqueInstantaneous);

                var speedMean = addFormula.AddAverageMean(speed, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageTotalSamplesFormulaInput, this.Diagram?.AverageSkipFormulaInput);

                var speedStdDev = addFormula.AddAverageStdDev(speed, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageTotalSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput, this.Diagram?.AverageSkipFormulaInput);

                var speedFluctuationMean = addFormula.AddFluctuationMean(speed, Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationTotalSamplesFormulaInput, this.Diagram?.FluctuationSkipFormulaInput);
                var speedFluctuationStdDev = addFormula.AddFluctuationStdDev(speed, Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationTotalSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput, this.Diagram?.FluctuationSkipFormulaInput);

                // The _inst variants use cycleMasterInst in place of the provider's cycle, so they
                // exist even when substitution is needed.
                var torqueInst = addFormula.AddCycleMean(Identifier + ".M_inst", Identifier, torqueRaw, cycleMasterInst);
                var speedInst = addFormula.AddCycleMean(Identifier + ".n_inst", Identifier, speedRaw, cycleMasterInst);
                addFormula.AddComment("END of Computing the cycle based signals");
                addFormula.AddRegionEnd("Cycle based computations");

                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                addFormula.AddRegionStart("Power computations");
                addFormula.AddComment("START of Computing the mechanical power / Mechanische Leistung");
                addFormula.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");
                // The rpm speed is turned into revolutions per second: 3000 rpm / 60 = 50 1/s.
                var speedBY60 = addFormula.CreateDivide(speed, 60);
                // No named field keeps this division, so it is kept in intermediates to be
                // disposed on cleanup.
                intermediates.Add(speedBY60);

                // P = 2·π·M·n/60; with M = 10 Nm and n = 3000 rpm this gives 2·π·10·50 ≈ 3141.6 W.
                var powerMech = addFormula.AddMultiplication(Identifier + ".P_mech", Identifier,
                    new FormulaNumericalInput(2), addFormula.CreatePI(), torque, speedBY60); // in SI base units [W]

                var powerMechMean = addFormula.AddAverageMean(powerMech, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageTotalSamplesFormulaInput, this.Diagram?.AverageSkipFormulaInput);

                var powerMechStdDev = addFormula.AddAverageStdDev(powerMech, Identifier, this.Diagram?.AverageTimeFormulaInput, this.Diagram?.AverageTotalSamplesFormulaInput, this.Diagram?.AverageBesselCompensationFormulaInput, this.Diagram?.AverageSkipFormulaInput);

                var powerMechFluctuationMean = addFormula.AddFluctuationMean(powerMech, Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationTotalSamplesFormulaInput, this.Diagram?.FluctuationSkipFormulaInput);
                var powerMechFluctuationStdDev = addFormula.AddFluctuationStdDev(powerMech, Identifier, this.Diagram?.FluctuationTimeFormulaInput, this.Diagram?.FluctuationTotalSamplesFormulaInput, this.Diagram?.FluctuationBesselCompensationFormulaInput, this.Diagram?.FluctuationSkipFormulaInput);

                // Power is handed out through activePower so callers can use the mechanical power
                // directly.
                activePower = powerMech; // Interface to get active power for electric
                addFormula.AddComment("END of Computing the mechanical power / Mechanische Leistung");

                addFormula.AddRegionEnd("Power computations");

                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                addFormula.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Store the formulas
                StoreFormula(ref _intermediates, intermediates, addFormula);
                // Every result is stored before UpdateOperationProperties runs, because that
                // method reads these fields.
                StoreFormula(ref _torque_raw_pulse, torqueRawPulseRegister, addFormula);
                StoreFormula(ref _torque_raw, torqueRaw, addFormula);
                StoreFormula(ref _speed_raw, speedRaw, addFormula);
                StoreFormula(ref _torque_inst, torqueInst, addFormula);
                StoreFormula(ref _speed_inst, speedInst, addFormula);
                StoreFormula(ref _cycle_master_inst, cycleMasterInst, addFormula);
                StoreFormula(ref _power_mech, powerMech, addFormula);
                StoreFormula(ref _speed, speed, addFormula);
                StoreFormula(ref _torque, torque, addFormula);
                StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstantAlias, addFormula);
                StoreFormula(ref _power_mech_mean, powerMechMean, addFormula);
                StoreFormula(ref _speed_mean, speedMean, addFormula);
                StoreFormula(ref _torque_mean, torqueMean, addFormula);
                StoreFormula(ref _power_mech_stddev, powerMechStdDev, addFormula);
                StoreFormula(ref _speed_stddev, speedStdDev, addFormula);
                StoreFormula(ref _torque_stddev, torqueStdDev, addFormula);
                StoreFormula(ref _power_mech_fluctuation_mean, powerMechFluctuationMean, addFormula);
                StoreFormula(ref _speed_fluctuation_mean, speedFluctuationMean, addFormula);
                StoreFormula(ref _torque_fluctuation_mean, torqueFluctuationMean, addFormula);
                StoreFormula(ref _power_mech_fluctuation_stddev, powerMechFluctuationStdDev, addFormula);
                StoreFormula(ref _speed_fluctuation_stddev, speedFluctuationStdDev, addFormula);
                StoreFormula(ref _torque_fluctuation_stddev, torqueFluctuationStdDev, addFormula);

                // special signals types
                UpdateOperationProperties();

                // Signal types are set after styling; cycle-based and cycle-master-based values
                // get distinct types so consumers can tell them apart.
                torque.SignalType = PWSignalType.CycleTorque;
                speed.SignalType = PWSignalType.CycleSpeed;
                torqueInst.SignalType = PWSignalType.Torque;
                speedInst.SignalType = PWSignalType.Speed;
                powerMech.SignalType = PWSignalType.MechanicalPower;
                cycleMasterInst.SignalType = PWSignalType.Cycle_Master;

                // The operations are deployed under Identifier and are still owned by the helper.
                database.DeployRegion(Identifier, addFormula.Operations, false);

                // Create one possible main meter config setup
                List<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfosLocal = new List<IPWMainMeterConfigSetupInfo>();
                // speedForCycle is null when there is no cycle provider and is passed on
                // unchanged.
                AddSingleMechanicalMainMeterConfigSetups(torque, speed, powerMech, speedForCycle, ref possibleMainMeterConfigSetupInfosLocal);

                possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupInfosLocal;
                // A copy is returned because the helper, and with it its Operations, is disposed
                // when the using block ends.
                return new List<IPWFormulaOperation>(addFormula.Operations);
            }
        }

        #endregion MeasurementMethod members
    }
}
