/*
 * Builds the formula block for a single-phase AC measurement from one current and one voltage
 * channel. CreateFormulas aliases the first current and voltage inputs under the method's
 * Identifier and appends the cycle provider's formulas. It then adds the power, phi/cos phi,
 * fundamental RMS and harmonic operations and deploys everything as one region in the formula
 * database. The two aliases are cached in fields so UpdateOperationProperties can style them, and
 * CleanupRTFDBFormulas drops them again.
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
  internal class AC1PhaseMM : ElectricalMeasurementMethod
  {
    #region Variables

    /// <summary>
    /// Alias of the current input made by CreateFormulas; it is null before that runs and after
    /// CleanupRTFDBFormulas.
    /// </summary>
    private IPWFormulaInput _current_1;
    private IPWFormulaInput _voltage_1;

    #endregion

    #region Constructors

    /// <summary>
    /// The count of 1 matches CreateFormulas, which reads only index 0 of the current and voltage
    /// input lists.
    /// </summary>
    public AC1PhaseMM(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
      : base(measurementMethodInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(1, true))
    {
    }

    #endregion

    #region Protected Constructors

    protected AC1PhaseMM(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Clears the cached aliases before the base cleanup, so UpdateOperationProperties has nothing
    /// to style until CreateFormulas runs again.
    /// </summary>
    internal override void CleanupRTFDBFormulas()
    {
      this._current_1 = null;
      this._voltage_1 = null;
      base.CleanupRTFDBFormulas();
    }

    #endregion

    #region Properties

    private string FormulaVersionInformation => "version 2017 07 18";

    #endregion

    #region Protected Methods

    protected override Control CreateConnectionDiagram()
    {
      return new ConnectionDiagram.OnePhaseMM_UserControl(this);
    }

    /// <summary>
    /// Four optional groups; there is no space vector option here, unlike the three-phase method.
    /// </summary>
    protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
    {
      return new List<PWOptionalFormulas>()
      {
        PWOptionalFormulas.AnglesToFirstVoltage,
        PWOptionalFormulas.FundamentalRMS,
        PWOptionalFormulas.PhiAndCosPhi,
        PWOptionalFormulas.HarmonicAnlysis
      };
    }

    protected override void UpdateOperationProperties()
    {
      // The type check is also false when ConfigSetup is null, which skips the base update as
      // well.
      if (this.ConfigSetup is IPWElectricalConfigSetup) {
        GenericFormulaHelper.SetOperationProperties(this._current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 1), 1);
        GenericFormulaHelper.SetOperationProperties(this._voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 1), 1);
        base.UpdateOperationProperties();
      }
    }

    protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider, out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
    {
      using (GenericFormulaHelper fh = new GenericFormulaHelper(database.FormulaFactory)) {
        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
        fh.AddComment("BLOCK formulas AC1 " + FormulaVersionInformation);
        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

        fh.AddRegionStart("Variable allocation");
        fh.AddComment("START of Variable allocation");
        IReadOnlyList<IPWFormulaInput> inputsi = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
        IReadOnlyList<IPWFormulaInput> inputsu = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);

        IPWFormulaInput i = fh.AddAlias($"{Identifier}.i", Identifier, inputsi[0]);
        IPWFormulaInput u = fh.AddAlias($"{Identifier}.u", Identifier, inputsu[0]);

        fh.AddComment("END of Variable allocation");
        fh.AddRegionEnd("Variable allocation");
        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

        IReadOnlyList<IPWFormulaOperation> cycleFormulas = null;
        IPWFormulaInput cycleI = null, cycleP = null;
        // With a null cycle provider, cycleP1, cycleFormulas and cycleP stay null and are passed
        // on to the helpers as they are.
        IPWFormulaInput cycleP1 = cycleProvider?.GenerateFormulas(database, out cycleFormulas, out cycleI, out cycleP);
        fh.AddOperations(cycleFormulas);

        // Filled by both the power and the phi/cos phi helpers, then handed back as
        // possibleMainMeterConfigSetupInfos.
        List<IPWMainMeterConfigSetupInfo> mcInformation = new List<IPWMainMeterConfigSetupInfo>();
        activePower = AddSinglePhasePowerCalculations(fh, cycleP1, i, u, cycleP, mcInformation);
        AddSinglePhasePhiCosPhiOperations(fh, cycleP1, i, u, mcInformation);
        AddSinglePhaseFundamentalRMSOperations(fh, cycleP1, i, u);

        // An alias is passed only when its raw input was picked for harmonics; for example, with
        // only the voltage channel selected, cycleI1 is null and cycleU1 is u.
        IPWFormulaInput cycleI1 = SelectedHarmonicsFormulas.Contains(inputsi[0]) ? i : null;
        IPWFormulaInput cycleU1 = SelectedHarmonicsFormulas.Contains(inputsu[0]) ? u : null;
        AddSinglePhaseHarmonicAnalysisOperations(fh, cycleP1, cycleI1, cycleU1, HarmonicsRatedFundamentalFrequency);

        fh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

        // Store for later use
        StoreFormula(ref _current_1, i, fh);
        // Both fields must be stored before UpdateOperationProperties, which reads them.
        StoreFormula(ref _voltage_1, u, fh);

        UpdateOperationProperties();

        i.SignalType = PWSignalType.Current;
        u.SignalType = PWSignalType.Voltage;

        database.DeployRegion(Identifier, fh.Operations, false);

        possibleMainMeterConfigSetupInfos = mcInformation;
        // The operations are copied into a new list before the using block disposes the helper.
        return new List<IPWFormulaOperation>(fh.Operations);
      }
    }

    #endregion
  }
}
