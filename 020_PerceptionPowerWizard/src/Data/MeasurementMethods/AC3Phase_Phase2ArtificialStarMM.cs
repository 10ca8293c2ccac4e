/*
 * Builds the formula block for a three-phase AC measurement with three current and three voltage
 * channels. CreateFormulas aliases inputs 0 to 2 of each channel type under the method's
 * Identifier and adds the cycle provider's formulas. It then adds the power, phi/cos phi,
 * fundamental RMS, current space vector and per-phase harmonic operations and deploys them all as
 * one region. The six aliases are cached in fields so UpdateOperationProperties can give each
 * phase its unit, color and raw-data flag, and CleanupRTFDBFormulas releases them.
 */
namespace Perception.PowerWizard.Data.MeasurementMethods
{
  using Perception.PowerWizard.Data.ConfigSetups;
  using Perception.PowerWizard.Data.Formula;
  using Perception.PowerWizard.Interfaces;
  using Perception.PowerWizard.Shared;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using System.Windows.Forms;

  [ExcludeFromCodeCoverage()]
  [Serializable()]
  internal class AC3Phase_Phase2ArtificialStarMM : ElectricalMeasurementMethod
  {
    #region Variables

    /// <summary>
    /// Phase aliases numbered 1 to 3, set by CreateFormulas and read by UpdateOperationProperties.
    /// </summary>
    private IPWFormulaInput _current_1, _current_2, _current_3;
    private IPWFormulaInput _voltage_1, _voltage_2, _voltage_3;

    #endregion

    #region Constructors

