/*
 * Builds the formula set for a gearbox measurement in which one shaft side is measured and the
 * other is computed from a speed ratio and an efficiency ratio. CreateFormulas picks one of four
 * builders by whether torque and speed come from analog or digital channels. Each builder derives
 * the measured side's cycle torque, speed, mechanical power and their average and fluctuation
 * statistics, and then CreateFormulas_Output or CreateFormulas_Input scales them onto the other
 * side. The handles are kept in private fields that UpdateOperationProperties restyles when a
 * ratio changes and CleanupRTFDBFormulas resets. MeasureAtA and both ratios are serialized, while
 * the analog/digital choice comes from the setup requirements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    /// <summary>
    /// Defines the <see cref="MechanicalMeasurementMethod"/> which allows to measure a mechanical Power and efficiency.
    /// Configuration requirements:
    /// a) Analog table given Torque and Speed on input and gear ratio on speed and torque on output
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [Serializable()]
    class GearboxMM : MechanicalMeasurementMethod,
        IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod,
        IPWGearboxMeasurementMethod
    {
        /// <summary>
        /// Handles to the formulas built by the last CreateFormulas run. Fields ending in _in
        /// always hold A-side signals and fields ending in _out hold B-side signals. MeasureAtA
        /// decides which of the two sides comes straight from the channels and which is scaled by
        /// the ratios. CleanupRTFDBFormulas nulls every one of them, and UpdateOperationProperties
        /// reads them to assign unit, flag, color and a numeric setting.
        /// </summary>
        private IPWFormulaInput _cycle_master_inst;
        /// <summary>
        /// Holds the alias formula for the speed ratio constant. The SpeedRatio setter uses it to
        /// push a new value into a live formula through IPWUpdateValue without a rebuild. It is
        /// null before the first build and after cleanup, and then the null-conditional push is
        /// skipped.
        /// </summary>
        private IPWFormulaInput _speedRatio;
        /// <summary>
        /// Alias formula for the efficiency ratio constant, updated in place by the EfficiencyRatio
        /// setter in the same way as _speedRatio.
        /// </summary>
        private IPWFormulaInput _efficiencyRatio;
        /// <summary>
        /// Divide formula EfficiencyRatio / SpeedRatio that both derivation directions use for
        /// torque. With SpeedRatio 2 and EfficiencyRatio 0.9 it evaluates to 0.45.
        /// </summary>
        private IPWFormulaInput _torqueRatio;
        /// <summary>
        /// Raw aliases of the measured channels. _torqueRaw is produced in every mode, _speedRaw
        /// only when speed is analog, and _angle (the y_mech alias) only when speed is digital.
        /// CreateFormulas hands null to whichever of them the active mode does not produce.
        /// </summary>
        private IPWFormulaInput _torqueRaw;
        private IPWFormulaInput _speedRaw;
        private IPWFormulaInput _angle;
        private IPWFormulaInput _torque_in;
        private IPWFormulaInput _speed_in;
        /// <summary>
        /// Instantaneous torque and speed, averaged over the instantaneous cycle master instead of
        /// the configured cycle. The torque pair exists only when torque is digital and the speed
        /// pair only when speed is digital. Otherwise the builders pass back null for them.
        /// </summary>
        private IPWFormulaInput _torqueInst_in;
        private IPWFormulaInput _speedInst_in;
        /// <summary>
        /// Mechanical power of the A side. Whichever side is measured, it is recomputed from that
        /// side's own torque and speed and is not scaled from the other side's power.
        /// </summary>
        private IPWFormulaInput _activePower_in;
        private IPWFormulaInput _torque_out;
        private IPWFormulaInput _speed_out;
        private IPWFormulaInput _torqueInst_out;
        private IPWFormulaInput _speedInst_out;
        private IPWFormulaInput _activePower_out;
        /// <summary>
        /// Average statistics of each side's cycle signals, built from the Diagram's average time,
        /// total-samples, skip and Bessel-compensation inputs. UpdateOperationProperties gives each
        /// statistic the same settings as the signal it was computed from.
        /// </summary>
        private IPWFormulaInput _torque_in_mean;
        private IPWFormulaInput _speed_in_mean;
        private IPWFormulaInput _activePower_in_mean;
        private IPWFormulaInput _torque_out_mean;
        private IPWFormulaInput _speed_out_mean;
        private IPWFormulaInput _activePower_out_mean;
        /// <summary>
        /// Standard deviations over the same average window as the means above, with the
        /// Bessel-compensation input added.
        /// </summary>
        private IPWFormulaInput _torque_in_stddev;
        private IPWFormulaInput _speed_in_stddev;
        private IPWFormulaInput _activePower_in_stddev;
        private IPWFormulaInput _torque_out_stddev;
        private IPWFormulaInput _speed_out_stddev;
        private IPWFormulaInput _activePower_out_stddev;
        /// <summary>
        /// Fluctuation statistics, built the same way as the average ones but from the Diagram's
        /// separate fluctuation time, sample, skip and Bessel inputs.
        /// </summary>
        private IPWFormulaInput _torque_in_fluctuation_mean;
        private IPWFormulaInput _speed_in_fluctuation_mean;
        private IPWFormulaInput _activePower_in_fluctuation_mean;
        private IPWFormulaInput _torque_out_fluctuation_mean;
        private IPWFormulaInput _speed_out_fluctuation_mean;
        private IPWFormulaInput _activePower_out_fluctuation_mean;
        private IPWFormulaInput _torque_in_fluctuation_stddev;
        private IPWFormulaInput _speed_in_fluctuation_stddev;
        private IPWFormulaInput _activePower_in_fluctuation_stddev;
        private IPWFormulaInput _torque_out_fluctuation_stddev;
        private IPWFormulaInput _speed_out_fluctuation_stddev;
        private IPWFormulaInput _activePower_out_fluctuation_stddev;

        #region private fields serialization naming
        /// <summary>
        /// Keys under which GetObjectData writes the three gearbox settings and the serialization
        /// constructor reads them back. Both sides must use the same strings. Renaming one means
        /// values stored under the old key are no longer read.
        /// </summary>
        private const string serMeasureAtA = "GearboxMM.MeasureAtA";
        private const string serSpeedRatio = "GearboxMM.SpeedRatio";
        private const string serEfficiencyRatio = "GearboxMM.EfficiencyRatio";
        #endregion

        /// <summary>
        /// Unnamed speed/60 helper expressions, one created by every side builder for its power
        /// formula. CleanupRTFDBFormulas disposes and clears them but never replaces the list
        /// object, so each rebuild appends to the same instance.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

        /// <summary>
        /// True means the measured channels are wired as the A side (the _in values), and the B
        /// side is derived by multiplying with the ratios. False reverses this: the channels feed
        /// the B side and A is derived by dividing. Every mode builder reads it when formulas are
        /// created.
        /// </summary>
        private bool MeasureAtA { get; set; } = true;
        /// <summary>
        /// Speed ratio between the sides, with n_B = n_A × SpeedRatio. With 2 and 1500 RPM on A,
        /// the B side reads 3000 RPM. It is also the divisor of the torque ratio.
        /// </summary>
        private double SpeedRatio { get; set; } = 1;
        /// <summary>
        /// Efficiency ratio, the numerator of the torque ratio EfficiencyRatio / SpeedRatio. Torque
        /// scales by EfficiencyRatio / SpeedRatio and speed by SpeedRatio, so B-side power always
        /// equals EfficiencyRatio times A-side power.
        /// </summary>
        private double EfficiencyRatio { get; set; } = 1;

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GearboxMM"/> class.
        /// </summary>
        public GearboxMM(
            IPWMeasurementMethodInfo measurementMethodInfo,
            IPWHardwareManager powerWizardChannelManager,
            IPWMeasurementPoint parent) :
            base(
                measurementMethodInfo,
                powerWizardChannelManager,
                parent,
                new MechanicalConfigurationSetupRequirements(1,
                    useDigitalSpeedPosition: false,
                    allTuplesAreRelated: true))
        {
        }

        /// <summary>
        /// Deserialization constructor. The base restores its shared state first, and then the
        /// three gearbox settings are read under their keys. Each call gets the property's
        /// initializer value (true, 1, 1) as its second argument. Nothing here restores formula
        /// handles; they are filled by the next CreateFormulas run.
        /// </summary>
        protected GearboxMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            MeasureAtA = info.GetValue(serMeasureAtA, MeasureAtA);
            SpeedRatio = info.GetValue(serSpeedRatio, SpeedRatio);
            EfficiencyRatio = info.GetValue(serEfficiencyRatio, EfficiencyRatio);
        }

        /// <summary>
        /// Writes the base state first and then the three gearbox settings under the same keys the
        /// serialization constructor reads. Formula handles are not written.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(serMeasureAtA, MeasureAtA);
            info.AddValue(serSpeedRatio, SpeedRatio);
            info.AddValue(serEfficiencyRatio, EfficiencyRatio);
        }

        #endregion

        #region inherited methods from MeasurementMethod

        /// <summary>
        /// Adds nothing to the base disposal. Formula handles and the intermediate list are
        /// released in CleanupRTFDBFormulas instead.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }

        #endregion

        /// <inheritdoc/>
        internal override void CleanupRTFDBFormulas()
        {
            // Disposes the collected speed/60 expressions before emptying the list, so a rebuild
            // starts from an empty but reused list.
            _intermediates?.Dispose();
            _intermediates?.Clear();

            // Dropping the handles turns the ratio setters' IPWUpdateValue pushes into no-ops
            // until the next build, because the null-conditional call skips a null field.
            _cycle_master_inst = null;
            _speedRatio = null;
            _efficiencyRatio = null;

            _torqueRatio = null;
            _torqueRaw = null;
            _speedRaw = null;

            _angle = null;

            _torque_in = null;
            _speed_in = null;
            _torqueInst_in = null;
            _speedInst_in = null;
            _activePower_in = null;

            _torque_out = null;
            _speed_out = null;
            _torqueInst_out = null;
            _speedInst_out = null;
            _activePower_out = null;

            _torque_in_mean = null;
            _speed_in_mean = null;
            _activePower_in_mean = null;

            _torque_out_mean = null;
            _speed_out_mean = null;
            _activePower_out_mean = null;

            _torque_in_stddev = null;
            _speed_in_stddev = null;
            _activePower_in_stddev = null;

            _torque_out_stddev = null;
            _speed_out_stddev = null;
            _activePower_out_stddev = null;

            _torque_in_fluctuation_mean = null;
            _speed_in_fluctuation_mean = null;
            _activePower_in_fluctuation_mean = null;

            _torque_out_fluctuation_mean = null;
            _speed_out_fluctuation_mean = null;
            _activePower_out_fluctuation_mean = null;

            _torque_in_fluctuation_stddev = null;
            _speed_in_fluctuation_stddev = null;
            _activePower_in_fluctuation_stddev = null;

            _torque_out_fluctuation_stddev = null;
            _speed_out_fluctuation_stddev = null;
            _activePower_out_fluctuation_stddev = null;

            // The base cleanup runs last, after this class has released its own handles.
            base.CleanupRTFDBFormulas();
        }

        /// <summary>
        /// Fixed version label concatenated into the BLOCK header comment of each generated formula
        /// block, so the deployed formula text records which formula layout produced it.
        /// </summary>
        private string FormulaVersionInformation => "version 2022 11 28";

        #region Property helpers

        /// <summary>
        /// Span values of the mechanical config setup, or null when ConfigSetup is null. The
        /// explicit cast throws if ConfigSetup is set but is not an IPWMechanicalConfigSetup.
        /// </summary>
        private double? SpeedSpan => ((IPWMechanicalConfigSetup)ConfigSetup)?.SpeedSpan;
        private double? TorqueSpan => ((IPWMechanicalConfigSetup)ConfigSetup)?.TorqueSpan;
        /// <summary>
        /// Half the product of the two spans: SpeedSpan 3000 and TorqueSpan 200 give 300000. When
        /// either span is missing the result is NaN rather than null.
        /// </summary>
        private double? PowerSpan => SpeedSpan.HasValue && TorqueSpan.HasValue ? (SpeedSpan.Value * TorqueSpan.Value) / 2 : (double?)double.NaN;

        /// <summary>
        /// Derived from the current setup requirements rather than a stored flag: torque counts as
        /// digital whenever the required digital torque channel count is above zero. The
        /// UseDigitalTorque setter changes it only by replacing those requirements.
        /// </summary>
        private bool TorqueIsDigital
        {
            get
            {
                return
                    SetupRequirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0;
            }
        }

        /// <summary>
        /// Same rule for speed, based on the required digital speed channel count.
        /// UpdateOperationProperties reads it to pick the speed factor, and CreateFormulas reads it
        /// to pick the builder.
        /// </summary>
        private bool SpeedIsDigital
        {
            get
            {
                return
                    SetupRequirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0;
            }
        }

        #endregion

        #region IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod

        /// <summary>
        /// Explicit interface property, reachable only through
        /// IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod. Setting it rebuilds the setup
        /// requirements with the new torque choice and keeps the current speed choice.
        /// </summary>
        bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque
        {
            get { return TorqueIsDigital; }
            set
            {
                // Returning early on an unchanged value avoids replacing the requirements and
                // raising three change notifications with nothing changed.
                if (value == TorqueIsDigital)
                {
                    return;
                }

                // Each axis gets exactly one of its two counts set to 1: the Max slot when that
                // axis is digital, the Min slot when it is analog. The other slot stays 0.
                const int zero = 0;
                int speedOpt;
                int torqueOpt;
                int torqueMin = zero, torqueMax = zero, speedMin = zero, speedMax = zero;

                // The speed pair mirrors the current SpeedIsDigital, so toggling torque leaves
                // speed as it was.
                if (SpeedIsDigital)
                {
                    speedOpt = 1;
                    speedMax = speedOpt;
                }
                else
                {
                    speedOpt = 1;
                    speedMin = speedOpt;
                }

                // Example: speed analog and torque switched to digital gives torqueMin 0, speedMin
                // 1, torqueMax 1 and speedMax 0, with useDigitalSpeedPosition false.
                if (value)
                {
                    torqueOpt = 1;
                    torqueMax = torqueOpt;
                }
                else
                {
                    torqueOpt = 1;
                    torqueMin = torqueOpt;
                }

                // useDigitalSpeedPosition is true only when speed is digital.
                ChangeSetupRequirements(
                    new MechanicalConfigurationSetupRequirements(torqueMin, speedMin, torqueMax, speedMax,
                        allTuplesAreRelated: false,
                        useDigitalSpeedPosition: speedMax > 0));

                // Three notifications follow the requirement swap: the toggled property,
                // PossibleOptionalFormulas and ConfigSetup. Bound views therefore see all three
                // after the new requirements are in place.
                this.NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque));
                this.NotifyPropertyChanged(nameof(IPWMeasurementMethod.PossibleOptionalFormulas));
                this.NotifyPropertyChanged(nameof(ConfigSetup));
            }
        }

        /// <summary>
        /// Counterpart of UseDigitalTorque. It rebuilds the requirements with the new speed choice
        /// and keeps the current torque choice.
        /// </summary>
        bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed
        {
            get
            {
                return SpeedIsDigital;
            }

            set
            {
                if (value == SpeedIsDigital)
                {
                    return;
                }

                const int zero = 0;

                int torqueOpt;
                int speedOpt;

                int torqueMin = zero, torqueMax = zero, speedMin = zero, speedMax = zero;

                // Example: torque analog and speed switched to digital gives torqueMin 1, speedMin
                // 0, torqueMax 0 and speedMax 1, so useDigitalSpeedPosition becomes true.
                if (value)
                {
                    speedOpt = 1;
                    speedMax = speedOpt;
                }
                else
                {
                    speedOpt = 1;
                    speedMin = speedOpt;
                }

                // Keeps the current torque choice by reading TorqueIsDigital before the
                // requirements are replaced.
                if (TorqueIsDigital)
                {
                    torqueOpt = 1;
                    torqueMax = torqueOpt;
                }
                else
                {
                    torqueOpt = 1;
                    torqueMin = torqueOpt;
                }

                // Same requirement shape as in the torque setter. allTuplesAreRelated is false
                // here, whereas the constructor passes true.
                ChangeSetupRequirements(
                    new MechanicalConfigurationSetupRequirements(torqueMin, speedMin, torqueMax, speedMax,
                        allTuplesAreRelated: false,
                        useDigitalSpeedPosition: speedMax > 0));

                this.NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed));
                this.NotifyPropertyChanged(nameof(IPWMeasurementMethod.PossibleOptionalFormulas));
                this.NotifyPropertyChanged(nameof(ConfigSetup));
            }
        }
        #endregion

        #region IPWGearboxMeasurementMethod

        /// <summary>
        /// Only stores the flag and notifies. It neither touches existing formulas nor calls
        /// UpdateOperationProperties, so the new side assignment takes effect the next time
        /// CreateFormulas runs.
        /// </summary>
        bool IPWGearboxMeasurementMethod.MeasureAtA
        {
            get => MeasureAtA;
            set
            {
                if (MeasureAtA == value) { return; }

                MeasureAtA = value;
                this.NotifyPropertyChanged(nameof(IPWGearboxMeasurementMethod.MeasureAtA));
            }
        }

        /// <summary>
        /// Updates the ratio without a rebuild. The new value is pushed into the live SpeedRatio
        /// alias, if one exists, and then UpdateOperationProperties reapplies the factors that
        /// depend on it.
        /// </summary>
        double IPWGearboxMeasurementMethod.SpeedRatio
        {
            get => SpeedRatio;
            set
            {
                // Exact double comparison: an identical value leaves formulas and listeners
                // untouched.
                if (SpeedRatio == value) { return; }

                SpeedRatio = value;
                (_speedRatio as IPWUpdateValue)?.Update(SpeedRatio);

                this.NotifyPropertyChanged(nameof(IPWGearboxMeasurementMethod.SpeedRatio));

                // Needed because UpdateOperationProperties computes the speed factors and the
                // torque ratio factor from the SpeedRatio property, not from the formula value.
                UpdateOperationProperties();
            }
        }

        /// <summary>
        /// Same path as SpeedRatio: push the value into the live efficiency alias, notify, then
        /// refresh the factors, which depend on EfficiencyRatio through the torque ratio.
        /// </summary>
        double IPWGearboxMeasurementMethod.EfficiencyRatio
        {
            get => EfficiencyRatio;
            set
            {
                if (EfficiencyRatio == value) { return; }

                EfficiencyRatio = value;
                (_efficiencyRatio as IPWUpdateValue)?.Update(EfficiencyRatio);

                this.NotifyPropertyChanged(nameof(IPWGearboxMeasurementMethod.EfficiencyRatio));

                UpdateOperationProperties();
            }
        }
        #endregion

        /// <inheritdoc/>
        protected override Control CreateConnectionDiagram()
            => new GearboxMM_UserControl(this);

        /// <summary>
        /// Applies unit, flag, color and a numeric setting to every stored handle. The numbers
        /// depend on the two ratios, on MeasureAtA and, for digital speed, on SpeedSpan. The
        /// statistics copy their source's settings, and the base runs last.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            // Without a config setup nothing is applied, not even the base step.
            if (ConfigSetup == null) { return; }

            // sp is 1 for analog speed. For digital speed it is half the speed span (SpeedSpan
            // 6000 gives 3000), or 500 when no span is available.
            var sp = 1.0;
            if (SpeedIsDigital)
            {
                sp = !SpeedSpan.HasValue ? 500 : SpeedSpan.Value / 2;
            }
            var r1 = SpeedRatio;
            var r2 = EfficiencyRatio;
            // Torque ratio factor EfficiencyRatio / SpeedRatio: SpeedRatio 2 and EfficiencyRatio
            // 0.9 give 0.45. With SpeedRatio 0 the double division yields Infinity, or NaN when
            // EfficiencyRatio is also 0.
            var r_torque = r2 / r1;
            var n_ratio_at_A = MeasureAtA;

            // The cycle master and the three ratio constants get an empty unit and the numbers 1,
            // r1, r2 and r_torque respectively.
            GenericFormulaHelper.SetOperationProperties(_cycle_master_inst, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);
            GenericFormulaHelper.SetOperationProperties(_speedRatio, string.Empty, true, PowerWizardColors.GEARBOX_CONSTANT_SETTING, r1);
            GenericFormulaHelper.SetOperationProperties(_efficiencyRatio, string.Empty, true, PowerWizardColors.GEARBOX_CONSTANT_SETTING, r2);
            GenericFormulaHelper.SetOperationProperties(_torqueRatio, string.Empty, true, PowerWizardColors.GEARBOX_CONSTANT_SETTING, r_torque);

            // Raw aliases use the global raw-data flag instead of a fixed true, and only raw speed
            // receives sp.
            GenericFormulaHelper.SetOperationProperties(_torqueRaw,
                "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1);

            GenericFormulaHelper.SetOperationProperties(_speedRaw,
                "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_1, sp);

            GenericFormulaHelper.SetOperationProperties(_angle,
                "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_1, 1);

            // A-side numbers are 1 on the measured side and the ratio otherwise. Example with
            // MeasureAtA false, r1 2, r_torque 0.45 and analog speed: torque_in gets 0.45 and
            // speed_in gets 2. The instantaneous pair follows the same rule.
            GenericFormulaHelper.SetOperationProperties(_torque_in,
                "Nm", true, PowerWizardColors.TORQUE_1, n_ratio_at_A ? 1 : r_torque);

            GenericFormulaHelper.SetOperationProperties(_speed_in,
                "RPM", true, PowerWizardColors.RPM_1, (n_ratio_at_A ? 1 : r1) * sp);

            GenericFormulaHelper.SetOperationProperties(_torqueInst_in,
                "Nm", true, PowerWizardColors.TORQUE_1, n_ratio_at_A ? 1 : r_torque);

            GenericFormulaHelper.SetOperationProperties(_speedInst_in,
                "RPM", true, PowerWizardColors.RPM_1, (n_ratio_at_A ? 1 : r1) * sp);

            // Power gets 1 on both sides, independent of the ratios and of MeasureAtA.
            GenericFormulaHelper.SetOperationProperties(_activePower_in,
                "Nm/s", true, PowerWizardColors.POWER_MECH_1, 1);

            // B-side numbers mirror the A side: the ratio when A is measured, 1 when B is
            // measured. With MeasureAtA true, r1 2 and sp 3000, speed_out gets 6000 and speed_in
            // gets 3000.
            GenericFormulaHelper.SetOperationProperties(_torque_out,
                "Nm", true, PowerWizardColors.TORQUE_2, n_ratio_at_A ? r_torque : 1);

            GenericFormulaHelper.SetOperationProperties(_speed_out,
                "RPM", true, PowerWizardColors.RPM_2, (n_ratio_at_A ? r1 : 1) * sp);

            GenericFormulaHelper.SetOperationProperties(_torqueInst_out,
                "Nm", true, PowerWizardColors.TORQUE_2, n_ratio_at_A ? r_torque : 1);

            GenericFormulaHelper.SetOperationProperties(_speedInst_out,
                "RPM", true, PowerWizardColors.RPM_2, (n_ratio_at_A ? r1 : 1) * sp);

            GenericFormulaHelper.SetOperationProperties(_activePower_out,
                "Nm/s", true, PowerWizardColors.POWER_MECH_2, 1);

            // Each mean, standard deviation and fluctuation statistic copies the operation
            // properties of the signal it was computed from. This copying must stay after the
            // sources are set above, or the statistics would pick up stale settings.
            GenericFormulaHelper.CopyOperationProperties(_torque_in_mean, _torque_in);
            GenericFormulaHelper.CopyOperationProperties(_speed_in_mean, _speed_in);
            GenericFormulaHelper.CopyOperationProperties(_activePower_in_mean, _activePower_in);

            GenericFormulaHelper.CopyOperationProperties(_torque_out_mean, _torque_out);
            GenericFormulaHelper.CopyOperationProperties(_speed_out_mean, _speed_out);
            GenericFormulaHelper.CopyOperationProperties(_activePower_out_mean, _activePower_out);

            GenericFormulaHelper.CopyOperationProperties(_torque_in_stddev, _torque_in);
            GenericFormulaHelper.CopyOperationProperties(_speed_in_stddev, _speed_in);
            GenericFormulaHelper.CopyOperationProperties(_activePower_in_stddev, _activePower_in);

            GenericFormulaHelper.CopyOperationProperties(_torque_out_stddev, _torque_out);
            GenericFormulaHelper.CopyOperationProperties(_speed_out_stddev, _speed_out);
            GenericFormulaHelper.CopyOperationProperties(_activePower_out_stddev, _activePower_out);

            GenericFormulaHelper.CopyOperationProperties(_torque_in_fluctuation_mean, _torque_in);
            GenericFormulaHelper.CopyOperationProperties(_speed_in_fluctuation_mean, _speed_in);
            GenericFormulaHelper.CopyOperationProperties(_activePower_in_fluctuation_mean, _activePower_in);

            GenericFormulaHelper.CopyOperationProperties(_torque_out_fluctuation_mean, _torque_out);
            GenericFormulaHelper.CopyOperationProperties(_speed_out_fluctuation_mean, _speed_out);
            GenericFormulaHelper.CopyOperationProperties(_activePower_out_fluctuation_mean, _activePower_out);

            GenericFormulaHelper.CopyOperationProperties(_torque_in_fluctuation_stddev, _torque_in);
            GenericFormulaHelper.CopyOperationProperties(_speed_in_fluctuation_stddev, _speed_in);
            GenericFormulaHelper.CopyOperationProperties(_activePower_in_fluctuation_stddev, _activePower_in);

            GenericFormulaHelper.CopyOperationProperties(_torque_out_fluctuation_stddev, _torque_out);
            GenericFormulaHelper.CopyOperationProperties(_speed_out_fluctuation_stddev, _speed_out);
            GenericFormulaHelper.CopyOperationProperties(_activePower_out_fluctuation_stddev, _activePower_out);

            // The base update runs after this class has styled its own handles.
            base.UpdateOperationProperties();
        }

        /// <summary>
        /// Builds, deploys and returns every formula for this measurement point. It generates the
        /// cycle formulas, dispatches to one of four mode builders, stores all handles, styles them
        /// and deploys the operations under Identifier. It then describes side A and side B as
        /// main-meter setups. The activePower output is always the B-side power, whichever side is
        /// measured.
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The mode flags are read once, so the dispatch below sees one consistent setup.
            var isDigitalSpeed = SpeedIsDigital;
            var isDigitalTorque = TorqueIsDigital;

            // The instantaneous, raw speed and angle locals start as null because only some
            // branches assign them. Every other local is an out argument that whichever builder
            // runs must assign.
            IPWFormulaInput
                torque_in, speed_in, activePower_in, torqueInst_in = null, speedInst_in = null;
            IPWFormulaInput cycleInput = null;

            IPWFormulaInput
                torque_out, speed_out, activePower_out, torqueInst_out = null, speedInst_out = null;
            IPWFormulaInput
                torqueRaw, speedRaw = null, angleRaw = null;

            IPWFormulaInput
                torque_in_mean, speed_in_mean, activePower_in_mean;
            IPWFormulaInput
                torque_out_mean, speed_out_mean, activePower_out_mean;

            IPWFormulaInput
                torque_in_stddev, speed_in_stddev, activePower_in_stddev;
            IPWFormulaInput
                torque_out_stddev, speed_out_stddev, activePower_out_stddev;

            IPWFormulaInput
                torque_in_fluctuation_mean, speed_in_fluctuation_mean, activePower_in_fluctuation_mean;
            IPWFormulaInput
                torque_out_fluctuation_mean, speed_out_fluctuation_mean, activePower_out_fluctuation_mean;

            IPWFormulaInput
                torque_in_fluctuation_stddev, speed_in_fluctuation_stddev, activePower_in_fluctuation_stddev;
            IPWFormulaInput
                torque_out_fluctuation_stddev, speed_out_fluctuation_stddev, activePower_out_fluctuation_stddev;

            // The helper collects the operations in order and is disposed when the block ends. The
            // result is therefore copied into a new list before the return.
            using (var formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
            {
                // add comment separator
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // step 1: only common formulas
                IReadOnlyList<IPWFormulaOperation> cycleGeneratorOps = null;
                IPWFormulaInput cycleAuxInput = null;
                // Without a cycle provider no cycle formulas are generated, and baseCycleInput,
                // cycleInput and cycleAuxInput stay null. The builders then receive a null cycle
                // input, and the main-meter setups a null cycle provider entry.
                IPWFormulaInput baseCycleInput = cycleProvider != null
                    ? cycleProvider.GenerateFormulas(database, out cycleGeneratorOps, out cycleAuxInput, out cycleInput)
                    : null;
                formulaHelper.AddOperations(cycleGeneratorOps);

                // step 2: base on measurement type
                if (isDigitalSpeed && isDigitalTorque)
                {
                    // Digital torque and digital speed: both instantaneous pairs and the angle
                    // alias are produced, raw speed is not.
                    CreateFormulasAllDigital(
                        formulaHelper, baseCycleInput,
                        out torqueRaw, out angleRaw,
                        out activePower_in, out torque_in, out speed_in, out torqueInst_in, out speedInst_in,
                        out activePower_out, out torque_out, out speed_out, out torqueInst_out, out speedInst_out,
                        out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                        out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                        out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                        out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                        out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean, out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean, out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev, out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev, out speed_out_fluctuation_stddev);
                }
                else if (!isDigitalSpeed && !isDigitalTorque)
                {
                    // All analog: raw torque and raw speed aliases are produced. No instantaneous
                    // signals or angle exist, so those locals keep their null.
                    CreateFormulasAllAnalog(
                        formulaHelper, baseCycleInput,
                        out torqueRaw, out speedRaw,
                        out activePower_in, out torque_in, out speed_in,
                        out activePower_out, out torque_out, out speed_out,
                        out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                        out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                        out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                        out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                        out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean, out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean, out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev, out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev, out speed_out_fluctuation_stddev);
                }
                else if (!isDigitalSpeed && isDigitalTorque)
                {
                    // Digital torque with analog speed: instantaneous torque on both sides and a
                    // raw speed alias, but no angle and no instantaneous speed.
                    CreateFormulasDigitalTorqueAnalogSpeed(
                        formulaHelper, baseCycleInput,
                        out torqueRaw, out speedRaw,
                        out activePower_in, out torque_in, out speed_in, out torqueInst_in,
                        out activePower_out, out torque_out, out speed_out, out torqueInst_out,
                        out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                        out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                        out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                        out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                        out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean, out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean, out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev, out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev, out speed_out_fluctuation_stddev);
                }
                else
                {
                    // Remaining case, analog torque with digital speed: instantaneous speed on
                    // both sides and the angle alias, but no raw speed and no instantaneous
                    // torque.
                    CreateFormulasAnalogTorqueDigitalSpeed(
                        formulaHelper, baseCycleInput,
                        out torqueRaw, out angleRaw,
                        out activePower_in, out torque_in, out speed_in, out speedInst_in,
                        out activePower_out, out torque_out, out speed_out, out speedInst_out,
                        out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                        out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                        out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                        out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                        out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean, out speed_in_fluctuation_mean,
                        out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean, out speed_out_fluctuation_mean,
                        out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev, out speed_in_fluctuation_stddev,
                        out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev, out speed_out_fluctuation_stddev);
                }

                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // The main power, speed and torque are always taken from the B side. With
                // MeasureAtA false they are the measured signals, and with true they are the
                // ratio-scaled ones.
                var power_mech = activePower_out;
                activePower = power_mech;
                var torque = torque_out;
                var speed = speed_out;

                // Every handle is stored, including the nulls of the current mode, so the fields
                // always reflect the latest build.
                StoreFormula(ref _torqueRaw, torqueRaw, formulaHelper);
                StoreFormula(ref _speedRaw, speedRaw, formulaHelper);
                StoreFormula(ref _angle, angleRaw, formulaHelper);

                StoreFormula(ref _torque_in, torque_in, formulaHelper);
                StoreFormula(ref _speed_in, speed_in, formulaHelper);
                StoreFormula(ref _torqueInst_in, torqueInst_in, formulaHelper);
                StoreFormula(ref _speedInst_in, speedInst_in, formulaHelper);
                StoreFormula(ref _activePower_in, activePower_in, formulaHelper);

                StoreFormula(ref _torque_out, torque_out, formulaHelper);
                StoreFormula(ref _speed_out, speed_out, formulaHelper);
                StoreFormula(ref _torqueInst_out, torqueInst_out, formulaHelper);
                StoreFormula(ref _speedInst_out, speedInst_out, formulaHelper);
                StoreFormula(ref _activePower_out, activePower_out, formulaHelper);

                StoreFormula(ref _torque_in_mean, torque_in_mean, formulaHelper);
                StoreFormula(ref _speed_in_mean, speed_in_mean, formulaHelper);
                StoreFormula(ref _activePower_in_mean, activePower_in_mean, formulaHelper);

                StoreFormula(ref _torque_out_mean, torque_out_mean, formulaHelper);
                StoreFormula(ref _speed_out_mean, speed_out_mean, formulaHelper);
                StoreFormula(ref _activePower_out_mean, activePower_out_mean, formulaHelper);

                StoreFormula(ref _torque_in_stddev, torque_in_stddev, formulaHelper);
                StoreFormula(ref _speed_in_stddev, speed_in_stddev, formulaHelper);
                StoreFormula(ref _activePower_in_stddev, activePower_in_stddev, formulaHelper);

                StoreFormula(ref _torque_out_stddev, torque_out_stddev, formulaHelper);
                StoreFormula(ref _speed_out_stddev, speed_out_stddev, formulaHelper);
                StoreFormula(ref _activePower_out_stddev, activePower_out_stddev, formulaHelper);

                StoreFormula(ref _torque_in_fluctuation_mean, torque_in_fluctuation_mean, formulaHelper);
                StoreFormula(ref _speed_in_fluctuation_mean, speed_in_fluctuation_mean, formulaHelper);
                StoreFormula(ref _activePower_in_fluctuation_mean, activePower_in_fluctuation_mean, formulaHelper);

                StoreFormula(ref _torque_out_fluctuation_mean, torque_out_fluctuation_mean, formulaHelper);
                StoreFormula(ref _speed_out_fluctuation_mean, speed_out_fluctuation_mean, formulaHelper);
                StoreFormula(ref _activePower_out_fluctuation_mean, activePower_out_fluctuation_mean, formulaHelper);

                StoreFormula(ref _torque_in_fluctuation_stddev, torque_in_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _speed_in_fluctuation_stddev, speed_in_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _activePower_in_fluctuation_stddev, activePower_in_fluctuation_stddev, formulaHelper);

                StoreFormula(ref _torque_out_fluctuation_stddev, torque_out_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _speed_out_fluctuation_stddev, speed_out_fluctuation_stddev, formulaHelper);
                StoreFormula(ref _activePower_out_fluctuation_stddev, activePower_out_fluctuation_stddev, formulaHelper);

                // add the main formulas, too
                StoreFormula(ref _power_mech, power_mech, formulaHelper);
                // These are the same B-side objects already stored in _speed_out and _torque_out,
                // now also registered as the main speed and torque.
                StoreFormula(ref _speed, speed, formulaHelper);
                StoreFormula(ref _torque, torque, formulaHelper);

                // Styling runs only after every field has been stored, because
                // UpdateOperationProperties reads the fields, not these locals.
                UpdateOperationProperties();

                // explicitly set the signal types
                power_mech.SignalType = PWSignalType.MechanicalPower;
                speed.SignalType = PWSignalType.CycleSpeed;
                torque.SignalType = PWSignalType.CycleTorque;

                // All collected operations, from the cycle generator through the statistics, go to
                // the database as one region under Identifier.
                database.DeployRegion(Identifier, formulaHelper.Operations, false);

                #region create MainMeterConfigSetups

                // One main-meter setup is offered per shaft side. Each carries its cycle torque,
                // speed and power plus the shared cycle input. Any input that is not an
                // IPWDataProvider is passed on as null.
                List<IPWMainMeterConfigSetupInfo> setupInfos = new List<IPWMainMeterConfigSetupInfo>();

                MainMeterConfigSetupInfo sideA = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.MechanicalA);
                sideA.AddDataProvider(torque_in as IPWDataProvider);
                sideA.AddDataProvider(speed_in as IPWDataProvider);
                sideA.AddDataProvider(activePower_in as IPWDataProvider);
                sideA.AddDataProvider(cycleInput as IPWDataProvider);

                MainMeterConfigSetupInfo sideB = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.MechanicalB);
                sideB.AddDataProvider(torque_out as IPWDataProvider);
                sideB.AddDataProvider(speed_out as IPWDataProvider);
                sideB.AddDataProvider(activePower_out as IPWDataProvider);
                sideB.AddDataProvider(cycleInput as IPWDataProvider);

                setupInfos?.Add(sideA);
                setupInfos?.Add(sideB);
                possibleMainMeterConfigSetupInfos = setupInfos;

                #endregion

                // A copy is returned because the helper is disposed when the using block exits.
                return new List<IPWFormulaOperation>(formulaHelper.Operations);
            }
        }

        #region create App Region: all digital

        /// <summary>
        /// Mode with digital torque and digital speed. It uses the first channel of each kind and
        /// builds the instantaneous cycle master from the torque channel. It then runs the digital
        /// builder for the measured side and derives the other side, including both instantaneous
        /// signals.
        /// </summary>
        private void CreateFormulasAllDigital(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,

            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput angleRaw,

            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput torqueInst_in,
            out IPWFormulaInput speedInst_in,

            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput torqueInst_out,
            out IPWFormulaInput speedInst_out,

            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,

            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,

            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,

            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,

            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,

            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,

            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,

            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev)
        {
            // Only index 0 of each channel list is used.
            var torqueChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque);
            var speedChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed);

            var torqueChannel = torqueChannels[0];
            var speedChannel = speedChannels[0];

            // The instantaneous cycle master has to exist before the side builder runs, because
            // M_inst and n_inst are computed over it.
            var cycleMasterInstInput = CreateInstantaneousCycleMaster(formulaHelper, torqueChannel);

            // MeasureAtA decides the layout. Either the measured formulas are named A_side and
            // fill the _in outputs, or they are named B_side and fill the _out outputs.
            if (MeasureAtA)
            {
                CreateFormulasDigitalTorqueAndSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side", cycleInput,
                    cycleMasterInstInput,
                    torqueChannel, speedChannel,
                    out activePower_in, out torque_in, out speed_in,
                    out torqueRaw, out angleRaw, out torqueInst_in, out speedInst_in,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev);

                // The B side is derived from A by multiplying torque with the torque ratio and
                // speed with the speed ratio, and the instantaneous signals are scaled the same
                // way.
                CreateFormulas_Output(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side",
                    torque_in, speed_in, torqueInst_in, speedInst_in,
                    out activePower_out, out torque_out, out speed_out, out torqueInst_out, out speedInst_out,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);
            }
            else
            {
                // Here the measured channels become the B side, so the builder writes the _out
                // values.
                CreateFormulasDigitalTorqueAndSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side", cycleInput,
                    cycleMasterInstInput,
                    torqueChannel, speedChannel,
                    out activePower_out, out torque_out, out speed_out,
                    out torqueRaw, out angleRaw, out torqueInst_out, out speedInst_out,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);

                // swap the inputs and outputs
                CreateFormulas_Input(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side",
                    torque_out, speed_out, torqueInst_out, speedInst_out,
                    out activePower_in, out torque_in, out speed_in, out torqueInst_in, out speedInst_in,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev);
            }
        }

        /// <summary>
        /// Adds an alias of the instantaneous time constant and a cycle interval over that alias
        /// and the given torque channel. They are named Identifier.Instantaneous_time and
        /// Identifier.Cycle_Master_inst, wrapped in their own region. Both handles are stored and
        /// the interval is returned. Only the three modes with a digital channel call it, once per
        /// build.
        /// </summary>
        private IPWFormulaInput CreateInstantaneousCycleMaster(GenericFormulaHelper formulaHelper, IPWFormulaInput torqueChannel)
        {
            formulaHelper.AddRegionStart("Instantaneous Cycle computation"); // Do not localize
            formulaHelper.AddComment("START of Computing the cycle based signals"); // Do not localize

            // The instantaneous time constant is exposed under this measurement's namespace so the
            // cycle interval can refer to it by alias.
            var instantaneousTime_alias = formulaHelper.AddAlias(
                        Identifier + ".Instantaneous_time",
                        Identifier,
                        InstantaneousTimeConstant);

            // The cycle interval combines the instantaneous time alias with the torque channel.
            // Its result is the cycle source for every M_inst and n_inst formula of this build.
            var cycle_master_inst = formulaHelper.AddCycleInterval(
                        Identifier + ".Cycle_Master_inst",
                        Identifier,
                        instantaneousTime_alias,
                        torqueChannel);

            formulaHelper.AddComment("END of Computing the cycle based signals"); // Do not localize
            formulaHelper.AddRegionEnd("Instantaneous Cycle computation"); // Do not localize

            // store formula
            StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTime_alias, formulaHelper);
            // Stored so UpdateOperationProperties can style the cycle master, with an empty unit
            // and the number 1.
            StoreFormula(ref _cycle_master_inst, cycle_master_inst, formulaHelper);

            return cycle_master_inst;
        }

        #endregion

        #region create App Region: all analog

        /// <summary>
        /// All-analog mode: raw channel aliases, cycle means over the configured cycle and power
        /// for the measured side, then ratio scaling for the other side. No instantaneous cycle
        /// master is built. Null instantaneous sources are therefore passed on, and the derived
        /// instantaneous outputs are discarded.
        /// </summary>
        private void CreateFormulasAllAnalog(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,

            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,

            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,

            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,

            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,

            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,

            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,

            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,

            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,

            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,

            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,

            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev)
        {
            // Analog channel lists are read here, so the first analog torque and first analog
            // speed channel are used.
            var torqueChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque);
            var speedChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed);

            var torqueChannel = torqueChannels[0];
            var speedChannel = speedChannels[0];

            // Measured at A: formulas are named A_side, and B is derived by multiplication.
            if (MeasureAtA)
            {
                CreateFormulasAnalogTorqueAndSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side", cycleInput,
                    torqueChannel, speedChannel,
                    out activePower_in, out torque_in, out speed_in,
                    out torqueRaw, out speedRaw,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev
                    );

                // Both instantaneous sources are null, so CreateFormulas_Output skips M_inst and
                // n_inst, and the two discards receive null.
                CreateFormulas_Output(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side",
                    torque_in, speed_in, null, null,
                    out activePower_out, out torque_out, out speed_out, out var _, out var _,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);
            }
            else
            {
                // Measured at B: the same builder writes the _out values, and A is then derived by
                // division.
                CreateFormulasAnalogTorqueAndSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side", cycleInput,
                    torqueChannel, speedChannel,
                    out activePower_out, out torque_out, out speed_out,
                    out torqueRaw, out speedRaw,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev
                    );

                CreateFormulas_Input(
                   formulaHelper, FormulaVersionInformation, Identifier, "A_side",
                    torque_out, speed_out, null, null,
                    out activePower_in, out torque_in, out speed_in, out var _, out var _,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev);
            }
        }
        #endregion

        #region create App Region: Digital torque / analog speed

        /// <summary>
        /// Dispatcher for digital torque with analog speed; the per-side work happens in the
        /// overload that also takes version and prefix parameters. Instantaneous torque, built over
        /// the instantaneous cycle master, is carried to the derived side. Instantaneous speed is
        /// not built.
        /// </summary>
        private void CreateFormulasDigitalTorqueAnalogSpeed(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,

            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,

            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput torqueInst_in,

            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput torqueInst_out,

            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,

            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,

            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,

            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,

            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,

            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,

            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,

            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev)
        {
            var torqueChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque);
            var speedChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed);

            var torqueChannel = torqueChannels[0];
            var speedChannel = speedChannels[0];

            // The cycle master is built from the digital torque channel, and instantaneous torque
            // is computed over it.
            var cycleMasterInstInput = CreateInstantaneousCycleMaster(formulaHelper, torqueChannel);

            if (MeasureAtA)
            {
                // Passing the version string and prefix selects the per-side overload of the same
                // name.
                CreateFormulasDigitalTorqueAnalogSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side", cycleInput,
                    cycleMasterInstInput,
                    torqueChannel, speedChannel,
                    out activePower_in, out torque_in, out speed_in,
                    out torqueRaw, out speedRaw, out torqueInst_in,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev
                    );

                // Only torqueInst_in is forwarded as an instantaneous source. The derived
                // instantaneous speed is discarded and stays null.
                CreateFormulas_Output(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side",
                    torque_in, speed_in, torqueInst_in, null,
                    out activePower_out, out torque_out, out speed_out, out torqueInst_out, out var _,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);
            }
            else
            {
                // Measured at B: the per-side builder fills the _out values, including
                // torqueInst_out.
                CreateFormulasDigitalTorqueAnalogSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side", cycleInput,
                    cycleMasterInstInput,
                    torqueChannel, speedChannel,
                    out activePower_out, out torque_out, out speed_out,
                    out torqueRaw, out speedRaw, out torqueInst_out,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);

                // A is derived by division, and instantaneous torque is divided by the same torque
                // ratio.
                CreateFormulas_Input(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side",
                    torque_out, speed_out, torqueInst_out, null,
                    out activePower_in, out torque_in, out speed_in, out torqueInst_in, out var _,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev);
            }
        }
        #endregion

        #region create App Region: Analog torque / digital speed

        /// <summary>
        /// Dispatcher for analog torque with digital speed. It mirrors the digital-torque
        /// dispatcher but carries instantaneous speed instead of torque, and the angle alias takes
        /// the place of the raw speed alias.
        /// </summary>
        private void CreateFormulasAnalogTorqueDigitalSpeed(
            GenericFormulaHelper formulaHelper,
            IPWFormulaInput cycleInput,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput angleRaw,
            out IPWFormulaInput activePower_in,
            out IPWFormulaInput torque_in,
            out IPWFormulaInput speed_in,
            out IPWFormulaInput speedInst_in,
            out IPWFormulaInput activePower_out,
            out IPWFormulaInput torque_out,
            out IPWFormulaInput speed_out,
            out IPWFormulaInput speedInst_out,
            out IPWFormulaInput activePower_in_mean,
            out IPWFormulaInput torque_in_mean,
            out IPWFormulaInput speed_in_mean,
            out IPWFormulaInput activePower_out_mean,
            out IPWFormulaInput torque_out_mean,
            out IPWFormulaInput speed_out_mean,
            out IPWFormulaInput activePower_in_stddev,
            out IPWFormulaInput torque_in_stddev,
            out IPWFormulaInput speed_in_stddev,
            out IPWFormulaInput activePower_out_stddev,
            out IPWFormulaInput torque_out_stddev,
            out IPWFormulaInput speed_out_stddev,
            out IPWFormulaInput activePower_in_fluctuation_mean,
            out IPWFormulaInput torque_in_fluctuation_mean,
            out IPWFormulaInput speed_in_fluctuation_mean,
            out IPWFormulaInput activePower_out_fluctuation_mean,
            out IPWFormulaInput torque_out_fluctuation_mean,
            out IPWFormulaInput speed_out_fluctuation_mean,
            out IPWFormulaInput activePower_in_fluctuation_stddev,
            out IPWFormulaInput torque_in_fluctuation_stddev,
            out IPWFormulaInput speed_in_fluctuation_stddev,
            out IPWFormulaInput activePower_out_fluctuation_stddev,
            out IPWFormulaInput torque_out_fluctuation_stddev,
            out IPWFormulaInput speed_out_fluctuation_stddev)
        {
            var torqueChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque);
            var speedChannels = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed);

            var torqueChannel = torqueChannels[0];
            var speedChannel = speedChannels[0];

            // Here the cycle master is built from the analog torque channel, and only n_inst reads
            // it.
            var cycleMasterInstInput = CreateInstantaneousCycleMaster(formulaHelper, torqueChannel);

            if (MeasureAtA)
            {
                // Passing the version string and prefix selects the per-side overload of the same
                // name.
                CreateFormulasAnalogTorqueDigitalSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side", cycleInput,
                    cycleMasterInstInput,
                    torqueChannel, speedChannel,
                    out activePower_in, out torque_in, out speed_in,
                    out torqueRaw, out angleRaw, out speedInst_in,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev
                    );

                // Only speedInst_in is forwarded. The derived instantaneous torque is discarded
                // and stays null.
                CreateFormulas_Output(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side",
                    torque_in, speed_in, null, speedInst_in,
                    out activePower_out, out torque_out, out speed_out, out var _, out speedInst_out,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);
            }
            else
            {
                // Measured at B: the per-side builder fills the _out values, including
                // speedInst_out and the angle alias.
                CreateFormulasAnalogTorqueDigitalSpeed(
                    formulaHelper, FormulaVersionInformation, Identifier, "B_side", cycleInput,
                    cycleMasterInstInput,
                    torqueChannel, speedChannel,
                    out activePower_out, out torque_out, out speed_out,
                    out torqueRaw, out angleRaw, out speedInst_out,
                    out activePower_out_mean, out torque_out_mean, out speed_out_mean,
                    out activePower_out_stddev, out torque_out_stddev, out speed_out_stddev,
                    out activePower_out_fluctuation_mean, out torque_out_fluctuation_mean,
                    out speed_out_fluctuation_mean,
                    out activePower_out_fluctuation_stddev, out torque_out_fluctuation_stddev,
                    out speed_out_fluctuation_stddev);

                // A is derived by division. Instantaneous speed is divided by SpeedRatio, and
                // instantaneous torque is discarded.
                CreateFormulas_Input(
                    formulaHelper, FormulaVersionInformation, Identifier, "A_side",
                    torque_out, speed_out,  null, speedInst_out,
                    out activePower_in, out torque_in, out speed_in, out var _, out speedInst_in,
                    out activePower_in_mean, out torque_in_mean, out speed_in_mean,
                    out activePower_in_stddev, out torque_in_stddev, out speed_in_stddev,
                    out activePower_in_fluctuation_mean, out torque_in_fluctuation_mean,
                    out speed_in_fluctuation_mean,
                    out activePower_in_fluctuation_stddev, out torque_in_fluctuation_stddev,
                    out speed_in_fluctuation_stddev);
            }
        }
        #endregion





        #region App Region: Analog torque and speed

        /// <summary>
        /// Per-side builder for analog torque and analog speed. It aliases the channels as M_raw
        /// and n_raw, averages both over the configured cycle and computes P_mech = 2π·M·n/60. It
        /// adds average and fluctuation statistics for torque, speed and power. Names follow
        /// identifier.prefix.signal, for example Identifier.A_side.M.
        /// </summary>
        private void CreateFormulasAnalogTorqueAndSpeed(
           GenericFormulaHelper formulaHelper,
           string formulaVersionInformation,
           string identifier, string prefix,
           IPWFormulaInput cycleInput, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel,
           out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed,
           out IPWFormulaInput torqueRaw, out IPWFormulaInput speedRaw,
           out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean,
           out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev,
           out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean,
           out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev)
        {
            // Local reference to the shared intermediate list, so additions here go straight into
            // _intermediates.
            var intermediates = _intermediates;
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas Mechanical gearbox " + formulaVersionInformation);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            #region Variable allocation

            // The aliases name the raw channels inside this measurement's namespace, and all later
            // formulas refer to the alias rather than the channel.
            torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw",
                identifier, torqueChannel);
            speedRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".n_raw",
                identifier, speedChannel);

            #endregion

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");

            #region Cycle based computations: Result of A side

            // M is the per-cycle mean of raw torque. It is the source of all torque statistics and
            // of the power below.
            torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M",
                identifier, torqueRaw, cycleInput);

            // Diagram may be null. The null-conditional then passes null for every window setting.
            torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            // The standard deviation uses the same average window plus the Bessel-compensation
            // input.
            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            // Fluctuation statistics use the separate fluctuation window settings.
            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // Analog speed is averaged over the cycle just like torque, unlike digital speed,
            // which applies AddCycleRPM to the angle.
            speed = formulaHelper.AddCycleMean(identifier + "." + prefix + ".n",
                identifier, speedRaw, cycleInput);

            speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            #endregion


            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            #region Mechanical power / Mechanische Leistung: Result A side

            // speed/60 is built as an unnamed expression and kept in the intermediate list, so
            // CleanupRTFDBFormulas can dispose it.
            var speedDiv60 = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedDiv60);
            // P_mech = 2·π·M·(n/60). Example: M 100 Nm and n 1500 RPM give 2·π·100·25 ≈ 15708.
            activePower = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".P_mech",
                identifier,
                new FormulaNumericalInput(2),
                formulaHelper.CreatePI(),
                torque,
                speedDiv60);

            // Power statistics follow the same four-part pattern as torque and speed.
            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            #endregion

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);


            // explicitly set the signal types
            torque.SignalType = PWSignalType.CycleTorque;
            speed.SignalType = PWSignalType.CycleSpeed;
            // The raw aliases get the plain Torque and Speed types, and the cycle means get
            // CycleTorque and CycleSpeed.
            torqueRaw.SignalType = PWSignalType.Torque;
            speedRaw.SignalType = PWSignalType.Speed;
            activePower.SignalType = PWSignalType.MechanicalPower;
            // Stores the same list object that was appended to above.
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }


        #endregion

        #region App Region: digital torque and speed

        /// <summary>
        /// Per-side builder for digital torque and digital speed. It aliases the speed channel as
        /// the angle y_mech, and the speed pulse channels and raw torque pulse as separate aliases.
        /// Speed comes from AddCycleRPM on the angle. It adds instantaneous torque and speed over
        /// cycle_Master_inst.
        /// </summary>
        private void CreateFormulasDigitalTorqueAndSpeed(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier, string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput cycle_Master_inst,
            IPWFormulaInput torqueChannel,
            IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput y_mech,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput speedInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev)
        {
            var intermediates = _intermediates;
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas Mechanical gearbox " +
                                     prefix + " " + formulaVersionInformation);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            #region Variable allocation

            // Digital torque is still aliased as M_raw and averaged per cycle, just like analog
            // torque.
            torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw",
                identifier, torqueChannel);

            // For digital speed the channel itself is aliased as y_mech and typed as an angle.
            // Speed is computed from it rather than averaged directly.
            y_mech = formulaHelper.AddAlias(identifier + "." + prefix + ".y_mech",
                identifier, speedChannel);

            // Pulse channels come from the speed channel when it is an IPWDigitalSpeedChannel. For
            // any other type the casts yield null.
            var rpm_A = (speedChannel as IPWDigitalSpeedChannel)?.
                A_Pulse_Channel as IPWFormulaInput;
            var rpm_B = (speedChannel as IPWDigitalSpeedChannel)?.
                B_Pulse_Channel as IPWFormulaInput;
            var rpm_Ref = (speedChannel as IPWDigitalSpeedChannel)?.
                Ref_Pulse_Channel as IPWFormulaInput;
            var rawTorquePulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

            // When the channel is a formula string, each missing pulse channel is referenced
            // through FormulaReplaceNameStringInput with the name rpm_A, rpm_B or rpm_Ref.
            if (speedChannel is FormulaStringInput)
            {
                if (rpm_A == null)
                {
                    rpm_A = new FormulaReplaceNameStringInput(speedChannel, "rpm_A");
                }
                if (rpm_B == null)
                {
                    rpm_B = new FormulaReplaceNameStringInput(speedChannel, "rpm_B");
                }
                if (rpm_Ref == null)
                {
                    rpm_Ref = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref");
                }
            }
            // The raw torque pulse gets the same fallback under the name Torque_Raw.
            if (torqueChannel is FormulaStringInput && rawTorquePulse == null)
            {
                rawTorquePulse = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw");
            }

            // Each pulse source is aliased under the side prefix, for example
            // Identifier.A_side.rpm_A, and styled after the power block.
            var rpm_A_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_A",
            identifier, rpm_A);
            var rpm_B_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_B",
                identifier, rpm_B);
            var rpm_Ref_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_Ref",
                identifier, rpm_Ref);
            var rawTorquePulse_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".Torque_Raw",
                identifier, rawTorquePulse);

            #endregion

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M",
                identifier, torqueRaw, cycleInput);
            torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // AddCycleRPM turns the angle signal into per-cycle speed over the configured cycle.
            speed = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n",
                identifier, y_mech, cycleInput);

            speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);



            // The instantaneous versions reuse the raw torque and the angle but take the
            // instantaneous cycle master as their cycle.
            torqueInst = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M_inst",
                            identifier, torqueRaw, cycle_Master_inst);

            speedInst = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n_inst",
                identifier, y_mech, cycle_Master_inst);

            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            // Same speed/60 intermediate and 2·π·M·n/60 power as in the analog builder, now fed by
            // the RPM derived from the angle.
            var speedDiv60 = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedDiv60);
            activePower = formulaHelper.AddMultiplication(
                 identifier + "." + prefix + ".P_mech",
                 identifier,
                 new FormulaNumericalInput(2),
                 formulaHelper.CreatePI(),
                 torque,
                 speedDiv60);

            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            // The pulse aliases are kept in no field, so they are styled here with an empty unit
            // and the number 1 rather than in UpdateOperationProperties.
            GenericFormulaHelper.SetOperationProperties(rpm_A_alias, String.Empty,
                true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rpm_B_alias, String.Empty,
                true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rpm_Ref_alias, String.Empty,
                true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rawTorquePulse_alias, String.Empty,
                true, PowerWizardColors.TORQUE_1, 1);

            // explicitly set the signal types
            torque.SignalType = PWSignalType.CycleTorque;
            speed.SignalType = PWSignalType.CycleSpeed;
            y_mech.SignalType = PWSignalType.Angle;
            torqueInst.SignalType = PWSignalType.Torque;
            speedInst.SignalType = PWSignalType.Speed;
            activePower.SignalType = PWSignalType.MechanicalPower;
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }

        #endregion

        #region output

        /// <summary>
        /// Derives the B side from the measured A-side formulas. Torque is multiplied by
        /// EfficiencyRatio / SpeedRatio and speed by SpeedRatio, power is recomputed as 2π·M·n/60,
        /// and the usual statistics are added. Instantaneous outputs are built only for non-null
        /// sources. It also creates and stores the ratio aliases and the torque ratio formula.
        /// </summary>
        private void CreateFormulas_Output(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier, string prefix,
            IPWFormulaInput torqueSource,
            IPWFormulaInput speedSource,
            IPWFormulaInput torqueInstSource,
            IPWFormulaInput speedInstSource,

            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput speedInst,

            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,

            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,

            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,

            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev)
        {
            var intermediates = _intermediates;
            // Default nulls keep the out parameters assigned when no instantaneous source is
            // given.
            torqueInst = null;
            speedInst = null;
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas Mechanical gearbox " +
                                     prefix + " " + formulaVersionInformation);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            #region Variable allocation

            // The ratio aliases use the Identifier property with no side prefix. Each build runs
            // exactly one of CreateFormulas_Output and CreateFormulas_Input, so these names are
            // created once per build. The alias starts from the current SpeedRatio and is later
            // changed in place through IPWUpdateValue.
            var SpeedRatio_alias = formulaHelper.AddAlias(Identifier + ".SpeedRatio",
                Identifier, SpeedRatio);
            var EfficiencyRatio_alias = formulaHelper.AddAlias(Identifier + ".EffiencyRatio",
                Identifier, EfficiencyRatio);
            // TorqueRatio = EfficiencyRatio / SpeedRatio, for example 0.9 / 2 = 0.45.
            var torqueRatio = formulaHelper.AddDivide(Identifier + ".TorqueRatio",
                Identifier, EfficiencyRatio_alias, SpeedRatio_alias);

            #endregion

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");

            #region Cycle based computations: Result of B side

            // M_B = M_A × torque ratio, so 100 Nm on A with ratio 0.45 gives 45 Nm on B.
            torque = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".M",
                identifier, torqueSource, torqueRatio);

            torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // n_B = n_A × SpeedRatio, so 1500 RPM with SpeedRatio 2 gives 3000 RPM.
            speed = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".n",
                identifier, speedSource, SpeedRatio_alias);

            speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // Instantaneous torque scales by the same torque ratio as the cycle mean.
            if (torqueInstSource != null)
            {
                torqueInst = formulaHelper.AddMultiplication(
                    identifier + "." + prefix + ".M_inst",
                    identifier, torqueInstSource, torqueRatio);
            }

            // Instantaneous speed scales by the speed ratio.
            if (speedInstSource != null)
            {
                speedInst = formulaHelper.AddMultiplication(
                    identifier + "." + prefix + ".n_inst",
                    identifier, speedInstSource, SpeedRatio_alias);
            }

            #endregion


            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            #region Mechanical power / Mechanische Leistung: Result B side

            // Power is recomputed from the B-side torque and speed rather than scaled. With 45 Nm
            // and 3000 RPM it is 2·π·45·50 ≈ 14137, which is 0.9 of the A-side 15708.
            var speedDiv60 = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedDiv60);

            activePower = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".P_mech", identifier,
                new FormulaNumericalInput(2),
                formulaHelper.CreatePI(),
                torque,
                speedDiv60
                );

            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            #endregion

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);


            // explicitly set the signal types
            torque.SignalType = PWSignalType.CycleTorque;
            speed.SignalType = PWSignalType.CycleSpeed;
            if (torqueInst != null)
            {
                torqueInst.SignalType = PWSignalType.Torque;
            }

            if (speedInst != null)
            {
                speedInst.SignalType = PWSignalType.Speed;
            }
            activePower.SignalType = PWSignalType.MechanicalPower;

            StoreFormula(ref _intermediates, intermediates, formulaHelper);
            // The ratio handles are stored so the ratio setters and UpdateOperationProperties can
            // reach them.
            StoreFormula(ref _speedRatio, SpeedRatio_alias, formulaHelper);
            StoreFormula(ref _torqueRatio, torqueRatio, formulaHelper);
            StoreFormula(ref _efficiencyRatio, EfficiencyRatio_alias, formulaHelper);
        }

        /// <summary>
        /// Inverse of CreateFormulas_Output, used when B is measured. Torque is divided by the
        /// torque ratio and speed by SpeedRatio to obtain the A side, and power is recomputed from
        /// those. It creates the same statistics, optional instantaneous outputs and ratio handles.
        /// </summary>
        private void CreateFormulas_Input(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier, string prefix,
            IPWFormulaInput torqueSource,
            IPWFormulaInput speedSource,
            IPWFormulaInput torqueInstSource,
            IPWFormulaInput speedInstSource,

            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput speedInst,

            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,

            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,

            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,

            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev)
        {
            var intermediates = _intermediates;
            torqueInst = null;
            speedInst = null;
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas Mechanical gearbox " +
                                     prefix + " " + formulaVersionInformation);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            #region Variable allocation

            // Same unprefixed ratio aliases as in CreateFormulas_Output. Only one of the two
            // methods runs per build.
            var SpeedRatio_alias = formulaHelper.AddAlias(Identifier + ".SpeedRatio",
                Identifier, SpeedRatio);
            var EfficiencyRatio_alias = formulaHelper.AddAlias(Identifier + ".EffiencyRatio",
                Identifier, EfficiencyRatio);
            var torqueRatio = formulaHelper.AddDivide(Identifier + ".TorqueRatio",
                Identifier, EfficiencyRatio_alias, SpeedRatio_alias);

            #endregion

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");

            #region Cycle based computations: Result of A side

            // M_A = M_B / torque ratio, so 45 Nm on B with ratio 0.45 gives 100 Nm on A.
            torque = formulaHelper.AddDivide(
                identifier + "." + prefix + ".M",
                identifier, torqueSource, torqueRatio);

            torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // n_A = n_B / SpeedRatio, so 3000 RPM with SpeedRatio 2 gives 1500 RPM.
            speed = formulaHelper.AddDivide(
                identifier + "." + prefix + ".n",
                identifier, speedSource, SpeedRatio_alias);

            speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // When given, instantaneous torque is divided by the same torque ratio, and
            // instantaneous speed below by SpeedRatio.
            if (torqueInstSource != null)
            {
                torqueInst = formulaHelper.AddDivide(
                    identifier + "." + prefix + ".M_inst",
                    identifier, torqueInstSource, torqueRatio);
            }

            if (speedInstSource != null)
            {
                speedInst = formulaHelper.AddDivide(
                    identifier + "." + prefix + ".n_inst",
                    identifier, speedInstSource, SpeedRatio_alias);
            }

            #endregion


            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            #region Mechanical power / Mechanische Leistung: Result A side

            // Power of the derived A side is recomputed from its own torque and speed. With the
            // numbers above it comes back to about 15708.
            var speedDiv60 = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedDiv60);
            activePower = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".P_mech", identifier,
                new FormulaNumericalInput(2),
                formulaHelper.CreatePI(),
                torque,
                speedDiv60
                );

            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            #endregion

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            // explicitly set the signal types
            torque.SignalType = PWSignalType.CycleTorque;
            speed.SignalType = PWSignalType.CycleSpeed;
            if (torqueInst != null)
            {
                torqueInst.SignalType = PWSignalType.Torque;
            }

            if (speedInst != null)
            {
                speedInst.SignalType = PWSignalType.Speed;
            }
            activePower.SignalType = PWSignalType.MechanicalPower;

            StoreFormula(ref _intermediates, intermediates, formulaHelper);
            // The ratio handles are stored here too, so the ratio setters work whichever side was
            // measured.
            StoreFormula(ref _speedRatio, SpeedRatio_alias, formulaHelper);
            StoreFormula(ref _torqueRatio, torqueRatio, formulaHelper);
            StoreFormula(ref _efficiencyRatio, EfficiencyRatio_alias, formulaHelper);
        }

        #endregion


        #region App Region :: create formula
        #region Digital torque and analog speed

        /// <summary>
        /// Per-side builder for digital torque with analog speed. Torque is aliased as M_raw with
        /// an extra raw pulse alias, and speed is aliased as n_raw and averaged over the configured
        /// cycle. M_inst uses the instantaneous cycle master. No instantaneous speed, angle or
        /// speed pulse aliases are created.
        /// </summary>
        private void CreateFormulasDigitalTorqueAnalogSpeed(
                GenericFormulaHelper formulaHelper,
                string formulaVersionInformation,
            string identifier, string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput Cycle_Master_inst,
            IPWFormulaInput torqueChannel,
            IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput speedRaw,
            out IPWFormulaInput torqueInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev)
        {
            var intermediates = _intermediates;
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas Mechanical gearbox " + formulaVersionInformation);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            #region Variable allocation

            torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw",
                identifier, torqueChannel);
            // Analog speed is aliased as n_raw and later typed as plain Speed.
            speedRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".n_raw",
                identifier, speedChannel);
            // The raw torque pulse comes from a digital torque channel. For a formula string it is
            // derived under the name Torque_Raw, as in the all-digital builder.
            var rawTorquePulse = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;
            if (torqueChannel is FormulaStringInput && rawTorquePulse == null)
            {
                rawTorquePulse = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw");
            }

            var rawTorquePulse_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".Torque_Raw",
                identifier, rawTorquePulse);
            #endregion

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");

            #region Cycle based computations: Result of A side

            torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M",
            identifier, torqueRaw, cycleInput);
            torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // Speed is the plain cycle mean of the analog channel, not AddCycleRPM.
            speed = formulaHelper.AddCycleMean(identifier + "." + prefix + ".n",
                identifier, speedRaw, cycleInput);

            speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);


            // Instantaneous torque is the cycle mean of raw torque over the instantaneous cycle
            // master instead of the configured cycle.
            torqueInst = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M_inst",
            identifier, torqueRaw, Cycle_Master_inst);
            #endregion

            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            #region Mechanical power / Mechanische Leistung: Result A side

            var speedDiv60 = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedDiv60);
            activePower = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".P_mech",
                identifier,
                new FormulaNumericalInput(2),
                formulaHelper.CreatePI(),
                torque,
                speedDiv60);

            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            #endregion

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            // Only the raw torque pulse alias needs styling here, because no field keeps it.
            GenericFormulaHelper.SetOperationProperties(rawTorquePulse_alias, String.Empty,
                true, PowerWizardColors.TORQUE_1, 1);

            // explicitly set the signal types
            torque.SignalType = PWSignalType.CycleTorque;
            speed.SignalType = PWSignalType.CycleSpeed;
            torqueInst.SignalType = PWSignalType.Torque;
            speedRaw.SignalType = PWSignalType.Speed;
            activePower.SignalType = PWSignalType.MechanicalPower;
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }

        #endregion

        #region Analog torque and digital speed

        /// <summary>
        /// Per-side builder for analog torque with digital speed. Analog torque is averaged per
        /// cycle, and the speed channel is aliased as the angle y_mech together with its pulse
        /// aliases. Speed comes from AddCycleRPM, and instantaneous speed from the instantaneous
        /// cycle master. No instantaneous torque or raw torque pulse alias is created.
        /// </summary>
        private void CreateFormulasAnalogTorqueDigitalSpeed(
            GenericFormulaHelper formulaHelper,
            string formulaVersionInformation,
            string identifier, string prefix,
            IPWFormulaInput cycleInput,
            IPWFormulaInput Cycle_Master_inst,
            IPWFormulaInput torqueChannel,
            IPWFormulaInput speedChannel,
            out IPWFormulaInput activePower,
            out IPWFormulaInput torque,
            out IPWFormulaInput speed,
            out IPWFormulaInput torqueRaw,
            out IPWFormulaInput y_mech,
            out IPWFormulaInput speedInst,
            out IPWFormulaInput activePower_mean,
            out IPWFormulaInput torque_mean,
            out IPWFormulaInput speed_mean,
            out IPWFormulaInput activePower_stddev,
            out IPWFormulaInput torque_stddev,
            out IPWFormulaInput speed_stddev,
            out IPWFormulaInput activePower_fluctuation_mean,
            out IPWFormulaInput torque_fluctuation_mean,
            out IPWFormulaInput speed_fluctuation_mean,
            out IPWFormulaInput activePower_fluctuation_stddev,
            out IPWFormulaInput torque_fluctuation_stddev,
            out IPWFormulaInput speed_fluctuation_stddev)
        {
            var intermediates = _intermediates;
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
            formulaHelper.AddComment("BLOCK formulas Motor shaft only " + formulaVersionInformation);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Variable allocation");
            formulaHelper.AddComment("START of Variable allocation");

            #region Variable allocation

            torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw",
            identifier, torqueChannel);

            // The digital speed channel is aliased as the angle y_mech, and speed is later derived
            // from it with AddCycleRPM.
            y_mech = formulaHelper.AddAlias(identifier + "." + prefix + ".y_mech",
            identifier, speedChannel);

            var rpm_A = (speedChannel as IPWDigitalSpeedChannel)?.
                A_Pulse_Channel as IPWFormulaInput;
            var rpm_B = (speedChannel as IPWDigitalSpeedChannel)?.
                B_Pulse_Channel as IPWFormulaInput;
            var rpm_Ref = (speedChannel as IPWDigitalSpeedChannel)?.
                Ref_Pulse_Channel as IPWFormulaInput;

            // Same formula-string fallback for missing pulse channels as in the all-digital
            // builder.
            if (speedChannel is FormulaStringInput)
            {
                if (rpm_A == null)
                {
                    rpm_A = new FormulaReplaceNameStringInput(speedChannel, "rpm_A");
                }
                if (rpm_B == null)
                {
                    rpm_B = new FormulaReplaceNameStringInput(speedChannel, "rpm_B");
                }
                if (rpm_Ref == null)
                {
                    rpm_Ref = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref");
                }
            }

            var rpm_A_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_A",
            identifier, rpm_A);
            var rpm_B_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_B",
            identifier, rpm_B);
            var rpm_Ref_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_Ref",
            identifier, rpm_Ref);

            #endregion

            formulaHelper.AddComment("END of Variable allocation");
            formulaHelper.AddRegionEnd("Variable allocation");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Cycle based computations");
            formulaHelper.AddComment("START of Computing the cycle based signals");
            torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M",
            identifier, torqueRaw, cycleInput);
            torque_mean = formulaHelper.AddAverageMean(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // Per-cycle speed from the angle over the configured cycle.
            speed = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n",
                identifier, y_mech, cycleInput);

            speed_mean = formulaHelper.AddAverageMean(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            // n_inst is the only formula in this builder that reads the instantaneous cycle
            // master.
            speedInst = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n_inst",
                identifier, y_mech, Cycle_Master_inst);

            formulaHelper.AddComment("END of Computing the cycle based signals");
            formulaHelper.AddRegionEnd("Cycle based computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

            #region Mechanical power / Mechanische Leistung: Result A side

            var speedDiv60 = formulaHelper.CreateDivide(speed, 60);
            intermediates.Add(speedDiv60);
            activePower = formulaHelper.AddMultiplication(
                identifier + "." + prefix + ".P_mech",
                identifier,
                new FormulaNumericalInput(2),
                formulaHelper.CreatePI(),
                torque,
                speedDiv60);

            activePower_mean = formulaHelper.AddAverageMean(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier,
                                this.Diagram?.AverageTimeFormulaInput,
                                this.Diagram?.AverageTotalSamplesFormulaInput,
                                this.Diagram?.AverageBesselCompensationFormulaInput,
                                this.Diagram?.AverageSkipFormulaInput);

            activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier,
                                this.Diagram?.FluctuationTimeFormulaInput,
                                this.Diagram?.FluctuationTotalSamplesFormulaInput,
                                this.Diagram?.FluctuationBesselCompensationFormulaInput,
                                this.Diagram?.FluctuationSkipFormulaInput);

            #endregion

            formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

            // The pulse aliases are styled directly, with an empty unit and the number 1, because
            // no field keeps them.
            GenericFormulaHelper.SetOperationProperties(rpm_A_alias, String.Empty,
                true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rpm_B_alias, String.Empty,
                true, PowerWizardColors.RPM_1, 1);
            GenericFormulaHelper.SetOperationProperties(rpm_Ref_alias, String.Empty,
                true, PowerWizardColors.RPM_1, 1);

            // explicitly set the signal types
            torque.SignalType = PWSignalType.CycleTorque;
            speed.SignalType = PWSignalType.CycleSpeed;
            y_mech.SignalType = PWSignalType.Angle;
            torqueRaw.SignalType = PWSignalType.Torque;
            speedInst.SignalType = PWSignalType.Speed;
            activePower.SignalType = PWSignalType.MechanicalPower;
            StoreFormula(ref _intermediates, intermediates, formulaHelper);
        }


        #endregion
        #endregion
    }
}
