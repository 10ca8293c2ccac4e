/*
 * Builds the formula set for a three-phase AC measurement whose voltages are measured from each
 * phase to ground. CreateFormulas aliases three current channels and three phase-to-ground voltage
 * channels, then derives the three phase-to-star voltages from them. It passes the currents and
 * star voltages to the base-class helpers for power, cos phi, fundamental RMS, space vectors and
 * harmonics, and deploys all operations under the method's Identifier. Nine key inputs are kept in
 * fields so UpdateOperationProperties can style them, and CleanupRTFDBFormulas drops them again.
 */
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    class AC3Phase_Phase2GroundMM : ElectricalMeasurementMethod
    {
        /// <summary>
        /// Phase currents i_1 to i_3; like the other eight input fields, null until StoreFormula
        /// sets it near the end of CreateFormulas, and null again after CleanupRTFDBFormulas.
        /// </summary>
        IPWFormulaInput _current_1;

        IPWFormulaInput _current_2;

        IPWFormulaInput _current_3;

        /// <summary>
        /// Phase-to-ground voltages taken directly from the voltage channels.
        /// </summary>
        IPWFormulaInput _voltage_1G;

        IPWFormulaInput _voltage_2G;

        IPWFormulaInput _voltage_3G;

        /// <summary>
        /// Phase-to-star voltages computed in CreateFormulas from the three ground voltages, not
        /// read from any channel.
        /// </summary>
        IPWFormulaInput _voltage_1;

        IPWFormulaInput _voltage_2;

        IPWFormulaInput _voltage_3;

        #region Construction / Initialization
        /// <summary>
        /// Standard Constructor
        /// </summary>
        /// <param name="configInfo">Configuration settings for the measurment method</param>
        /// <param name="powerWizardChannelManager">Power wizard channel manager, holds the channels</param>
        /// <param name="parent">The parent measurement point</param>
        public AC3Phase_Phase2GroundMM(IPWMeasurementMethodInfo configInfo, IPWHardwareManager powerWizardChannelManager,
             IPWMeasurementPoint parent)
            : base(configInfo, powerWizardChannelManager, parent, new ElectricalConfigurationSetupRequirements(3, true))
        { }

        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/>Holds all serialized data</param>
        /// <param name="context"><see cref="StreamingContext"/>The context the serialization or deserialization is executed</param>
        protected AC3Phase_Phase2GroundMM(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Releases all nine stored inputs before the base cleanup runs, so no formula from a
        /// previous deployment stays referenced here.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _current_1 = null;
            _current_2 = null;
            _current_3 = null;

            _voltage_1G = null;
            _voltage_2G = null;
            _voltage_3G = null;

            _voltage_1 = null;
            _voltage_2 = null;
            _voltage_3 = null;

            base.CleanupRTFDBFormulas();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text appended to the header comment of the generated formula block, identifying which
        /// formula layout was deployed.
        /// </summary>
        private string FormulaVersionInformation
        {
            get { return "version 2017 07 18"; }
        }
        #endregion

        #region Overrides


        /// <summary>
        /// The diagram control receives this instance so it can show this method's own
        /// configuration.
        /// </summary>
        protected override Control CreateConnectionDiagram()
        {
            return new ConnectionDiagram.AC3Phase_Phase2GroundMM_UserControl(this);
        }

        /// <summary>
        /// Harmonic analysis and space vectors are the optional formula groups offered for this
        /// wiring.
        /// </summary>
        protected override IReadOnlyList<PWOptionalFormulas> GetPossibleOptionalFormulas()
        {
            return new List<PWOptionalFormulas>()
            {
                PWOptionalFormulas.HarmonicAnlysis,
                PWOptionalFormulas.SpaceVectors,
            };
        }

        protected override void UpdateOperationProperties()
        {
            // Without an electrical setup this returns before styling anything, and
            // base.UpdateOperationProperties is skipped as well.
            if (ConfigSetup is IPWElectricalConfigSetup == false) return;

            // Each current gets unit "A", raw data enabled, and the colour of phase n out of 3.
            GenericFormulaHelper.SetOperationProperties(_current_1, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_current_2, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_current_3, "A", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetCurrentNPhase(3, 3));

            GenericFormulaHelper.SetOperationProperties(_voltage_1G, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_2G, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_3G, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));
            
            // A star voltage reuses the colour of the ground voltage of the same phase, so both
            // views of one phase look alike.
            GenericFormulaHelper.SetOperationProperties(_voltage_1, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(1, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_2, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(2, 3));
            GenericFormulaHelper.SetOperationProperties(_voltage_3, "V", RAW_DATA_DEFINER.ENABLE_RAW_DATA, PowerWizardColors.GetVoltageNPhase(3, 3));

            base.UpdateOperationProperties();
        }

        /// <summary>
        /// The index is zero-based, so index 0 gives "u_1G", the same suffix used for the voltage
        /// aliases in CreateFormulas.
        /// </summary>
        protected override string GetVoltageChannelName(int index)
        {
            return $"u_{index + 1}G";
        }

        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas(IPWFormulaDatabase database, IPWCycleProvider cycleProvider,
            out IPWFormulaInput activePower, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The helper is disposed when this block ends, which is why the operations are copied
            // into a new list before returning.
            using (GenericFormulaHelper gfh = new GenericFormulaHelper(database.FormulaFactory))
            {
                gfh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                gfh.AddComment("BLOCK formulas AC3 PG " + FormulaVersionInformation);
                gfh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);


                #region Variable allocation
                gfh.AddRegionStart("Variable allocation");
                gfh.AddComment("START of Variable allocation");

                // Indexes 0 to 2 of both lists are read without a count check, so the setup must
                // supply at least three current and three voltage inputs.
                IReadOnlyList<IPWFormulaInput> _electricalInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Current);
                IReadOnlyList<IPWFormulaInput> _voltageInputs = ConfigSetup.GetChannelFormulaInputs(PWChannelType.Voltage);

                // Aliases are named Identifier plus a suffix, which keeps names from several
                // measurement methods apart in one database.
                IPWFormulaInput i1 = gfh.AddAlias(Identifier + ".i_1", Identifier, _electricalInputs[0]);
                IPWFormulaInput i2 = gfh.AddAlias(Identifier + ".i_2", Identifier, _electricalInputs[1]);
                IPWFormulaInput i3 = gfh.AddAlias(Identifier + ".i_3", Identifier, _electricalInputs[2]);

                IPWFormulaInput u1G = gfh.AddAlias(Identifier + ".u_1G", Identifier, _voltageInputs[0]);
                IPWFormulaInput u2G = gfh.AddAlias(Identifier + ".u_2G", Identifier, _voltageInputs[1]);
                IPWFormulaInput u3G = gfh.AddAlias(Identifier + ".u_3G", Identifier, _voltageInputs[2]);

                gfh.AddComment("END of Variable allocation");
                gfh.AddRegionEnd("Variable allocation");
                gfh.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                #endregion
                #region Timebase
                IReadOnlyList<IPWFormulaOperation> timebaseOperations = null;
                IPWFormulaInput period = null;
                IPWFormulaInput sampleRate = null;

                // When cycleProvider is null, freq is null and timebaseOperations, period and
                // sampleRate keep their null starting values for every later call.
                var freq = cycleProvider?.GenerateFormulas(database, out timebaseOperations, out period, out sampleRate);
                #endregion

                gfh.AddOperations(timebaseOperations);

                #region Voltage transformation to Star
                gfh.AddRegionStart(@"Voltage transformation Phase - Ground to Phase - Star");
                gfh.AddComment(@"START of Voltage transformation  Phase - Ground to Phase - Star");

                // calculation of phase to star voltages
                var twou1G = gfh.CreateMultiplication(2, u1G);
                // Star voltage u_1 = (2·u_1G − u_2G − u_3G) / 3. For example, 230, −115 and −115
                // give (460 + 115 + 115) / 3 = 230. Adding the same offset to all three ground
                // voltages cancels out (2 − 1 − 1 = 0).
                var twou1G_u2G = gfh.CreateSubtract(twou1G, u2G, u3G);
                var u1 = gfh.AddDivide(Identifier + ".u_1", Identifier, twou1G_u2G, 3);

                // Same transformation rotated one phase: u_2 = (2·u_2G − u_3G − u_1G) / 3.
                var twou2G = gfh.CreateMultiplication(2, u2G);
                var twou2G_u3G = gfh.CreateSubtract(twou2G, u3G, u1G);
                var u2 = gfh.AddDivide(Identifier + ".u_2", Identifier, twou2G_u3G, 3);

                // And for phase 3: u_3 = (2·u_3G − u_1G − u_2G) / 3.
                var twou3G = gfh.CreateMultiplication(2, u3G);
                var twou3G_u1G = gfh.CreateSubtract(twou3G, u1G, u2G);
                var u3 = gfh.AddDivide(Identifier + ".u_3", Identifier, twou3G_u1G, 3);

                gfh.AddComment(@"END of Voltage transformation  Phase - Ground to Phase - Star");
                gfh.AddRegionEnd(@"Voltage transformation Phase - Ground to Phase - Star");
                #endregion

                // Filled by the power and cos phi helpers, then handed out through
                // possibleMainMeterConfigSetupInfos.
                List<IPWMainMeterConfigSetupInfo> possConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

                #region Effective Power Formula
                // The power calculations pair each current with its derived star voltage, not with
                // its ground voltage.
                activePower = AddTreePhasePowerCalculations(gfh, freq, i1, u1, i2, u2, i3, u3, period, possConfigSetupInfos);
                #endregion

                #region Cos Phi Formula                
                AddThreePhasePhiCosPhiOperations(gfh, freq, i1, u1, i2, u2, i3, u3, possConfigSetupInfos);
                #endregion

                #region Fundamental RMS Calculation
                AddThreePhaseFundamentalRMSOperations(gfh, freq, i1, u1, i2, u2, i3, u3);
                #endregion

                // Space vectors are formed from the three currents only.
                AddThreePhaseSpaceVectorTransformationOperations(gfh, i1, i2, i3);

                #region Multiphase Harmonics / Interharmonics Formula

                // Both lists start with every phase, and the loops below set a slot to null for
                // each phase whose channel is not selected for harmonics. Both loops assume
                // exactly three channel inputs, matching these three-element lists.
                List<IPWFormulaInput> currentInputs = new List<IPWFormulaInput> { i1, i2, i3 };
                List<IPWFormulaInput> voltageInputs = new List<IPWFormulaInput> { u1, u2, u3 };
                for (int i = 0; i < _electricalInputs.Count; i++)
                {
                    if (!SelectedHarmonicsFormulas.Contains(_electricalInputs[i]))
                    {
                        currentInputs[i] = null;
                    }
                }
                // The selection is checked against the raw ground-voltage channel, but the slot
                // holds the derived star voltage. Selecting u_2G therefore enables harmonics of
                // u_2.
                for (int i = 0; i < _voltageInputs.Count; i++)
                {
                    if (!SelectedHarmonicsFormulas.Contains(_voltageInputs[i]))
                    {
                        voltageInputs[i] = null;
                    }
                }

                AddNPhaseHarmonicAnalysisOperations(gfh, freq, currentInputs, voltageInputs, HarmonicsRatedFundamentalFrequency);
                #endregion

                gfh.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Signal types are set after all formulas are built. Derived voltages are marked
                // Voltage_Calculated to set them apart from measured channels.
                i1.SignalType = PWSignalType.Current;
                i2.SignalType = PWSignalType.Current;
                i3.SignalType = PWSignalType.Current;
                u1G.SignalType = PWSignalType.Voltage;
                u2G.SignalType = PWSignalType.Voltage;
                u3G.SignalType = PWSignalType.Voltage;
                u1.SignalType = PWSignalType.Voltage_Calculated;
                u2.SignalType = PWSignalType.Voltage_Calculated;
                u3.SignalType = PWSignalType.Voltage_Calculated;

                // Fields must be assigned before the UpdateOperationProperties call below, which
                // reads them. Calling it earlier would style null inputs.
                StoreFormula(ref _current_1, i1, gfh);
                StoreFormula(ref _current_2, i2, gfh);
                StoreFormula(ref _current_3, i3, gfh);
                StoreFormula(ref _voltage_1G, u1G, gfh);
                StoreFormula(ref _voltage_2G, u2G, gfh);
                StoreFormula(ref _voltage_3G, u3G, gfh);
                StoreFormula(ref _voltage_1, u1, gfh);
                StoreFormula(ref _voltage_2, u2, gfh);
                StoreFormula(ref _voltage_3, u3, gfh);

                UpdateOperationProperties();

                // Deploys the whole generated block as one region named by Identifier, before the
                // collected setup infos and operations are returned.
                database.DeployRegion(Identifier, gfh.Operations);

                possibleMainMeterConfigSetupInfos = possConfigSetupInfos;
                return new List<IPWFormulaOperation>(gfh.Operations);
            }
        }

        #endregion
    }
}
