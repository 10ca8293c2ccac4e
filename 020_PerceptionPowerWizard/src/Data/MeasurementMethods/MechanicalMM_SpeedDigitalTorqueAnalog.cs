/*
 * Builds the formula set that turns one analog torque channel and one digital speed channel into
 * per-cycle and instantaneous torque and speed, mechanical power, and their average and
 * fluctuation statistics. CreateFormulas aliases the raw channels, adds the cycle provider's
 * operations, derives the signals, stores each result in a field, deploys the region under
 * Identifier, and returns the operations. UpdateOperationProperties then sets units, colours and
 * scaling on those stored fields, so it relies on CreateFormulas having filled them.
 * CleanupRTFDBFormulas releases the same fields. A MEF-exported info class describes the method
 * and constructs it.
 */
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Mechanical Power: Computation of Power by Speed (digital) and Torque (analog)
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class MechanicalMM_SpeedDigitalTorqueAnalog : MechanicalMeasurementMethod, IPWMechanicalMeasurementMethodDigitalSpeed
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalMM_SpeedDigitalTorqueAnalog" /> class.
        /// </summary>
        /// <param name="measurementMethodInfo">The measurement method information.</param>
        /// <param name="powerWizardChannelManager">The power wizard channel manager.</param>
        /// <param name="parent">The parent.</param>
        public MechanicalMM_SpeedDigitalTorqueAnalog(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
            : base(measurementMethodInfo, powerWizardChannelManager, parent,
                new MechanicalConfigurationSetupRequirements(
                    1 /*torqueChannelCount*/, 0 /*powerChannelCount*/, 0 /*powerHFChannelCount*/, 1 /*speedChannelCount*/,
                    true /*supports24VpcChannels*/, true /*supports42VpcChannels*/
                ))
        {

        }

        #endregion

        #region Constructors that need to be called by derived classes

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalMM_SpeedDigitalTorqueAnalog"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected MechanicalMM_SpeedDigitalTorqueAnalog(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        #endregion

        #region Fields

        /// <summary>
        /// Holds intermediate formula inputs that have no named field of their own, such as the
        /// speed divided by 60 in the power formula, so CleanupRTFDBFormulas can dispose them.
        /// CreateFormulas fills this list in place through a local alias.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();
        /// <summary>
        /// Each of these fields is assigned only through StoreFormula in CreateFormulas and reset
        /// to null in CleanupRTFDBFormulas; between those calls UpdateOperationProperties
        /// dereferences them without null checks.
        /// </summary>
        private IPWFormulaInput _torque_raw; //Raw torque
        private IPWFormulaInput _angle_mech; //Angle out / shaft, mech.
        private IPWFormulaInput _rpm_A_pulse; //Speed Input 1
        private IPWFormulaInput _rpm_B_pulse; //Speed Input 2
        private IPWFormulaInput _rpm_Ref_pulse; //Speed Input 3
        private IPWFormulaInput _torque_inst; //Torque
        private IPWFormulaInput _speed_inst; //Speed
        private IPWFormulaInput _cycle_master_inst; //CycleMaster Insttantaneous              

        #endregion

        /// <summary>
        /// Fixed text that is appended to the header comment written at the top of the generated
        /// formula block.
        /// </summary>
        private string FormulaVersionInformation => String.Concat("version 2018 01 12");

        /// <summary>
        /// Cleanups the RTFDB formulas, i.e. clears any references to the returned formulas.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // The list is disposed and then cleared rather than set to null, so the same list
            // instance can be filled again by the next CreateFormulas call.
            _intermediates?.Dispose();
            _intermediates?.Clear();

            // Only the fields declared in this class are reset here; the torque, speed and power
            // fields shared with the base class are left to the base cleanup called below.
            _torque_raw = null;
            _angle_mech = null;
            _rpm_A_pulse = null;
            _rpm_B_pulse = null;
            _rpm_Ref_pulse = null;
            _torque_inst = null;
            _speed_inst = null;
            _cycle_master_inst = null;

            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Creates the connection diagram.
        /// </summary>
        /// <returns></returns>
        protected override Control CreateConnectionDiagram()
        {
            // The control receives this instance, so it can read the configuration and formulas of
            // this measurement method.
            return new MechanicalMM_UserControl(this);
        }

        #region Formulas related code

        /// <summary>
        /// Updates the operation unit.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            // If the configuration setup is not a mechanical one, nothing is updated, including
            // the base class properties, because the early return also skips the base call at the
            // end.
            if (!(this.ConfigSetup is IPWMechanicalConfigSetup configSetup))
            {
                return;
            }

            // Half of the configured speed span is used as the scaling value for both speed
            // signals; for example, a SpeedSpan of 6000 gives 3000. Torque signals use 1 instead.
            var maxSpeed = configSetup.SpeedSpan / 2d;

            _torque.SetOperationProperties("Nm", true, PowerWizardColors.TORQUE_1, 1);
            _speed.SetOperationProperties("RPM", true, PowerWizardColors.RPM_1, maxSpeed);

            // The raw torque and the shaft angle use the shared raw-data switch as their second
            // argument, while the derived signals pass true directly.
            _torque_raw.SetOperationProperties("Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1);
            _angle_mech.SetOperationProperties("degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_1, 1);

            _torque_inst.SetOperationProperties("Nm", true, PowerWizardColors.TORQUE_1, 1);
            _speed_inst.SetOperationProperties("RPM", true, PowerWizardColors.RPM_1, maxSpeed);

            // The three pulse aliases get an empty unit string, unlike the derived speed signals,
            // which are in RPM.
            _rpm_A_pulse.SetOperationProperties(string.Empty, true, PowerWizardColors.RPM_1, 1);
            _rpm_B_pulse.SetOperationProperties(string.Empty, true, PowerWizardColors.RPM_1, 1);
            _rpm_Ref_pulse.SetOperationProperties(string.Empty, true, PowerWizardColors.RPM_1, 1);

            _cycle_master_inst.SetOperationProperties(string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);

            base.UpdateOperationProperties();
        }

        protected override System.Collections.Generic.IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            using (var formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                var intermediates = this._intermediates;

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                formulaHelper.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                formulaHelper.AddRegionStart("Variable allocation");
                formulaHelper.AddComment("START of Variable allocation");

                // Takes the first entry of each channel list. The constructor's requirements ask
                // for exactly one torque channel and one speed channel.
                var torqueChannel = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque)[0];
                var speedChannel = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[0];

                // Aliases are named from Identifier plus a suffix, for example ".M_raw", and
                // grouped under Identifier, which keeps the names of several measurement points
                // apart.
                var torque_raw = formulaHelper.AddAlias(Identifier + ".M_raw", Identifier, torqueChannel);

                var angle_mech = formulaHelper.AddAlias(Identifier + ".y_mech", Identifier, speedChannel);

                // The pulse inputs come from the speed channel only when it is a digital speed
                // channel. Otherwise the 'as' casts leave all three null.
                var rpmPulseAChannel = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
                var rpmPulseBChannel = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
                var rpmPulseRefChannel = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;

                // For a string-based speed input, any missing pulse input is built from the speed
                // input under the names rpm_A, rpm_B or rpm_Ref. For other inputs, null pulse
                // channels are passed on to AddAlias unchanged.
                if (speedChannel is FormulaStringInput)
                {
                    if (rpmPulseAChannel == null)
                    {
                        rpmPulseAChannel = new FormulaReplaceNameStringInput(speedChannel, "rpm_A");
                    }

                    if (rpmPulseBChannel == null)
                    {
                        rpmPulseBChannel = new FormulaReplaceNameStringInput(speedChannel, "rpm_B");
                    }

                    if (rpmPulseRefChannel == null)
                    {
                        rpmPulseRefChannel = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref");
                    }
                }

                // These three aliases are stored and coloured, but no formula in this method reads
                // them.
                var rpm_A_pulse = formulaHelper.AddAlias(Identifier + ".rpm_A", Identifier, rpmPulseAChannel);
                var rpm_B_pulse = formulaHelper.AddAlias(Identifier + ".rpm_B", Identifier, rpmPulseBChannel);
                var rpm_Ref_pulse = formulaHelper.AddAlias(Identifier + ".rpm_Ref", Identifier, rpmPulseRefChannel);

                formulaHelper.AddComment("END of Variable allocation");
                formulaHelper.AddRegionEnd("Variable allocation");

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                IReadOnlyList<IPWFormulaOperation> cycleOps = null;
                IPWFormulaInput cycle_Length = null;
                IPWFormulaInput cycle_Master = null;
                // With no cycle provider, the relative cycle count and all three out values stay
                // null. The null cycleOps is then handed to AddOperations, and the null cycle
                // count reaches the cycle mean and cycle RPM formulas.
                IPWFormulaInput cycleRelativeCycleCount = cycleProvider?.GenerateFormulas(database, out cycleOps, out cycle_Length, out cycle_Master);

                // The cycle provider's operations are added before the cycle-based formulas that
                // use its cycle count, so the block lists them in that order.
                formulaHelper.AddOperations(cycleOps);

                
                formulaHelper.AddRegionStart("Instantaneous Cycle computation");
                formulaHelper.AddComment("START of Computing the cycle based signals");

                // The instantaneous time constant is aliased under this Identifier, which gives
                // the instantaneous cycle its own named input. The alias is stored later in a base
                // class field.
                var instantaneousTimeConstant = formulaHelper.AddAlias(Identifier + ".Instantaneous_time", Identifier, this.InstantaneousTimeConstant);

                // The instantaneous cycle interval is built from the time constant, with the raw
                // torque as its reference signal. It drives the instantaneous torque and speed
                // below, separately from the provider's cycles.
                var cycle_Master_inst = formulaHelper.AddCycleInterval(Identifier + ".Cycle_Master_inst", Identifier, instantaneousTimeConstant, torque_raw);

                formulaHelper.AddComment("END of Computing the cycle based signals");
                formulaHelper.AddRegionEnd("Instantaneous Cycle computation");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                formulaHelper.AddRegionStart("Cycle based computations");
                formulaHelper.AddComment("START of Computing the cycle based signals");

                // Torque and speed are each derived per provider cycle. Each one then gets an
                // average mean and standard deviation and a fluctuation mean and standard
                // deviation, all using the Diagram's time, sample count, Bessel and skip inputs.
                var torque = formulaHelper.AddCycleMean(Identifier + ".M", Identifier, torque_raw, cycleRelativeCycleCount);
                // When Diagram is null, every statistic input passed here is null.
                var torque_mean = formulaHelper.AddAverageMean(torque, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                var torque_stddev = formulaHelper.AddAverageStdDev(torque, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
                var torque_fluct_mean = formulaHelper.AddFluctuationMean(torque, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
                var torque_fluct_stddev = formulaHelper.AddFluctuationStdDev(torque, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

                // Speed is derived from the mechanical angle alias, which wraps the digital speed
                // channel, not from the pulse aliases.
                var speed = formulaHelper.AddCycleRPM(Identifier + ".n", Identifier, angle_mech, cycleRelativeCycleCount);
                var speed_mean = formulaHelper.AddAverageMean(speed, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                var speed_stddev = formulaHelper.AddAverageStdDev(speed, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
                var speed_fluct_mean = formulaHelper.AddFluctuationMean(speed, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
                var speed_fluct_stddev = formulaHelper.AddFluctuationStdDev(speed, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

                // The instantaneous signals use the same raw inputs as the cycle signals but the
                // instantaneous cycle interval instead of the provider's cycle count.
                var torque_inst = formulaHelper.AddCycleMean(Identifier + ".M_inst", Identifier, torque_raw, cycle_Master_inst);
                var speed_inst = formulaHelper.AddCycleRPM(Identifier + ".n_inst", Identifier, angle_mech, cycle_Master_inst);     
                
                formulaHelper.AddComment("END of Computing the cycle based signals");
                formulaHelper.AddRegionEnd("Cycle based computations");

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);


                formulaHelper.AddRegionStart("Power computations");
                formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");

                formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Speed in RPM divided by 60 gives revolutions per second. The result goes into
                // the intermediates list so it is disposed at cleanup, because no named field
                // holds it.
                var omega = formulaHelper.CreateDivide(speed, 60); intermediates.Add(omega);

                // Power is 2 × π × torque × revolutions per second. For example, 10 Nm at 3000 RPM
                // gives 2 × π × 10 × 50 ≈ 3141.6. It uses the per-cycle torque and speed, not the
                // instantaneous ones.
                var power_mech = formulaHelper.AddMultiplication(Identifier + ".P_mech", Identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque, omega);

                var power_mech_mean = formulaHelper.AddAverageMean(power_mech, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                var power_mech_stddev = formulaHelper.AddAverageStdDev(power_mech, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
                var power_mech_fluct_mean = formulaHelper.AddFluctuationMean(power_mech, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
                var power_mech_fluct_stddev = formulaHelper.AddFluctuationStdDev(power_mech, Identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

                // The per-cycle mechanical power is the value returned as this method's active
                // power.
                activePower = power_mech;

                formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
                formulaHelper.AddRegionEnd("Power computations");

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Store the formula in the appropriate variable.
                MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
                // StoreFormula writes each new formula into its field through ref; the first call
                // receives the same list object that the local intermediates already refers to.
                MeasurementMethod.StoreFormula(ref _torque_raw, torque_raw, formulaHelper);
                MeasurementMethod.StoreFormula(ref _angle_mech, angle_mech, formulaHelper);

                MeasurementMethod.StoreFormula(ref _rpm_A_pulse, rpm_A_pulse, formulaHelper);
                MeasurementMethod.StoreFormula(ref _rpm_B_pulse, rpm_B_pulse, formulaHelper);
                MeasurementMethod.StoreFormula(ref _rpm_Ref_pulse, rpm_Ref_pulse, formulaHelper);

                MeasurementMethod.StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant, formulaHelper);
                MeasurementMethod.StoreFormula(ref _cycle_master_inst, cycle_Master_inst, formulaHelper);

                MeasurementMethod.StoreFormula(ref _torque, torque, formulaHelper);
                MeasurementMethod.StoreFormula(ref _torque_mean, torque_mean, formulaHelper);
                MeasurementMethod.StoreFormula(ref _torque_stddev, torque_stddev, formulaHelper);
                MeasurementMethod.StoreFormula(ref _torque_fluctuation_mean, torque_fluct_mean, formulaHelper);
                MeasurementMethod.StoreFormula(ref _torque_fluctuation_stddev, torque_fluct_stddev, formulaHelper);

                MeasurementMethod.StoreFormula(ref _speed, speed, formulaHelper);
                MeasurementMethod.StoreFormula(ref _speed_mean, speed_mean, formulaHelper);
                MeasurementMethod.StoreFormula(ref _speed_stddev, speed_stddev, formulaHelper);
                MeasurementMethod.StoreFormula(ref _speed_fluctuation_mean, speed_fluct_mean, formulaHelper);
                MeasurementMethod.StoreFormula(ref _speed_fluctuation_stddev, speed_fluct_stddev, formulaHelper);

                MeasurementMethod.StoreFormula(ref _torque_inst, torque_inst, formulaHelper);
                MeasurementMethod.StoreFormula(ref _speed_inst, speed_inst, formulaHelper);
                
                MeasurementMethod.StoreFormula(ref _power_mech, power_mech, formulaHelper);
                MeasurementMethod.StoreFormula(ref _power_mech_mean, power_mech_mean, formulaHelper);
                MeasurementMethod.StoreFormula(ref _power_mech_stddev, power_mech_stddev, formulaHelper);
                MeasurementMethod.StoreFormula(ref _power_mech_fluctuation_mean, power_mech_fluct_mean, formulaHelper);
                MeasurementMethod.StoreFormula(ref _power_mech_fluctuation_stddev, power_mech_fluct_stddev, formulaHelper);

                // Called after all stores, because it dereferences the stored fields and would
                // fail if they were still null.
                this.UpdateOperationProperties();

                // Signal types are set on the new formulas only, after they have been stored.
                torque.SignalType = PWSignalType.CycleTorque;
                speed.SignalType = PWSignalType.CycleSpeed;
                angle_mech.SignalType = PWSignalType.Angle;
                torque_inst.SignalType = PWSignalType.Torque;
                speed_inst.SignalType = PWSignalType.Speed;
                power_mech.SignalType = PWSignalType.MechanicalPower;
                cycle_Master_inst.SignalType = PWSignalType.Cycle_Master;

                // The collected operations are deployed to the database as a region named after
                // Identifier, with false as the last argument.
                database.DeployRegion(this.Identifier, formulaHelper.Operations, false);

                var mainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
                // The main meter options are built from the per-cycle torque, speed and power and
                // from the provider's cycle master, which is null when there is no cycle provider.
                AddSingleMechanicalMainMeterConfigSetups(torque, speed, power_mech, cycle_Master, ref mainMeterConfigSetupInfos);

                possibleMainMeterConfigSetupInfos = mainMeterConfigSetupInfos;

                // A new list is built from the helper's operations before the using block ends and
                // disposes the helper.
                return new List<IPWFormulaOperation>(formulaHelper.Operations);
            }
        }
        #endregion
    }

    /// <summary>
    /// The infos about this measurement method.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class MechanicalMM_SpeedDigitalTorqueAnalogInfo : IPWMeasurementMethodInfo, ISerializable
    {
        /// <summary>
        /// A public parameterless constructor lets MEF create the exported instance.
        /// </summary>
        public MechanicalMM_SpeedDigitalTorqueAnalogInfo()
        {
        }

        /// <summary>
        /// Name and description come from localized resources.
        /// </summary>
        string IPWMeasurementMethodInfo.Name => Resources.IDS_MECH_ANATORQUE_DIGSPEED_NAME;
        string IPWMeasurementMethodInfo.Description => Resources.IDS_MECH_ANATORQUE_DIGSPEED_DESC;

        /// <summary>
        /// The info object passes itself to the measurement method, so the created method can refer
        /// back to this descriptor.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            return new MechanicalMM_SpeedDigitalTorqueAnalog(this, powerWizardChannelManager, parent);
        }
        /// <summary>
        /// Reports the concrete type this descriptor creates.
        /// </summary>
        Type IPWMeasurementMethodInfo.MeasurementMethodType => typeof(MechanicalMM_SpeedDigitalTorqueAnalog);

        /// <summary>
        /// The class holds no state, so the deserialization constructor reads nothing.
        /// </summary>
        internal MechanicalMM_SpeedDigitalTorqueAnalogInfo(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// No data is written, which matches the empty deserialization constructor above.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }

    /// <summary>
    /// Provides a single access point to define if RAW DATA should be provided by the measurment methods.
    /// </summary>
    [ExcludeFromCodeCoverage]
    static class RAW_DATA_DEFINER
    {
        /// <summary>
        /// A single shared switch passed as the raw-data flag for the raw torque and angle signals;
        /// as written it always returns true.
        /// </summary>
        internal static bool ENABLE_RAW_DATA => true;
    }
}
