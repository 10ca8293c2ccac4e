/*
 * Builds the formula set for a single-phase DC measurement on top of ElectricalMeasurementMethod.
 * CreateFormulas aliases the first current and voltage channel inputs and adds the cycle-provider
 * formulas. It then adds the DC power and optional harmonics operations, deploys everything as a
 * region named by Identifier and returns a copy. The two aliases are cached in fields so that
 * UpdateOperationProperties can set their units and colors, and CleanupRTFDBFormulas clears them
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	[Serializable]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[ExcludeFromCodeCoverage]
	internal class DC1PhaseMM : ElectricalMeasurementMethod
	{
		#region Formula Substitutions

		/// <summary>
		/// These hold the aliases from the latest CreateFormulas call. They stay null until that
		/// call runs and are reset by CleanupRTFDBFormulas.
		/// </summary>
		private IPWFormulaInput _current_1;
		private IPWFormulaInput _voltage_1;

		#endregion Formula Substitutions

		/// <summary>
		/// DC1PhaseMMInfo calls this constructor and passes itself as measurementMethodInfo.
		/// </summary>
		public DC1PhaseMM(IPWMeasurementMethodInfo measurementMethodInfo, 
			IPWHardwareManager powerWizardChannelManager, 
			IPWMeasurementPoint parent)
			: base(measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(1, true))
		{ }

		protected DC1PhaseMM(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		/// <summary>
		/// Drops the cached aliases before the base cleanup runs, so no formula inputs from an
		/// earlier build remain referenced here.
		/// </summary>
		internal override void CleanupRTFDBFormulas()
		{
			_current_1 = null;
			_voltage_1 = null;

			base.CleanupRTFDBFormulas();
		}

		/// <summary>
		/// This text is appended to the header comment at the top of the generated formula block.
		/// </summary>
		private string FormulaVersionInformation
		{
			get { return "version 2017 07 18"; }
		}

		protected override Control CreateConnectionDiagram()
		{
            return new ConnectionDiagram.OnePhaseMM_UserControl(this);
		}

		/// <summary>
		/// ApparentPower is the only optional formula offered for this method.
		/// </summary>
		protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
		{
		    return new List<PWOptionalFormulas>
		    {
		        PWOptionalFormulas.ApparentPower
		    };
		}

		/// <summary>
		/// Returns early when the config setup is not an electrical one. Otherwise it marks the
		/// phase-1 current in A and the voltage in V, with raw data enabled and phase-1 colors, and
		/// then lets the base apply its own properties.
		/// </summary>
		protected override void UpdateOperationProperties()
		{
			if(!(ConfigSetup is IPWElectricalConfigSetup)) { return; }

			GenericFormulaHelper.SetOperationProperties(_current_1, "A",
				RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 1), 1d);
			GenericFormulaHelper.SetOperationProperties(_voltage_1, "V",
				RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 1), 1d);

			base.UpdateOperationProperties();
		}

		protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, 
				IPWCycleProvider cycleProvider, 
				out IPWFormulaInput activePower, 
				out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
		{
			using (var fh = new GenericFormulaHelper(database.FormulaFactory))
			{
				fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
				fh.AddComment("BLOCK formulas DC " + FormulaVersionInformation);
				fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

				fh.AddRegionStart("Variable allocation");
				fh.AddComment("START of Variable allocation");

				// The [0] lookups below need at least one current input and one voltage input from
				// the setup.
				var currentInput = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
				var voltageInput = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);

				// Alias names are built from Identifier and grouped under it; for example, an
				// Identifier of "P1" gives "P1.i" and "P1.u".
				var current_1 = fh.AddAlias(Identifier + ".i", Identifier, currentInput[0]);
				var voltage_1 = fh.AddAlias(Identifier + ".u", Identifier, voltageInput[0]);

				fh.AddComment("END of Variable allocation");
				fh.AddRegionEnd("Variable allocation");
				
				fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

				IReadOnlyList<IPWFormulaOperation> cycleOperations = null;
				IPWFormulaInput outRMSCurrent = null;
				IPWFormulaInput outRMSVoltage = null;
				// With no cycle provider the call is skipped, so periodDetection, cycleOperations
				// and both RMS outputs stay null for the steps below.
				var periodDetection = cycleProvider?.GenerateFormulas(database, 
					out cycleOperations, 
					out outRMSCurrent, 
					out outRMSVoltage);

				fh.AddOperations(cycleOperations);

				//mainmeterSetupInfos
				var mainmeterSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

				// Returns the active power input and may add main-meter setup entries through the
				// ref list, which is handed back to the caller at the end.
				activePower = AddDCPowerCalculations(fh, periodDetection, current_1, voltage_1, outRMSVoltage, ref mainmeterSetupInfos);

				// overwriting the formulas, onlyifthe formulkas are selected to beused for the standard measurement
				var harmonicsCurrent =
					SelectedHarmonicsFormulas.Contains(currentInput[0])
						? current_1
						: null;

				var harmonicsVoltage =
					SelectedHarmonicsFormulas.Contains(voltageInput[0])
						? voltage_1
						: null;

				AddSinglePhaseHarmonicAnalysisOperations(fh, periodDetection, harmonicsCurrent, harmonicsVoltage, HarmonicsRatedFundamentalFrequency);
				
				fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

				// Caching happens only after all operations are added. UpdateOperationProperties
				// must run afterwards so that it works on these new aliases rather than the
				// previous ones.
				StoreFormula(ref _current_1, current_1, fh);
				StoreFormula(ref _voltage_1, voltage_1, fh);
				UpdateOperationProperties();
				
				current_1.SignalType = PWSignalType.Current;
				voltage_1.SignalType = PWSignalType.Voltage;

				// Deploys the helper's operations into the database under Identifier before the
				// caller gets its copy.
				database.DeployRegion(Identifier, fh.Operations, false);

                possibleMainMeterConfigSetupInfos = mainmeterSetupInfos;
			    // A new list is returned, so the caller's copy does not depend on fh.Operations
			    // from the helper, which is disposed when the using block ends.
			    return new List<IPWFormulaOperation>(fh.Operations);
			}
		}
	}
}
