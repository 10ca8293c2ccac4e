/*
 * Builds the formula set for a two-sided mechanical measurement in which a left (A) and a right
 * (B) shaft each supply torque and speed, and each kind of channel may be analog or digital. The
 * UseDigitalTorque and UseDigitalSpeed setters rebuild the setup requirements with two channels of
 * each quantity. CreateFormulas reads those two flags and lets the cycle provider add its
 * formulas. It then dispatches to one of four builders, each of which runs a per-side builder once
 * for A and once for B, and adds totals over both sides before deploying everything to the
 * database. The resulting formulas are kept in fields so UpdateOperationProperties can assign
 * units, colors and scales, and CleanupRTFDBFormulas disposes the shared intermediates list and
 * drops every reference.
 */
#region Using directives

using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Perception.Core;
using Perception.Core.Extensions;

using Perception.PowerWizard.Shared;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;

using Perception.PowerWizard.Interfaces;
using Perception.Win32;

#region Template pragma warnings
#pragma warning disable 1591 // constructor doc comments are in most cases bascially useless
#pragma warning disable 169  // ignore unused private field and methods because of partially implemented features and debug stuff
#pragma warning disable 414  // ignore unused private value assignments because of partially implemented features and debug stuff
#pragma warning disable 3005 // ignore identifier differ only in capitlaziton 
#pragma warning disable 1571 // ignore xml cref warning for properties
#pragma warning disable 1572 // ignore xml cref warning for GenericMeasureent caption
#pragma warning disable 1573 // ignore xml cref warning for properties
#pragma warning disable 1591 // ignore xml cref warning for missing properties
#pragma warning disable 419	 // ignore xml cref warning for ambigious reference
#endregion
#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	/// <summary>
	/// PowerWizard Measurement method for a calculation for Powersplit over a mechanical differential
	/// </summary>
	[Serializable]
	[ExcludeFromCodeCoverage]
	internal class eAxleMM : MechanicalMeasurementMethod, IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod
	{
		/// <summary>
		/// Holds the n_diff formula (right speed minus left speed) built in the totals region of
		/// CreateFormulas.
		/// </summary>
		private IPWFormulaInput _speed_diff;
		/// <summary>
		/// Holds the instantaneous cycle master. Only the three builders with at least one digital
		/// channel type store it; the all-analog path leaves it as it was after cleanup.
		/// </summary>
		private IPWFormulaInput _cycle_master_inst;

		/// <summary>
		/// Left-side (A) formulas. CreateFormulas assigns the raw torque, cycle torque, cycle speed
		/// and mechanical power fields; UpdateOperationProperties sets display properties on all of
		/// them.
		/// </summary>
		private IPWFormulaInput _torqueRaw_left;
		private IPWFormulaInput _speedRaw_left;
		private IPWFormulaInput _torque_left;
		private IPWFormulaInput _speed_left;
		private IPWFormulaInput _angle_left;
		private IPWFormulaInput _torqueInst_left;
		private IPWFormulaInput _speedInst_left;
		private IPWFormulaInput _activePower_left;

		/// <summary>
		/// Right-side (B) formulas, mirroring the left-side group. UpdateOperationProperties gives
		/// them the second color set (TORQUE_2, RPM_2, ANGLE_2, POWER_MECH_2).
		/// </summary>
		private IPWFormulaInput _torqueRaw_right;
		private IPWFormulaInput _speedRaw_right;
		private IPWFormulaInput _torque_right;
		private IPWFormulaInput _speed_right;
		private IPWFormulaInput _angle_right;
		private IPWFormulaInput _torqueInst_right;
		private IPWFormulaInput _speedInst_right;
		private IPWFormulaInput _activePower_right;

		/// <summary>
		/// Average means per side. UpdateOperationProperties copies their display properties from
		/// the matching instantaneous formula, so they show the same unit, color and scale.
		/// </summary>
		private IPWFormulaInput _torque_left_mean;
		private IPWFormulaInput _speed_left_mean;
		private IPWFormulaInput _activePower_left_mean;

		private IPWFormulaInput _torque_right_mean;
		private IPWFormulaInput _speed_right_mean;
		private IPWFormulaInput _activePower_right_mean;

		/// <summary>
		/// Average standard deviations per side. Their display properties are copied from the
		/// instantaneous formula in the same way as the means.
		/// </summary>
		private IPWFormulaInput _torque_left_stddev;
		private IPWFormulaInput _speed_left_stddev;
		private IPWFormulaInput _activePower_left_stddev;

		private IPWFormulaInput _torque_right_stddev;
		private IPWFormulaInput _speed_right_stddev;
		private IPWFormulaInput _activePower_right_stddev;

		/// <summary>
		/// Fluctuation means per side, built from the Diagram's fluctuation time, sample-count and
		/// skip inputs rather than the average ones.
		/// </summary>
		private IPWFormulaInput _torque_left_fluctuation_mean;
		private IPWFormulaInput _speed_left_fluctuation_mean;
		private IPWFormulaInput _activePower_left_fluctuation_mean;

		private IPWFormulaInput _torque_right_fluctuation_mean;
		private IPWFormulaInput _speed_right_fluctuation_mean;
		private IPWFormulaInput _activePower_right_fluctuation_mean;

		/// <summary>
		/// Fluctuation standard deviations per side. They also use the Diagram's fluctuation Bessel
		/// compensation input.
		/// </summary>
		private IPWFormulaInput _torque_left_fluctuation_stddev;
		private IPWFormulaInput _speed_left_fluctuation_stddev;
		private IPWFormulaInput _activePower_left_fluctuation_stddev;

		private IPWFormulaInput _torque_right_fluctuation_stddev;
		private IPWFormulaInput _speed_right_fluctuation_stddev;
		private IPWFormulaInput _activePower_right_fluctuation_stddev;

		/// <summary>
		/// Shared by CreateFormulas and all four per-side builders. They append helper-created
		/// formulas that get no field of their own (speed/60 divisions, the left-plus-right speed
		/// sum, the digital pulse aliases), so that CleanupRTFDBFormulas can dispose them together.
		/// </summary>
		private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

		/// <summary>
		/// The base receives requirements built from (2, false, true). Both interface setters later
		/// replace them through ChangeSetupRequirements with the six-argument form.
		/// </summary>
		public eAxleMM(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
			: base(measurementMethodInfo, powerWizardChannelManager, parent, new MechanicalConfigurationSetupRequirements(2, false, true))
		{ }

		/// <summary>
		/// Passes everything to the base deserialization constructor. The formula fields of this
		/// class are not read from info here, so they stay empty until the next CreateFormulas
		/// call.
		/// </summary>
		protected eAxleMM(SerializationInfo info, StreamingContext context)
		: base(info, context)
		{}

		internal override void CleanupRTFDBFormulas()
		{
			((IEnumerable)_intermediates)?.Dispose();
			// Disposal runs on the line above before the list is cleared. Clearing first would
			// leave nothing for the Dispose extension to walk over. The null-conditional operators
			// tolerate a list that is null.
			_intermediates?.Clear();
			// Drops references to formulas of the previous build. The next CreateFormulas assigns
			// them again; until then UpdateOperationProperties and CopyOperationProperties receive
			// nulls for these fields.
			_speed_diff = null;
			_cycle_master_inst = null;

			_torqueRaw_left = null;
			_speedRaw_left = null;
			_torque_left = null;
			_speed_left = null;
			_angle_left = null;
			_torqueInst_left = null;
			_speedInst_left = null;
			_activePower_left = null;

			_torqueRaw_right = null;
			_speedRaw_right = null;
			_torque_right = null;
			_speed_right = null;
			_angle_right = null;
			_torqueInst_right = null;
			_speedInst_right = null;
			_activePower_right = null;

			_torque_left_mean = null;
			_speed_left_mean = null;
			_activePower_left_mean = null;

			_torque_right_mean = null;
			_speed_right_mean = null;
			_activePower_right_mean = null;

			_torque_left_stddev = null;
			_speed_left_stddev = null;
			_activePower_left_stddev = null;

			_torque_right_stddev = null;
			_speed_right_stddev = null;
			_activePower_right_stddev = null;

			_torque_left_fluctuation_mean = null;
			_speed_left_fluctuation_mean = null;
			_activePower_left_fluctuation_mean = null;

			_torque_right_fluctuation_mean = null;
			_speed_right_fluctuation_mean = null;
			_activePower_right_fluctuation_mean = null;

			_torque_left_fluctuation_stddev = null;
			_speed_left_fluctuation_stddev = null;
			_activePower_left_fluctuation_stddev = null;

			_torque_right_fluctuation_stddev = null;
			_speed_right_fluctuation_stddev = null;
			_activePower_right_fluctuation_stddev = null;

			// Runs last, so the base cleanup sees this class's references already released.
			base.CleanupRTFDBFormulas();
		}

		/// <summary>
		/// Backing store for the version number of the formula calculations. This can be exposed in the calculation formulas for debug info.
		/// </summary>
		private string FormulaVersionInformation { get { return "version 2019 08 23"; } }

		/// <summary>
		/// Gets the speed span of the speed A channel if configured.
		/// </summary>
		private double? SpeedSpan
		{
			// Uses a direct cast, so a ConfigSetup that is null yields null through the ?.
			// operator. A non-null setup that does not implement IPWMechanicalConfigSetup makes
			// the cast throw InvalidCastException.
			get
			{
				return ((IPWMechanicalConfigSetup)ConfigSetup)?.SpeedSpan;
			}
		}

		/// <summary>
		/// Gets the torque span of the torque A channel if configured.
		/// </summary>
		private double? TorqueSpan
		{
			// Same cast and null rule as SpeedSpan, reading TorqueSpan instead.
			get
			{
				return ((IPWMechanicalConfigSetup)ConfigSetup)?.TorqueSpan;
			}
		}

		/// <summary>
		/// Gets the power span if calculated as a combination of the speed and torque span.
		/// </summary>
		private double? PowerSpan
		{
			// Returns double.NaN, not null, when either span is missing. Otherwise it returns half
			// their product: a speed span of 6000 and a torque span of 500 give 6000 * 500 / 2 =
			// 1,500,000.
			get
			{
				return (!SpeedSpan.HasValue || !TorqueSpan.HasValue) ? double.NaN : ((SpeedSpan.Value * TorqueSpan.Value) / 2d);
			}
		}

		/// <summary>
		/// Derived from the current setup requirements: any nonzero DigitalTorqueChannelCount
		/// counts as digital torque. It therefore changes only when the requirements are replaced,
		/// as the UseDigitalTorque setter does.
		/// </summary>
		private bool TorqueIsDigital
		{
			get
			{
				return SetupRequirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0;
			}
		}

		/// <summary>
		/// Same rule for speed, using DigitalSpeedChannelCount. UpdateOperationProperties and
		/// CreateFormulas both branch on it.
		/// </summary>
		private bool SpeedIsDigital
		{
			get
			{
				return SetupRequirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0;
			}
		}

		/// <summary>
		/// True if the torque is digital by default for this MM, has to have the same return value as DefaultUseDigitalTorque, cannot use that default here though because it will lead to side effects due to the way the common framework is build up.
		/// </summary>
		bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque
		{
			// No stored flag backs this property. It reads the capability from the current
			// requirements, so getter and setter stay consistent after a setter call or a
			// deserialization.
			get
			{
				return TorqueIsDigital;
			}

			// Rebuilds the requirements so that torque switches kind while speed keeps its current
			// kind. A value equal to the current state returns early without any change or
			// notification.
			set
			{
				// nothing to do but will not violate the none init rule on powerWizard.M out of process creation
				if (value == TorqueIsDigital)
				{
					return;
				}

				// All four counts start at zero. Exactly one count per quantity becomes 2, so each
				// quantity is either two analog or two digital channels and never a mix across
				// sides.
				int torqueChannelCount = 0;
				int speedChannelCount = 0;
				int digitalTorqueChannelCount = 0;
				int digitalSpeedChannelCount = 0;
				// Speed keeps whatever kind the current requirements have; only torque follows the
				// new value.
				if (SpeedIsDigital)
				{
					digitalSpeedChannelCount = 2;
				}
				else
				{
					speedChannelCount = 2;
				}

				// A new value of true moves both torque channels to digital; false moves them to
				// analog.
				if (value)
				{
					digitalTorqueChannelCount = 2;
				}
				else
				{
					torqueChannelCount = 2;
				}

				// The final argument is true only when speed is digital. Example: with digital
				// speed, setting true yields counts (0, 0, 2, 2) and a final flag of true; with
				// analog speed, setting false yields (2, 2, 0, 0) and false.
				ChangeSetupRequirements(new MechanicalConfigurationSetupRequirements(torqueChannelCount, speedChannelCount, digitalTorqueChannelCount, digitalSpeedChannelCount, false, digitalSpeedChannelCount > 0));

				// Included to update all of the dependend members and facade
				NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalTorque));
				// Besides the property itself, listeners are told that the optional formulas and
				// ConfigSetup may have changed, since the channel kinds they depend on were
				// replaced.
				NotifyPropertyChanged(nameof(IPWMeasurementMethod.PossibleOptionalFormulas));
				NotifyPropertyChanged(nameof(ConfigSetup));
			}
		}

		/// <summary>
		/// Mirrors UseDigitalTorque with the roles of speed and torque swapped; the getter again
		/// reads the capability from the requirements rather than a stored flag.
		/// </summary>
		bool IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed
		{
			get
			{
				return SpeedIsDigital;
			}

			// Rebuilds the requirements so that speed switches kind while torque keeps its current
			// kind; setting the current state returns early.
			set
			{
				// nothing to do but will not violate the none init rule on powerWizard.M out of process creation
				if (value == SpeedIsDigital)
				{
					return;
				}

				int torqueChannelCount = 0;
				int speedChannelCount = 0;
				int digitalTorqueChannelCount = 0;
				int digitalSpeedChannelCount = 0;

				// The new value decides the speed channel kind, two channels either way.
				if (value)
				{
					digitalSpeedChannelCount = 2;
				}
				else
				{
					speedChannelCount = 2;
				}

				// Torque keeps its current kind, read from the requirements before they are
				// replaced.
				if (TorqueIsDigital)
				{
					digitalTorqueChannelCount = 2;
				}
				else
				{
					torqueChannelCount = 2;
				}

				// Here the final flag equals the new value, because digitalSpeedChannelCount is 2
				// exactly when value is true.
				ChangeSetupRequirements(new MechanicalConfigurationSetupRequirements(torqueChannelCount, speedChannelCount, digitalTorqueChannelCount, digitalSpeedChannelCount, false, digitalSpeedChannelCount > 0));

				// Included to update all of the dependend members and facade
				NotifyPropertyChanged(nameof(IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod.UseDigitalSpeed));
				// Same set of notifications as in the torque setter, so dependent members and the
				// facade refresh.
				NotifyPropertyChanged(nameof(IPWMeasurementMethod.PossibleOptionalFormulas));
				NotifyPropertyChanged(nameof(ConfigSetup));
			}
		}

		/// <summary>
		/// Returns the custom connection diagram for the eAxle MM.
		/// </summary>
		/// <returns>The uc.</returns>
		protected override System.Windows.Forms.Control CreateConnectionDiagram()
		{
			// Hands this instance to the user control, which builds its diagram from this
			// measurement method.
			return new eAxleMM_UserControl(this);
		}

		/// <summary>
		/// Updates the operation properties.
		/// </summary>
		protected override void UpdateOperationProperties()
		{
			// if in creation process just return since no properties types are already set
			if (ConfigSetup == null)
			{
				// Every SetOperationProperties call below depends on a configured setup, so
				// nothing is set while ConfigSetup is null.
				return;
			}

			// Scale stays 1 for analog speed and is used only for the side speed formulas (raw,
			// cycle and instantaneous); torque, power, angle and the totals always get 1.
			double scale = 1;
			if (SpeedIsDigital)
			{
				// With digital speed, the scale is half the speed span, or 500 when no span is
				// configured. A speed span of 4000 gives 4000 / 2 = 2000.
				scale = SpeedSpan.HasValue ? SpeedSpan.Value / 2d : 500d;
			}

			// The base-class totals (_torque, _speed) hold M_total and n_total from
			// CreateFormulas, so they get fixed units and a scale of 1 even when speed is digital.
			GenericFormulaHelper.SetOperationProperties(_torque, "Nm", true, PowerWizardColors.TORQUE_1, 1);
			GenericFormulaHelper.SetOperationProperties(_speed, "RPM", true, PowerWizardColors.RPM_1, 1);
			GenericFormulaHelper.SetOperationProperties(_speed_diff, "RPM", true, PowerWizardColors.RPM_1, 1);
			// The cycle master has no unit and uses the cycle color. It is null after cleanup and
			// in the all-analog path.
			GenericFormulaHelper.SetOperationProperties(_cycle_master_inst, string.Empty, true, PowerWizardColors.CYCLE_SETTING, 1);			

			// Raw, angle and other raw-data formulas take their visibility flag from
			// RAW_DATA_DEFINER.ENABLE_RAW_DATA; the processed formulas are passed true.
			GenericFormulaHelper.SetOperationProperties(_torqueRaw_left, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_1, 1);
			GenericFormulaHelper.SetOperationProperties(_speedRaw_left, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_1, scale);
			GenericFormulaHelper.SetOperationProperties(_torque_left, "Nm", true, PowerWizardColors.TORQUE_1, 1);
			GenericFormulaHelper.SetOperationProperties(_speed_left, "RPM", true, PowerWizardColors.RPM_1, scale);
			// The angle formula uses degrees, while the speed formulas use RPM.
			GenericFormulaHelper.SetOperationProperties(_angle_left, "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_1, 1);
			GenericFormulaHelper.SetOperationProperties(_torqueInst_left, "Nm", true, PowerWizardColors.TORQUE_1, 1);
			GenericFormulaHelper.SetOperationProperties(_speedInst_left, "RPM", true, PowerWizardColors.RPM_1, scale);
			// Power is labelled Nm/s, matching the unit stated in the power formula comment
			// emitted by the per-side builders.
			GenericFormulaHelper.SetOperationProperties(_activePower_left, "Nm/s", true, PowerWizardColors.POWER_MECH_1, 1);

			// Right-side formulas use the second color of each pair, which keeps the two shafts
			// apart in displays.
			GenericFormulaHelper.SetOperationProperties(_torqueRaw_right, "Nm", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.TORQUE_2, 1);
			GenericFormulaHelper.SetOperationProperties(_speedRaw_right, "RPM", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.RPM_2, scale);
			GenericFormulaHelper.SetOperationProperties(_torque_right, "Nm", true, PowerWizardColors.TORQUE_2, 1);
			GenericFormulaHelper.SetOperationProperties(_speed_right, "RPM", true, PowerWizardColors.RPM_2, scale);
			GenericFormulaHelper.SetOperationProperties(_angle_right, "degree", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.ANGLE_2, 1);
			GenericFormulaHelper.SetOperationProperties(_torqueInst_right, "Nm", true, PowerWizardColors.TORQUE_2, 1);
			GenericFormulaHelper.SetOperationProperties(_speedInst_right, "RPM", true, PowerWizardColors.RPM_2, scale);
			GenericFormulaHelper.SetOperationProperties(_activePower_right, "Nm/s", true, PowerWizardColors.POWER_MECH_2, 1);
			
			// Copies come after all SetOperationProperties calls, because each copy reads
			// properties from an instantaneous formula that must already be set.
			GenericFormulaHelper.CopyOperationProperties(_torque_left_mean, _torque_left);
			GenericFormulaHelper.CopyOperationProperties(_speed_left_mean, _speed_left);
			GenericFormulaHelper.CopyOperationProperties(_activePower_left_mean, _activePower_left);
			GenericFormulaHelper.CopyOperationProperties(_torque_right_mean, _torque_right);
			GenericFormulaHelper.CopyOperationProperties(_speed_right_mean, _speed_right);
			GenericFormulaHelper.CopyOperationProperties(_activePower_right_mean, _activePower_right);
			 
			// Standard deviations inherit the same unit, color and scale as their source formulas.
			GenericFormulaHelper.CopyOperationProperties(_torque_left_stddev, _torque_left);
			GenericFormulaHelper.CopyOperationProperties(_speed_left_stddev, _speed_left);
			GenericFormulaHelper.CopyOperationProperties(_activePower_left_stddev, _activePower_left);
			GenericFormulaHelper.CopyOperationProperties(_torque_right_stddev, _torque_right);
			GenericFormulaHelper.CopyOperationProperties(_speed_right_stddev, _speed_right);
			GenericFormulaHelper.CopyOperationProperties(_activePower_right_stddev, _activePower_right);
			 
			// Fluctuation means are copied from the same instantaneous formulas as the average
			// means.
			GenericFormulaHelper.CopyOperationProperties(_torque_left_fluctuation_mean, _torque_left);
			GenericFormulaHelper.CopyOperationProperties(_speed_left_fluctuation_mean, _speed_left);
			GenericFormulaHelper.CopyOperationProperties(_activePower_left_fluctuation_mean, _activePower_left);
			GenericFormulaHelper.CopyOperationProperties(_torque_right_fluctuation_mean, _torque_right);
			GenericFormulaHelper.CopyOperationProperties(_speed_right_fluctuation_mean, _speed_right);
			GenericFormulaHelper.CopyOperationProperties(_activePower_right_fluctuation_mean, _activePower_right);
			 
			// Fluctuation standard deviations follow the same copy rule.
			GenericFormulaHelper.CopyOperationProperties(_torque_left_fluctuation_stddev, _torque_left);
			GenericFormulaHelper.CopyOperationProperties(_speed_left_fluctuation_stddev, _speed_left);
			GenericFormulaHelper.CopyOperationProperties(_activePower_left_fluctuation_stddev, _activePower_left);
			GenericFormulaHelper.CopyOperationProperties(_torque_right_fluctuation_stddev, _torque_right);
			GenericFormulaHelper.CopyOperationProperties(_speed_right_fluctuation_stddev, _speed_right);
			GenericFormulaHelper.CopyOperationProperties(_activePower_right_fluctuation_stddev, _activePower_right);

			// Runs after this class's formulas so the base can apply its own properties on top.
			base.UpdateOperationProperties();
		}

		/// <summary>
		/// Implementation of <see cref="CreateFormulas"/>.
		/// </summary>
		/// <param name="database"></param>
		/// <param name="cycleProvider"></param>
		/// <param name="activePower"></param>
		/// <param name="possibleMainMeterConfigSetupInfos"></param>
		/// <returns></returns>
		protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
		{
			// The flags are read once into locals so that the four-way dispatch below works from
			// one consistent snapshot of the requirements.
			bool speedIsDigital = SpeedIsDigital;
			bool torqueIsDigital = TorqueIsDigital;
			
			// The helper collects every operation in order. It is disposed at the end of the using
			// block, which is why the return statement copies its Operations into a new list
			// first.
			using (var formulaHelper = new GenericFormulaHelper(database.FormulaFactory))
			{
				// Local alias of the shared field. The per-side builders append to the same list
				// object, so the totals region adds to whatever they appended.
				var intermediates = _intermediates;

				// Emits a separator comment into the formula text ahead of the cycle formulas.
				formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

				// These locals are declared but not assigned. Each branch fills a different subset
				// through out parameters, and only the subset common to all branches is read after
				// the dispatch.
				IPWFormulaInput activePower_left, torque_left, speed_left, torqueRaw_left, speedRaw_left, y_mech_left, torqueInst_left, speedInst_left;
				IPWFormulaInput activePower_right, torque_right, speed_right, torqueRaw_right, speedRaw_right, y_mech_right, torqueInst_right, speedInst_right;
				IPWFormulaInput activePower_left_mean, torque_left_mean, speed_left_mean, activePower_right_mean, torque_right_mean, speed_right_mean;
				IPWFormulaInput activePower_left_stddev, torque_left_stddev, speed_left_stddev, activePower_right_stddev, torque_right_stddev, speed_right_stddev;
				IPWFormulaInput activePower_left_fluctuation_mean, torque_left_fluctuation_mean, speed_left_fluctuation_mean, activePower_right_fluctuation_mean, torque_right_fluctuation_mean, speed_right_fluctuation_mean;
				IPWFormulaInput activePower_left_fluctuation_stddev, torque_left_fluctuation_stddev, speed_left_fluctuation_stddev, activePower_right_fluctuation_stddev, torque_right_fluctuation_stddev, speed_right_fluctuation_stddev;

				IReadOnlyList<IPWFormulaOperation> cycleRegionOperations = null;
				IPWFormulaInput cycle_index = null;
				// With no cycle provider, cycleInput, cycleRegionOperations and cycle_index all
				// stay null. The discarded out value is not used by this class.
				IPWFormulaInput cycleInput = cycleProvider?.GenerateFormulas(database, out cycleRegionOperations, out _, out cycle_index);
				// Cycle operations are added before any per-side formula, so the cycle formulas
				// precede the formulas that consume cycleInput.
				formulaHelper.AddOperations(cycleRegionOperations);
				
				// all digital
				if (speedIsDigital && torqueIsDigital)
				{
					// All-digital: both sides use digital torque and digital speed, with an
					// instantaneous cycle master derived from side A torque.
					CreateFormulasAllDigital(formulaHelper, cycleInput, out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out y_mech_left, out torqueInst_left, out speedInst_left,
																		out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out y_mech_right, out torqueInst_right, out speedInst_right,
																		out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_right_mean, out torque_right_mean, out speed_right_mean,
																		out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
																		out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
																		out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);
				}

				// all analog
				else if (!speedIsDigital && !torqueIsDigital)
				{
					// All-analog: no cycle master is created, so no instantaneous torque or speed
					// outputs exist in this case.
					CreateFormulasAllAnalog(formulaHelper, cycleInput, out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left,
																	   out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right,
																	   out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_right_mean, out torque_right_mean, out speed_right_mean,
																	   out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
																	   out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
																	   out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);
				}

				// torque digital and speed analog
				else if (!speedIsDigital && torqueIsDigital)
				{
					// Digital torque with analog speed: the cycle master comes from digital torque
					// A, and each side gets an instantaneous torque.
					CreateFormulasDigitalTorqueAnalogSpeed(formulaHelper, cycleInput, out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left, out torqueInst_left,
																					  out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right, out torqueInst_right,
																					  out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_right_mean, out torque_right_mean, out speed_right_mean,
																					  out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
																					  out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
																					  out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);
				}

				// torque analog and speed digital
				else
				{
					// The remaining case is analog torque with digital speed. The cycle master
					// comes from analog torque A, and each side gets an instantaneous speed and a
					// y_mech alias.
					CreateFormulasAnalogTorqueDigitalSpeed(formulaHelper, cycleInput, out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out y_mech_left, out speedInst_left,
																					  out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out y_mech_right, out speedInst_right,
																					  out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_right_mean, out torque_right_mean, out speed_right_mean,
																					  out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
																					  out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean,
																					  out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);
				}

				// The closing separator marks the end of the per-side blocks and the start of the
				// totals.
				formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
								
				// The totals are built from the left and right results after the dispatch,
				// whichever branch ran.
				formulaHelper.AddRegionStart("Differential totals");
				#region Differential totals

				// Formulas for total sum / total mean
				var powerMech_inst = formulaHelper.AddSum(Identifier + ".P_mech", Identifier, activePower_left, activePower_right);
				// The out parameter activePower is the combined mechanical power, so callers see
				// the sum of both shafts rather than either side.
				activePower = powerMech_inst;
				// The total power mean uses the Diagram's average settings; any of the three
				// inputs may be null when Diagram is null.
				var powerMech_mean = formulaHelper.AddAverageMean(powerMech_inst, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);

				// Total torque is the plain sum of the two cycle torques.
				var M_total_inst = formulaHelper.AddSum(Identifier + ".M_total", Identifier, torque_left, torque_right);

				// The sum is created rather than added, so it is kept in intermediates for
				// disposal. Example: left 1000 RPM and right 1100 RPM give n_sum = 2100.
				var n_sum = formulaHelper.CreateSum(speed_left, speed_right);
				intermediates.Add(n_sum);
				// Total speed is the mean of both sides: 2100 / 2 = 1050 RPM in the example above.
				var n_total = formulaHelper.AddDivide(Identifier + ".n_total", Identifier, n_sum, new FormulaNumericalInput(2));
				// The difference is right minus left, so 1100 - 1000 = +100 RPM in the example
				// above. A faster left shaft gives a negative value.
				var n_diff_inst = formulaHelper.AddSubtract(Identifier + ".n_diff", Identifier, speed_right, speed_left);

				#endregion
				// Closes the totals region opened above.
				formulaHelper.AddRegionEnd("Differential totals");

				// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
				StoreFormula(ref _intermediates, intermediates, formulaHelper);
				// The ref field of the line above is passed the local that points to the same
				// list. Each StoreFormula call also receives the helper so it can place the value
				// into the helper's target lists.
				StoreFormula(ref _speed_diff, n_diff_inst, formulaHelper);
	
				// Only the raw torque, cycle torque, cycle speed and power of each side are kept
				// in fields here. The inst, y_mech and raw speed locals are not stored.
				StoreFormula(ref _torqueRaw_left, torqueRaw_left, formulaHelper);
				StoreFormula(ref _torque_left, torque_left, formulaHelper);
				StoreFormula(ref _speed_left, speed_left, formulaHelper);
				StoreFormula(ref _activePower_left, activePower_left, formulaHelper);
				
				StoreFormula(ref _torqueRaw_right, torqueRaw_right, formulaHelper);
				StoreFormula(ref _torque_right, torque_right, formulaHelper);
				StoreFormula(ref _speed_right, speed_right, formulaHelper);
				StoreFormula(ref _activePower_right, activePower_right, formulaHelper);
				
				StoreFormula(ref _torque_left_mean, torque_left_mean, formulaHelper);
				StoreFormula(ref _speed_left_mean, speed_left_mean, formulaHelper);
				StoreFormula(ref _activePower_left_mean, activePower_left_mean, formulaHelper);
				
				StoreFormula(ref _torque_right_mean, torque_right_mean, formulaHelper);
				StoreFormula(ref _speed_right_mean, speed_right_mean, formulaHelper);
				StoreFormula(ref _activePower_right_mean, activePower_right_mean, formulaHelper);
				
				StoreFormula(ref _torque_left_stddev, torque_left_stddev, formulaHelper);
				StoreFormula(ref _speed_left_stddev, speed_left_stddev, formulaHelper);
				StoreFormula(ref _activePower_left_stddev, activePower_left_stddev, formulaHelper);
				
				StoreFormula(ref _torque_right_stddev, torque_right_stddev, formulaHelper);
				StoreFormula(ref _speed_right_stddev, speed_right_stddev, formulaHelper);
				StoreFormula(ref _activePower_right_stddev, activePower_right_stddev, formulaHelper);
				
				StoreFormula(ref _torque_left_fluctuation_mean, torque_left_fluctuation_mean, formulaHelper);
				StoreFormula(ref _speed_left_fluctuation_mean, speed_left_fluctuation_mean, formulaHelper);
				StoreFormula(ref _activePower_left_fluctuation_mean, activePower_left_fluctuation_mean, formulaHelper);
				
				StoreFormula(ref _torque_right_fluctuation_mean, torque_right_fluctuation_mean, formulaHelper);
				StoreFormula(ref _speed_right_fluctuation_mean, speed_right_fluctuation_mean, formulaHelper);
				StoreFormula(ref _activePower_right_fluctuation_mean, activePower_right_fluctuation_mean, formulaHelper);
				
				StoreFormula(ref _torque_left_fluctuation_stddev, torque_left_fluctuation_stddev, formulaHelper);
				StoreFormula(ref _speed_left_fluctuation_stddev, speed_left_fluctuation_stddev, formulaHelper);
				StoreFormula(ref _activePower_left_fluctuation_stddev, activePower_left_fluctuation_stddev, formulaHelper);
				
				StoreFormula(ref _torque_right_fluctuation_stddev, torque_right_fluctuation_stddev, formulaHelper);
				StoreFormula(ref _speed_right_fluctuation_stddev, speed_right_fluctuation_stddev, formulaHelper);
				StoreFormula(ref _activePower_right_fluctuation_stddev, activePower_right_fluctuation_stddev, formulaHelper);

				// The base torque field receives the total torque. Its mean and standard deviation
				// are stored as null, so this method offers no total-torque statistics.
				StoreFormula(ref _torque, M_total_inst, formulaHelper);
				StoreFormula(ref _torque_mean, null, formulaHelper);
				StoreFormula(ref _torque_stddev, null, formulaHelper);

				// The base speed field receives n_total, again with null mean and standard
				// deviation.
				StoreFormula(ref _speed, n_total, formulaHelper);
				StoreFormula(ref _speed_mean, null, formulaHelper);
				StoreFormula(ref _speed_stddev, null, formulaHelper);

				// Total power keeps both the instantaneous sum and its average mean.
				StoreFormula(ref _power_mech, powerMech_inst, formulaHelper);
				StoreFormula(ref _power_mech_mean, powerMech_mean, formulaHelper);
				

				// Called after every StoreFormula so it sees the new formulas. Calling it earlier
				// would style the previous build's fields, or nulls after a cleanup.
				UpdateOperationProperties();

				// signal output types of the totals
				powerMech_inst.SignalType = PWSignalType.MechanicalPower;
				// Signal types of the totals are set before deployment. The per-side signal types
				// were set inside the per-side builders.
				M_total_inst.SignalType = PWSignalType.Torque;
				n_total.SignalType = PWSignalType.CycleSpeed;
				n_diff_inst.SignalType = PWSignalType.Speed;


				////////////////
				// deploy calculation operations to database
				database.DeployRegion(Identifier, formulaHelper.Operations, false);

				////////////////
				// return ConfigSetupInfos
				List<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupinfos = new List<IPWMainMeterConfigSetupInfo>();

				// The Collective entry offers the totals and the cycle index. cycle_index is null
				// when there is no cycle provider, and any object that does not implement
				// IPWDataProvider becomes null through the as cast.
				var possibleMainMeterConfigSetupInfo_0 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Collective);
				possibleMainMeterConfigSetupInfo_0.AddDataProvider(M_total_inst as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_0.AddDataProvider(n_total as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_0.AddDataProvider(n_diff_inst as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_0.AddDataProvider(powerMech_inst as IPWDataProvider); 
				possibleMainMeterConfigSetupInfo_0.AddDataProvider(cycle_index as IPWDataProvider);

				// MechanicalA groups the left-side torque, speed and power with the cycle index.
				var possibleMainMeterConfigSetupInfo_1 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.MechanicalA);
				possibleMainMeterConfigSetupInfo_1.AddDataProvider(torque_left as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_1.AddDataProvider(speed_left as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_1.AddDataProvider(activePower_left as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_1.AddDataProvider(cycle_index as IPWDataProvider);

				// MechanicalB groups the right-side signals in the same way.
				var possibleMainMeterConfigSetupInfo_2 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.MechanicalB);
				possibleMainMeterConfigSetupInfo_2.AddDataProvider(torque_right as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_2.AddDataProvider(speed_right as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_2.AddDataProvider(activePower_right as IPWDataProvider);
				possibleMainMeterConfigSetupInfo_2.AddDataProvider(cycle_index as IPWDataProvider);

				// The order is Collective, then A, then B. The ?. operators cannot skip anything
				// here because the list was created just above.
				possibleMainMeterConfigSetupinfos?.Add(possibleMainMeterConfigSetupInfo_0);
				possibleMainMeterConfigSetupinfos?.Add(possibleMainMeterConfigSetupInfo_1);
				possibleMainMeterConfigSetupinfos?.Add(possibleMainMeterConfigSetupInfo_2);

				// The out parameter receives the list of all three entries.
				possibleMainMeterConfigSetupInfos = possibleMainMeterConfigSetupinfos;

				// Copies the operations before the helper is disposed by the using block, so the
				// caller keeps them after disposal.
				return new List<IPWFormulaOperation>(formulaHelper.Operations);
			}
		}

		/// <summary>
		/// Expects at least two digital torque and two digital speed inputs from ConfigSetup. Index
		/// 0 feeds side A (left) and index 1 feeds side B (right); with fewer inputs the indexing
		/// fails.
		/// </summary>
		private void CreateFormulasAllDigital(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput, out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput y_mech_left, out IPWFormulaInput torqueInst_left, out IPWFormulaInput speedInst_left, out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput y_mech_right, out IPWFormulaInput torqueInst_right, out IPWFormulaInput speedInst_right, out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean, out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean, out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev, out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev, out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean, out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean, out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev, out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev)
		{
			// GetChannelFormulaInputs is called once per element, so each channel type is looked
			// up twice.
			IPWFormulaInput instantaneousTorqueA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[0];
			IPWFormulaInput instantaneousSpeedA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[0];
			
			IPWFormulaInput instantaneousTorqueB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[1];
			IPWFormulaInput instantaneousSpeedB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[1];

			#region Cycle

			// The cycle region is emitted once, before either side, because both sides consume the
			// cycle master it creates.
			formulaHelper.AddRegionStart("Instantaneous Cycle computation");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			// The instantaneous time constant gets an alias named after this method's Identifier
			// so that the cycle interval can reference it.
			var instantaneousTimeConstant_alias = formulaHelper.AddAlias(Identifier + ".Instantaneous_time", Identifier, InstantaneousTimeConstant);
			// Only side A torque drives the cycle master. Side B's instantaneous torque and speed
			// are therefore averaged over cycles defined by side A.
			var cycle_Master_inst= formulaHelper.AddCycleInterval(Identifier + ".Cycle_Master_inst", Identifier, instantaneousTimeConstant_alias, instantaneousTorqueA);
			// Marks this formula as the cycle master signal for consumers that look up signal
			// types.
			cycle_Master_inst.SignalType = PWSignalType.Cycle_Master;

			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Instantaneous Cycle computation");

			#endregion

			// The suffix _1 is used only when the torque or speed channel is a FormulaStringInput
			// and pulse inputs must be derived by name.
			CreateFormulasDigitalTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "A_side", "_1", 
														cycleInput, cycle_Master_inst, instantaneousTorqueA, instantaneousSpeedA,
														out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out y_mech_left, out torqueInst_left, out speedInst_left, 
														out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, 
														out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev);
			// Side B uses the suffix _2, so the derived names do not collide with side A's.
			CreateFormulasDigitalTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "B_side", "_2", 
														cycleInput, cycle_Master_inst, instantaneousTorqueB, instantaneousSpeedB,
														out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out y_mech_right, out torqueInst_right, out speedInst_right, 
														out activePower_right_mean, out torque_right_mean, out speed_right_mean, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev, 
														out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);

			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant_alias, formulaHelper);
			// The preceding line stores the time-constant alias in a field not declared in this
			// class. Here the cycle master goes to _cycle_master_inst, which
			// UpdateOperationProperties styles.
			StoreFormula(ref _cycle_master_inst, cycle_Master_inst, formulaHelper);

		}

		/// <summary>
		/// Its cycle_index parameter receives cycleInput from CreateFormulas. Both sides use that
		/// provider cycle only, since no instantaneous cycle master exists in the analog case.
		/// </summary>
		private void CreateFormulasAllAnalog(GenericFormulaHelper formulaHelper, IPWFormulaInput cycle_index, out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput speedRaw_left, out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput speedRaw_right, out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean, out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean, out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev, out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev, out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean, out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean, out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev, out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev)
		{
			// Expects at least two analog torque and two analog speed inputs; index 0 feeds side A
			// and index 1 feeds side B.
			IPWFormulaInput instantaneousTorqueA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque)[0];
			IPWFormulaInput instantaneousSpeedA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed)[0];

			IPWFormulaInput instantaneousTorqueB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque)[1];
			IPWFormulaInput instantaneousSpeedB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed)[1];

			// Unlike the digital builders, the analog per-side builder takes no name suffix and no
			// cycle master.
			CreateFormulasAnalogTorqueAndSpeed_OneSide(	formulaHelper, FormulaVersionInformation, Identifier, "A_side", 
														cycle_index, instantaneousTorqueA, instantaneousSpeedA,
														out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left, 
														out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev,
														out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev);
			// Side B repeats the same formula names under the B_side prefix.
			CreateFormulasAnalogTorqueAndSpeed_OneSide(formulaHelper, FormulaVersionInformation, Identifier, "B_side", 
														cycle_index, instantaneousTorqueB, instantaneousSpeedB,
														out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right,
														out activePower_right_mean, out torque_right_mean, out speed_right_mean, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev,
														out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);
		}

		/// <summary>
		/// Expects two digital torque and two analog speed inputs, with index 0 for side A and
		/// index 1 for side B.
		/// </summary>
		private void CreateFormulasDigitalTorqueAnalogSpeed(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput, out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput speedRaw_left, out IPWFormulaInput torqueInst_left, out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput speedRaw_right, out IPWFormulaInput torqueInst_right, out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean, out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean, out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev, out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev, out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean, out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean, out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev, out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev)
		{
			// These locals are declared with var, but they hold the same inputs as the typed
			// locals in the other builders.
			var digitalTorqueA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[0];
			var analogSpeedA  = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed)[0];

			var digitalTorqueB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalTorque)[1];
			var analogSpeedB  = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed)[1];

			#region Cycle

			// The cycle region precedes both sides because each side's instantaneous torque refers
			// to the cycle master.
			formulaHelper.AddRegionStart("Instantaneous Cycle computation");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			// Aliases the instantaneous time constant under this method's Identifier, the same way
			// as in the all-digital builder.
			var instantaneousTimeConstant_alias = formulaHelper.AddAlias(Identifier + ".Instantaneous_time", Identifier, InstantaneousTimeConstant);
			// Digital torque A alone defines the cycle master for both sides.
			var cycle_Master_inst= formulaHelper.AddCycleInterval(Identifier + ".Cycle_Master_inst", Identifier, instantaneousTimeConstant_alias, digitalTorqueA);
			cycle_Master_inst.SignalType = PWSignalType.Cycle_Master;

			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Instantaneous Cycle computation");

			#endregion

			// Side A gets suffix _1, used only if the torque channel is a FormulaStringInput
			// without its own raw pulse channel.
			CreateFormulasDigitalTorqueAnalogSpeed_OneSide(	formulaHelper, FormulaVersionInformation, Identifier, "A_side", "_1", 
															cycleInput, cycle_Master_inst, digitalTorqueA, analogSpeedA,
															out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out speedRaw_left, out torqueInst_left, 
															out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, 
															out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev);
			// Side B gets suffix _2 and shares the side A cycle master.
			CreateFormulasDigitalTorqueAnalogSpeed_OneSide(	formulaHelper, FormulaVersionInformation, Identifier, "B_side", "_2", 
															cycleInput, cycle_Master_inst, digitalTorqueB, analogSpeedB,
															out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out speedRaw_right, out torqueInst_right, 
															out activePower_right_mean, out torque_right_mean, out speed_right_mean, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev, 
															out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);


			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant_alias, formulaHelper);
			// Stores the cycle master so that UpdateOperationProperties can style it.
			StoreFormula(ref _cycle_master_inst, cycle_Master_inst, formulaHelper);
		}

		/// <summary>
		/// Expects two analog torque and two digital speed inputs, with index 0 for side A and
		/// index 1 for side B.
		/// </summary>
		private void CreateFormulasAnalogTorqueDigitalSpeed(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleInput, out IPWFormulaInput activePower_left, out IPWFormulaInput torque_left, out IPWFormulaInput speed_left, out IPWFormulaInput torqueRaw_left, out IPWFormulaInput y_mech_left, out IPWFormulaInput speedInst_left, out IPWFormulaInput activePower_right, out IPWFormulaInput torque_right, out IPWFormulaInput speed_right, out IPWFormulaInput torqueRaw_right, out IPWFormulaInput y_mech_right, out IPWFormulaInput speedInst_right, out IPWFormulaInput activePower_left_mean, out IPWFormulaInput torque_left_mean, out IPWFormulaInput speed_left_mean, out IPWFormulaInput activePower_right_mean, out IPWFormulaInput torque_right_mean, out IPWFormulaInput speed_right_mean, out IPWFormulaInput activePower_left_stddev, out IPWFormulaInput torque_left_stddev, out IPWFormulaInput speed_left_stddev, out IPWFormulaInput activePower_right_stddev, out IPWFormulaInput torque_right_stddev, out IPWFormulaInput speed_right_stddev, out IPWFormulaInput activePower_left_fluctuation_mean, out IPWFormulaInput torque_left_fluctuation_mean, out IPWFormulaInput speed_left_fluctuation_mean, out IPWFormulaInput activePower_right_fluctuation_mean, out IPWFormulaInput torque_right_fluctuation_mean, out IPWFormulaInput speed_right_fluctuation_mean, out IPWFormulaInput activePower_left_fluctuation_stddev, out IPWFormulaInput torque_left_fluctuation_stddev, out IPWFormulaInput speed_left_fluctuation_stddev, out IPWFormulaInput activePower_right_fluctuation_stddev, out IPWFormulaInput torque_right_fluctuation_stddev, out IPWFormulaInput speed_right_fluctuation_stddev)
		{
			// These inputs are typed explicitly, matching the all-digital builder.
			IPWFormulaInput analogTorqueA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque)[0];
			IPWFormulaInput digitalSpeedA = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[0];

			IPWFormulaInput analogTorqueB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque)[1];
			IPWFormulaInput digitalSpeedB = ConfigSetup.GetChannelFormulaInputs(PWChannelType.DigitalSpeed)[1];

			#region Cycle

			// The cycle region is emitted before either side.
			formulaHelper.AddRegionStart("Instantaneous Cycle computation");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			var instantaneousTimeConstant_alias = formulaHelper.AddAlias(Identifier + ".Instantaneous_time", Identifier, InstantaneousTimeConstant);
			// Here an analog torque channel (side A) defines the cycle master, because speed, not
			// torque, is the digital quantity in this case.
			var cycle_Master_inst= formulaHelper.AddCycleInterval(Identifier + ".Cycle_Master_inst", Identifier, instantaneousTimeConstant_alias, analogTorqueA);
			cycle_Master_inst.SignalType = PWSignalType.Cycle_Master;

			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Instantaneous Cycle computation");

			#endregion

			// The side builder emitted below labels its block "Motor shaft only", even though it
			// is used for both sides of the differential.
			CreateFormulasAnalogTorqueDigitalSpeed_OneSide(	formulaHelper, FormulaVersionInformation, Identifier, "A_side", "_1", 
															cycleInput, cycle_Master_inst, analogTorqueA, digitalSpeedA,
															out activePower_left, out torque_left, out speed_left, out torqueRaw_left, out y_mech_left, out speedInst_left, 
															out activePower_left_mean, out torque_left_mean, out speed_left_mean, out activePower_left_stddev, out torque_left_stddev, out speed_left_stddev, 
															out activePower_left_fluctuation_mean, out torque_left_fluctuation_mean, out speed_left_fluctuation_mean, out activePower_left_fluctuation_stddev, out torque_left_fluctuation_stddev, out speed_left_fluctuation_stddev);
			// Side B again uses suffix _2 and the shared side A cycle master.
			CreateFormulasAnalogTorqueDigitalSpeed_OneSide(	formulaHelper, FormulaVersionInformation, Identifier, "B_side", "_2", 
															cycleInput, cycle_Master_inst, analogTorqueB, digitalSpeedB,
															out activePower_right, out torque_right, out speed_right, out torqueRaw_right, out y_mech_right, out speedInst_right, 
															out activePower_right_mean, out torque_right_mean, out speed_right_mean, out activePower_right_stddev, out torque_right_stddev, out speed_right_stddev, 
															out activePower_right_fluctuation_mean, out torque_right_fluctuation_mean, out speed_right_fluctuation_mean, out activePower_right_fluctuation_stddev, out torque_right_fluctuation_stddev, out speed_right_fluctuation_stddev);

			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref _instantaneousTimeConstant_alias, instantaneousTimeConstant_alias, formulaHelper);
			// Stores the cycle master as in the other mixed builder.
			StoreFormula(ref _cycle_master_inst, cycle_Master_inst, formulaHelper);
		}

		/// <summary>
		/// Builds one side's analog formulas in a fixed order: raw aliases, then cycle means with
		/// their statistics, then power. Each later step consumes outputs of the earlier ones, so
		/// the emitted formula text must keep this sequence.
		/// </summary>
		private void CreateFormulasAnalogTorqueAndSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation, string identifier, string prefix, IPWFormulaInput cycleInput, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel, out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput speedRaw, out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean, out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev, out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean, out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev)
		{
			// Same list object as the field, so the division added below becomes visible to
			// CleanupRTFDBFormulas.
			var intermediates = _intermediates;

			// The version text is included in the block header comment, which marks the generated
			// formulas with the calculation version.
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
			formulaHelper.AddComment("BLOCK formulas Mechanical differential " + formulaVersionInformation);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			// #### ---- ACTUAL EXPLICIT CALCULATIONS OF VARIABLES ---- ####

			#region Variable allocation

			formulaHelper.AddRegionStart("Variable allocation");
			formulaHelper.AddComment("START of Variable allocation");

			// Names follow identifier.prefix.name. With an Identifier of eAxle1 and prefix A_side,
			// this alias is eAxle1.A_side.M_raw.
			torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw", identifier, torqueChannel);
			// Analog speed is aliased directly as n_raw; no pulse channels are involved on this
			// path.
			speedRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".n_raw", identifier, speedChannel);

			formulaHelper.AddComment("END of Variable allocation");
			formulaHelper.AddRegionEnd("Variable allocation");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Cycle computations

			formulaHelper.AddRegionStart("Cycle based computations");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			// torque
			torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M", identifier, torqueRaw, cycleInput);
			// Torque is the cycle mean of M_raw over cycleInput, which may be null without a cycle
			// provider. The four statistics below all derive from that cycle torque, not from the
			// raw channel.
			torque_mean = formulaHelper.AddAverageMean(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// speed
			speed = formulaHelper.AddCycleMean(identifier + "." + prefix + ".n", identifier, speedRaw, cycleInput);
			// Speed uses AddCycleMean of the raw analog value, whereas the digital-speed builders
			// use AddCycleRPM on an angle alias.
			speed_mean = formulaHelper.AddAverageMean(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Cycle based computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Power computations

			formulaHelper.AddRegionStart("Power computations");
		
			// mechanical power
			formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
			formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");
			// Speed is divided by 60 before the multiplication to turn RPM into revolutions per
			// second.
			var speed_divid60 = formulaHelper.CreateDivide(speed, 60);
			// The division is created rather than added under a name, so it is kept in
			// intermediates for disposal.
			intermediates.Add(speed_divid60);
			// P_mech = 2 * pi * M * (n / 60). With M = 100 Nm and n = 3000 RPM: 3000 / 60 = 50, so
			// 2 * pi * 100 * 50 is about 31,416 Nm/s.
			activePower = formulaHelper.AddMultiplication(identifier + "." + prefix + ".P_mech", identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque, speed_divid60);
			// Power statistics use the same Diagram average and fluctuation inputs as torque and
			// speed.
			activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");

			formulaHelper.AddRegionEnd("Power computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

			// Signal types are assigned after construction. Raw torque and raw speed are tagged
			// Torque and Speed, while the cycle values are tagged CycleTorque and CycleSpeed.
			torque.SignalType = PWSignalType.CycleTorque;
			speed.SignalType = PWSignalType.CycleSpeed;
			torqueRaw.SignalType = PWSignalType.Torque;
			speedRaw.SignalType = PWSignalType.Speed;
			activePower.SignalType = PWSignalType.MechanicalPower;

			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref _intermediates, intermediates, formulaHelper);
		}

		/// <summary>
		/// Builds one all-digital side. Speed comes from an angle alias (y_mech) through
		/// AddCycleRPM, and both cycle-based and instantaneous values are produced, the latter over
		/// the shared cycle master.
		/// </summary>
		private void CreateFormulasDigitalTorqueAndSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation, string identifier, string prefix, string formulaStringSuffix, IPWFormulaInput cycleInput, IPWFormulaInput cycle_Master_inst, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel, out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput y_mech, out IPWFormulaInput torqueInst, out IPWFormulaInput speedInst, out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean, out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev, out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean, out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev)
		{
			// Appends to the shared list: the four pulse aliases and the speed division.
			var intermediates = _intermediates;

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
			formulaHelper.AddComment("BLOCK formulas Mechanical differential " + prefix + " " + formulaVersionInformation);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			// #### ---- ACTUAL EXPLICIT CALCULATIONS OF VARIABLES ---- ####

			#region Variable allocation										 

			formulaHelper.AddRegionStart("Variable allocation");
			formulaHelper.AddComment("START of Variable allocation");

			// Torque is aliased as M_raw, as in every per-side builder.
			torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw", identifier, torqueChannel);
			// The speed channel is aliased as y_mech and later tagged Angle, so the speed values
			// are derived from it per cycle rather than read directly.
			y_mech = formulaHelper.AddAlias(identifier + "." + prefix + ".y_mech", identifier, speedChannel);

			// The pulse inputs come from the channel's A, B and reference pulse properties. Each
			// stays null when the channel is not an IPWDigitalSpeedChannel or the property is not
			// an IPWFormulaInput.
			var instantaneousSpeedChannelA = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
			var instantaneousSpeedChannelB = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
			var instantaneousSpeedChannelRef = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;
			var instantaneousTorqueChannelRaw = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

			// Only when the speed channel is a FormulaStringInput are missing pulse inputs derived
			// by name; otherwise they stay null and are passed to AddAlias as they are.
			if (speedChannel is FormulaStringInput)
			{
				if (instantaneousSpeedChannelA == null)
				{
					// With suffix _1 the derived name is rpm_A_1 for side A; side B gets rpm_A_2.
					// The suffix keeps the two sides apart.
					instantaneousSpeedChannelA = new FormulaReplaceNameStringInput(speedChannel, "rpm_A" + formulaStringSuffix);
				}
				if (instantaneousSpeedChannelB == null)
				{
					instantaneousSpeedChannelB= new FormulaReplaceNameStringInput(speedChannel, "rpm_B" + formulaStringSuffix);
				}
				if (instantaneousSpeedChannelRef == null)
				{
					instantaneousSpeedChannelRef = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref" + formulaStringSuffix);
				}
			}

			// repeated for torque channel ...
			if (torqueChannel is FormulaStringInput && instantaneousTorqueChannelRaw == null)
			{
				// The raw torque pulse input is derived the same way, giving Torque_Raw_1 or
				// Torque_Raw_2.
				instantaneousTorqueChannelRaw = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw" + formulaStringSuffix);
			}

			// The aliases are named identifier.prefix.rpm_A and so on, regardless of whether their
			// inputs came from the channel or were derived by name.
			var instantaneousSpeedChannelA_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_A", identifier, instantaneousSpeedChannelA);
			var instantaneousSpeedChannelB_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_B", identifier, instantaneousSpeedChannelB);
			var instantaneousSpeedChannelRef_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_Ref", identifier, instantaneousSpeedChannelRef);
			var instantaneousTorqueChannelRaw_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".Torque_Raw", identifier, instantaneousTorqueChannelRaw);
		
			// allow exporting of the instantaneous channels
			intermediates.Add(instantaneousSpeedChannelA_alias);
			// All four pulse aliases go into intermediates, so they are disposed with the rest in
			// cleanup.
			intermediates.Add(instantaneousSpeedChannelB_alias);
			intermediates.Add(instantaneousSpeedChannelRef_alias);
			intermediates.Add(instantaneousTorqueChannelRaw_alias);

			formulaHelper.AddComment("END of Variable allocation");
			formulaHelper.AddRegionEnd("Variable allocation");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Cycle computations

			formulaHelper.AddRegionStart("Cycle based computations");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			// torque
			torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M", identifier, torqueRaw, cycleInput);
			// Cycle torque uses cycleInput, and all four statistics below are computed from it.
			torque_mean = formulaHelper.AddAverageMean(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// speed
			speed = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n", identifier, y_mech, cycleInput);
			// Cycle speed is AddCycleRPM of the y_mech angle over cycleInput. Its statistics
			// mirror those of torque.
			speed_mean = formulaHelper.AddAverageMean(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_fluctuation_mean  = formulaHelper.AddFluctuationMean(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			speed_fluctuation_stddev  = formulaHelper.AddFluctuationStdDev(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// The instantaneous variants use the shared cycle master instead of cycleInput, so
			// both sides are evaluated over cycles defined by side A torque.
			torqueInst = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M_inst", identifier, torqueRaw, cycle_Master_inst);
			// The instantaneous speed also uses AddCycleRPM over y_mech.
			speedInst = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n_inst", identifier, y_mech, cycle_Master_inst);
			
			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Cycle based computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Power computations

			formulaHelper.AddRegionStart("Power computations");

			// mechanical power
			formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
			formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");
			// The power block is the same as in the analog builder, but it consumes the RPM-based
			// speed.
			var speed_divid60 = formulaHelper.CreateDivide(speed, 60);
			intermediates.Add(speed_divid60);
			activePower = formulaHelper.AddMultiplication(identifier + "." + prefix + ".P_mech", identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque, speed_divid60);
			activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");

			formulaHelper.AddRegionEnd("Power computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

			// The pulse aliases get no unit and a scale of 1, and both sides use the first color
			// pair here.
			GenericFormulaHelper.SetOperationProperties(instantaneousSpeedChannelA_alias, string.Empty, true, PowerWizardColors.RPM_1, 1d);
			GenericFormulaHelper.SetOperationProperties(instantaneousSpeedChannelB_alias, string.Empty, true, PowerWizardColors.RPM_1, 1d);
			GenericFormulaHelper.SetOperationProperties(instantaneousSpeedChannelRef_alias, string.Empty, true, PowerWizardColors.RPM_1, 1d);
			GenericFormulaHelper.SetOperationProperties(instantaneousTorqueChannelRaw_alias, string.Empty, true, PowerWizardColors.TORQUE_1, 1d);
			
			torque.SignalType = PWSignalType.CycleTorque;
			speed.SignalType = PWSignalType.CycleSpeed;
			// y_mech is tagged Angle, consistent with the degree unit that
			// UpdateOperationProperties assigns to the angle fields.
			y_mech.SignalType = PWSignalType.Angle;
			torqueInst.SignalType = PWSignalType.Torque;
			speedInst.SignalType = PWSignalType.Speed;
			activePower.SignalType = PWSignalType.MechanicalPower;

			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref _intermediates, intermediates, formulaHelper);
		}

		/// <summary>
		/// Builds one side with digital torque and analog speed. Speed is a cycle mean of the raw
		/// analog value, and only torque gets an instantaneous variant over the shared cycle
		/// master.
		/// </summary>
		private void CreateFormulasDigitalTorqueAnalogSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation, string identifier, string prefix, string formulaStringSuffix, IPWFormulaInput cycleInput, IPWFormulaInput Cycle_Master_inst, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel, out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput speedRaw, out IPWFormulaInput torqueInst, out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean, out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev, out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean, out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev)
		{
			// Same shared list; only the speed division is appended here.
			var intermediates = _intermediates;

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
			formulaHelper.AddComment("BLOCK formulas Mechanical differential " + formulaVersionInformation);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			// #### ---- ACTUAL EXPLICIT CALCULATIONS OF VARIABLES ---- ####

			#region Variable allocation										 

			formulaHelper.AddRegionStart("Variable allocation");
			formulaHelper.AddComment("START of Variable allocation");

			// Raw torque and raw speed are plain aliases, with speed named n_raw as in the analog
			// builder.
			torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw", identifier, torqueChannel);
			speedRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".n_raw", identifier, speedChannel);
			// Takes the raw pulse input only when the torque channel is an IPWDigitalTorqueChannel
			// whose property is an IPWFormulaInput; otherwise it stays null.
			var instantaneousTorqueChannelRaw = (torqueChannel as IPWDigitalTorqueChannel)?.Raw_Pulse_Channel as IPWFormulaInput;

			// repeated for torque channel ...
			if (torqueChannel is FormulaStringInput && instantaneousTorqueChannelRaw == null)
			{
				// The name-based fallback gives Torque_Raw_1 or Torque_Raw_2 depending on the side
				// suffix.
				instantaneousTorqueChannelRaw = new FormulaReplaceNameStringInput(torqueChannel, "Torque_Raw" + formulaStringSuffix);
			}

			// This alias is styled below but not added to intermediates, unlike in the all-digital
			// builder.
			var instantaneousTorqueChannelRaw_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".Torque_Raw", identifier, instantaneousTorqueChannelRaw);

			formulaHelper.AddComment("END of Variable allocation");
			formulaHelper.AddRegionEnd("Variable allocation");

			#endregion
			
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Cycle computations

			formulaHelper.AddRegionStart("Cycle based computations");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			// torque
			torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M", identifier, torqueRaw, cycleInput);
			// Torque statistics are computed from the cycle torque over cycleInput.
			torque_mean = formulaHelper.AddAverageMean(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// speed
			speed = formulaHelper.AddCycleMean(identifier + "." + prefix + ".n", identifier, speedRaw, cycleInput);

			// Speed is a cycle mean of n_raw, and its statistics follow the same pattern as
			// torque.
			speed_mean = formulaHelper.AddAverageMean(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_stddev = formulaHelper.AddAverageStdDev(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// The instantaneous torque is averaged over the side A cycle master on both sides.
			torqueInst = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M_inst", identifier, torqueRaw, Cycle_Master_inst);

			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Cycle based computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Power computations

			formulaHelper.AddRegionStart("Power computations");

			// mechanical power
			formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
			formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");
			// Converts RPM to revolutions per second for the power product.
			var speed_divide60 = formulaHelper.CreateDivide(speed, 60);
			intermediates.Add(speed_divide60);
			activePower = formulaHelper.AddMultiplication(identifier + "." + prefix + ".P_mech", identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque, speed_divide60);
			activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");

			formulaHelper.AddRegionEnd("Power computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

			// Only the raw torque alias gets display properties here, since this builder has no
			// pulse speed aliases.
			GenericFormulaHelper.SetOperationProperties(instantaneousTorqueChannelRaw_alias, string.Empty, true, PowerWizardColors.TORQUE_1, 1d);

			torque.SignalType = PWSignalType.CycleTorque;
			speed.SignalType = PWSignalType.CycleSpeed;
			torqueInst.SignalType = PWSignalType.Torque;
			// Raw speed is tagged Speed and the instantaneous torque Torque; this builder leaves
			// the signal type of torqueRaw unset.
			speedRaw.SignalType = PWSignalType.Speed;
			activePower.SignalType = PWSignalType.MechanicalPower;

			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref  _intermediates, intermediates, formulaHelper);
		}

		/// <summary>
		/// Builds one side with analog torque and digital speed. Speed comes from a y_mech alias
		/// through AddCycleRPM, and only speed gets an instantaneous variant over the shared cycle
		/// master.
		/// </summary>
		private void CreateFormulasAnalogTorqueDigitalSpeed_OneSide(GenericFormulaHelper formulaHelper, string formulaVersionInformation, string identifier, string prefix, string formulaStringSuffix, IPWFormulaInput cycleInput, IPWFormulaInput Cycle_Master_inst, IPWFormulaInput torqueChannel, IPWFormulaInput speedChannel, out IPWFormulaInput activePower, out IPWFormulaInput torque, out IPWFormulaInput speed, out IPWFormulaInput torqueRaw, out IPWFormulaInput y_mech, out IPWFormulaInput speedInst, out IPWFormulaInput activePower_mean, out IPWFormulaInput torque_mean, out IPWFormulaInput speed_mean, out IPWFormulaInput activePower_stddev, out IPWFormulaInput torque_stddev, out IPWFormulaInput speed_stddev, out IPWFormulaInput activePower_fluctuation_mean, out IPWFormulaInput torque_fluctuation_mean, out IPWFormulaInput speed_fluctuation_mean, out IPWFormulaInput activePower_fluctuation_stddev, out IPWFormulaInput torque_fluctuation_stddev, out IPWFormulaInput speed_fluctuation_stddev)
		{
			// Same shared list; the speed division is appended here.
			var intermediates = _intermediates;

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
			formulaHelper.AddComment("BLOCK formulas Motor shaft only " + formulaVersionInformation);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			// #### ---- ACTUAL EXPLICIT CALCULATIONS OF VARIABLES ---- ####

			#region Variable allocation										 

			formulaHelper.AddRegionStart("Variable allocation");
			formulaHelper.AddComment("START of Variable allocation");

			// Analog torque is aliased as M_raw; no torque pulse channel is looked up on this
			// path.
			torqueRaw = formulaHelper.AddAlias(identifier + "." + prefix + ".M_raw", identifier, torqueChannel);
			// The digital speed channel becomes the y_mech alias, tagged Angle further down.
			y_mech = formulaHelper.AddAlias(identifier + "." + prefix + ".y_mech", identifier, speedChannel);

			// The pulse inputs are resolved as in the all-digital builder and stay null when the
			// channel does not provide them.
			var instantaneousSpeedChannelA = (speedChannel as IPWDigitalSpeedChannel)?.A_Pulse_Channel as IPWFormulaInput;
			var instantaneousSpeedChannelB = (speedChannel as IPWDigitalSpeedChannel)?.B_Pulse_Channel as IPWFormulaInput;
			var instantaneousSpeedChannelRef = (speedChannel as IPWDigitalSpeedChannel)?.Ref_Pulse_Channel as IPWFormulaInput;

			// The name-based fallback applies only to a FormulaStringInput speed channel,
			// producing rpm_A_1, rpm_B_1 or rpm_Ref_1 on side A and _2 names on side B.
			if (speedChannel is FormulaStringInput)
			{
				if (instantaneousSpeedChannelA == null)
				{
					instantaneousSpeedChannelA = new FormulaReplaceNameStringInput(speedChannel, "rpm_A" + formulaStringSuffix);
				}
				if (instantaneousSpeedChannelB == null)
				{
					instantaneousSpeedChannelB = new FormulaReplaceNameStringInput(speedChannel, "rpm_B" + formulaStringSuffix);
				}
				if (instantaneousSpeedChannelRef == null)
				{
					instantaneousSpeedChannelRef = new FormulaReplaceNameStringInput(speedChannel, "rpm_Ref" + formulaStringSuffix);
				}
			}

			// These pulse aliases are styled below but not added to intermediates, unlike in the
			// all-digital builder.
			var instantaneousSpeedChannelA_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_A", identifier, instantaneousSpeedChannelA);
			var instantaneousSpeedChannelB_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_B", identifier, instantaneousSpeedChannelB);
			var instantaneousSpeedChannelRef_alias = formulaHelper.AddAlias(identifier + "." + prefix + ".rpm_Ref", identifier, instantaneousSpeedChannelRef);

			formulaHelper.AddComment("END of Variable allocation");
			formulaHelper.AddRegionEnd("Variable allocation");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Cycle computations

			formulaHelper.AddRegionStart("Cycle based computations");
			formulaHelper.AddComment("START of Computing the cycle based signals");

			// torque
			torque = formulaHelper.AddCycleMean(identifier + "." + prefix + ".M", identifier, torqueRaw, cycleInput);
			torque_mean = formulaHelper.AddAverageMean(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_stddev = formulaHelper.AddAverageStdDev(torque, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			torque_fluctuation_mean = formulaHelper.AddFluctuationMean(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			torque_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(torque, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// speed
			speed = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n", identifier, y_mech, cycleInput);
			// Cycle speed is AddCycleRPM of y_mech over cycleInput, and its statistics mirror
			// those of torque.
			speed_mean = formulaHelper.AddAverageMean(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_stddev  = formulaHelper.AddAverageStdDev(speed, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			speed_fluctuation_mean = formulaHelper.AddFluctuationMean(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			speed_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(speed, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);

			// The instantaneous speed uses the shared cycle master, which here is derived from
			// analog torque A.
			speedInst = formulaHelper.AddCycleRPM(identifier + "." + prefix + ".n_inst", identifier, y_mech, Cycle_Master_inst);
			
			formulaHelper.AddComment("END of Computing the cycle based signals");
			formulaHelper.AddRegionEnd("Cycle based computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

			#region Power computations

			formulaHelper.AddRegionStart("Power computations");

			// mechanical power
			formulaHelper.AddComment("START of Computing the mechanical power / Mechanische Leistung");
			formulaHelper.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");
			// The division is kept in intermediates and feeds the same 2 * pi * M * n / 60 product
			// as in the other builders.
			var speed_divid60 = formulaHelper.CreateDivide(speed, 60);
			intermediates.Add(speed_divid60);
			activePower = formulaHelper.AddMultiplication(identifier + "." + prefix + ".P_mech", identifier, new FormulaNumericalInput(2), formulaHelper.CreatePI(), torque, speed_divid60);
			activePower_mean = formulaHelper.AddAverageMean(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_stddev = formulaHelper.AddAverageStdDev(activePower, identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageBesselCompensationFormulaInput, Diagram?.AverageSkipFormulaInput);
			activePower_fluctuation_mean = formulaHelper.AddFluctuationMean(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			activePower_fluctuation_stddev = formulaHelper.AddFluctuationStdDev(activePower, identifier, Diagram?.FluctuationTimeFormulaInput, Diagram?.FluctuationTotalSamplesFormulaInput, Diagram?.FluctuationBesselCompensationFormulaInput, Diagram?.FluctuationSkipFormulaInput);
			formulaHelper.AddComment("END of Computing the mechanical power / Mechanische Leistung");

			formulaHelper.AddRegionEnd("Power computations");

			#endregion

			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
			formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

			// The pulse aliases get no unit, a scale of 1 and the first RPM color on both sides.
			GenericFormulaHelper.SetOperationProperties(instantaneousSpeedChannelA_alias, string.Empty, true, PowerWizardColors.RPM_1, 1d);
			GenericFormulaHelper.SetOperationProperties(instantaneousSpeedChannelB_alias, string.Empty, true, PowerWizardColors.RPM_1, 1d);
			GenericFormulaHelper.SetOperationProperties(instantaneousSpeedChannelRef_alias, string.Empty, true, PowerWizardColors.RPM_1, 1d);

			torque.SignalType = PWSignalType.CycleTorque;
			speed.SignalType = PWSignalType.CycleSpeed;
			y_mech.SignalType = PWSignalType.Angle;
			// Raw torque is tagged Torque, and instantaneous speed is tagged Speed.
			torqueRaw.SignalType = PWSignalType.Torque;
			speedInst.SignalType = PWSignalType.Speed;
			activePower.SignalType = PWSignalType.MechanicalPower;

			// store the results, the formula helper fills up the target lists in its internal order, values may still be null!
			StoreFormula(ref _intermediates, intermediates, formulaHelper);
		}
	}
}