    /// <summary>
    /// The count of 3 matches CreateFormulas, which reads indexes 0, 1 and 2 of both input lists.
    /// </summary>
    public AC3Phase_Phase2ArtificialStarMM(IPWMeasurementMethodInfo configInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
      : base(configInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(3, true)) { }

    #endregion

    #region Protected Constructors

    protected AC3Phase_Phase2ArtificialStarMM(SerializationInfo info, StreamingContext context)
      : base(info, context) { }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Clears all six cached aliases before the base cleanup; only CreateFormulas sets them again.
    /// </summary>
    internal override void CleanupRTFDBFormulas()
    {
      this._current_1 = null;
      this._current_2 = null;
      this._current_3 = null;
      this._voltage_1 = null;
      this._voltage_2 = null;
      this._voltage_3 = null;
      base.CleanupRTFDBFormulas();
    }

    #endregion

    #region Properties

    private string FormulaVersionInformation => "version 2017 07 18";

    #endregion

    #region Protected Methods

    protected override Control CreateConnectionDiagram()
    {
      return new ConnectionDiagram.AC3Phase_Phase2ArtificialStarMM_UserControl(this);
    }

    /// <summary>
    /// Same set as the single-phase method plus SpaceVectors, which is backed by the space vector
    /// operations built from the three currents.
    /// </summary>
    protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
    {
      return new List<PWOptionalFormulas>()
      {
        PWOptionalFormulas.AnglesToFirstVoltage,
        PWOptionalFormulas.FundamentalRMS,
        PWOptionalFormulas.PhiAndCosPhi,
        PWOptionalFormulas.SpaceVectors,
        PWOptionalFormulas.HarmonicAnlysis
      };
    }

    protected override void UpdateOperationProperties()
    {
      // Each phase gets its own color from its index out of three. The check is false for a null
      // ConfigSetup, which skips the base update too.
      if (this.ConfigSetup is IPWElectricalConfigSetup) {
        GenericFormulaHelper.SetOperationProperties(this._current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3), 1);
        GenericFormulaHelper.SetOperationProperties(this._current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3), 1);
        GenericFormulaHelper.SetOperationProperties(this._current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3), 1);
        GenericFormulaHelper.SetOperationProperties(this._voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3), 1);
        GenericFormulaHelper.SetOperationProperties(this._voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3), 1);
        GenericFormulaHelper.SetOperationProperties(this._voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3), 1);
        base.UpdateOperationProperties();
      }
    }

    protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
    {
      using (GenericFormulaHelper fh = new GenericFormulaHelper(database.FormulaFactory)) {
        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
        fh.AddComment("BLOCK formulas AC3 PN " + FormulaVersionInformation);
        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

        fh.AddRegionStart("Variable allocation");
        fh.AddComment("START of Variable allocation");
        IReadOnlyList<IPWFormulaInput> inputsi = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
        IReadOnlyList<IPWFormulaInput> inputsu = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);

        // Alias names carry the phase number, for example Identifier followed by .i_2 for the
        // second current input.
        IPWFormulaInput i1 = fh.AddAlias($"{Identifier}.i_1", Identifier, inputsi[0]);
        IPWFormulaInput i2 = fh.AddAlias($"{Identifier}.i_2", Identifier, inputsi[1]);
        IPWFormulaInput i3 = fh.AddAlias($"{Identifier}.i_3", Identifier, inputsi[2]);
        IPWFormulaInput u1 = fh.AddAlias($"{Identifier}.u_1", Identifier, inputsu[0]);
        IPWFormulaInput u2 = fh.AddAlias($"{Identifier}.u_2", Identifier, inputsu[1]);
        IPWFormulaInput u3 = fh.AddAlias($"{Identifier}.u_3", Identifier, inputsu[2]);

        fh.AddComment("END of Variable allocation");
        fh.AddRegionEnd("Variable allocation");
        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

        IReadOnlyList<IPWFormulaOperation> cycleFormulas = null;
        IPWFormulaInput cycleI = null, cyclePxN = null;
        // With no cycle provider, cycleP1, cycleFormulas and cyclePxN remain null and are passed
        // on unchanged.
        IPWFormulaInput cycleP1 = cycleProvider?.GenerateFormulas(database, out cycleFormulas, out cycleI, out cyclePxN);
        fh.AddOperations(cycleFormulas);

        List<IPWMainMeterConfigSetupInfo> mcInformation = new List<IPWMainMeterConfigSetupInfo>();
        // Gives the active power returned to the caller; this helper and the phi helper both add
        // entries to mcInformation.
        activePower = AddTreePhasePowerCalculations(fh, cycleP1, i1, u1, i2, u2, i3, u3, cyclePxN, mcInformation);
        AddThreePhasePhiCosPhiOperations(fh, cycleP1, i1, u1, i2, u2, i3, u3, mcInformation);
        AddThreePhaseFundamentalRMSOperations(fh, cycleP1, i1, u1, i2, u2, i3, u3);
        // Only the three currents feed the space vector transformation.
        AddThreePhaseSpaceVectorTransformationOperations(fh, i1, i2, i3);

        List<IPWFormulaInput> cycleIs = new List<IPWFormulaInput>() { i1, i2, i3 };
        List<IPWFormulaInput> cycleUs = new List<IPWFormulaInput>() { u1, u2, u3 };
        // An unselected phase is set to null rather than removed, which keeps positions aligned;
        // for example, with only inputsi[0] and inputsi[2] selected, cycleIs becomes {i1, null,
        // i3}.
        for (int I = 0; I < inputsi.Count; I++) {
          if (!SelectedHarmonicsFormulas.Contains(inputsi[I])) {
            cycleIs[I] = null;
          }
        }
        for (int I = 0; I < inputsu.Count; I++) {
          if (!SelectedHarmonicsFormulas.Contains(inputsu[I])) {
            cycleUs[I] = null;
          }
        }
        AddNPhaseHarmonicAnalysisOperations(fh, cycleP1, cycleIs, cycleUs, HarmonicsRatedFundamentalFrequency);

        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

        // Store for later use
        StoreFormula(ref _current_1, i1, fh);
        StoreFormula(ref _current_2, i2, fh);
        StoreFormula(ref _current_3, i3, fh);
        StoreFormula(ref _voltage_1, u1, fh);
        StoreFormula(ref _voltage_2, u2, fh);
        StoreFormula(ref _voltage_3, u3, fh);

        // Runs only after all six fields are stored, because it reads them.
        UpdateOperationProperties();

        i1.SignalType = PWSignalType.Current;
        i2.SignalType = PWSignalType.Current;
        i3.SignalType = PWSignalType.Current;
        u1.SignalType = PWSignalType.Voltage;
        u2.SignalType = PWSignalType.Voltage;
        u3.SignalType = PWSignalType.Voltage;

        // Signal types are set before the region is deployed under Identifier.
        database.DeployRegion(Identifier, fh.Operations, false);

        possibleMainMeterConfigSetupInfos = mcInformation;
        // A new list is returned, copied while the helper is still in scope.
        return new List<IPWFormulaOperation>(fh.Operations);
      }
    }

    #endregion
  }
}
