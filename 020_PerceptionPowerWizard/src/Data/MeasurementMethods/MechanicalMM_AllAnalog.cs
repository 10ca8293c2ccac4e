/*
 * Generates the real-time formula set for a mechanical measurement from one analog torque channel
 * and one analog speed channel, and supplies the exported descriptor that creates it.
 * CreateFormulas aliases the two channel inputs and appends the cycle provider's operations. It
 * then derives cycle means plus average and fluctuation statistics for torque, speed and
 * mechanical power. The results are stored in base-class fields, the operations are deployed under
 * the method's Identifier, and the main-meter data providers are reported. CleanupRTFDBFormulas
 * reverses this by releasing intermediates and clearing the stored references before the base
 * clears its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Perception.Core.Extensions;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    #region MechanicalMM_AllAnalog Class

    /// <summary>
    /// Raw torque and speed aliases live in this class. The cycle-based signals and their
    /// statistics go into fields of MechanicalMeasurementMethod, so the shared styling and cleanup
    /// there cover them.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    internal class MechanicalMM_AllAnalog : MechanicalMeasurementMethod
    {
        #region Data members

        /// <summary>
        /// Raw alias of the torque channel, kept so UpdateOperationProperties can style it; it is
        /// null until CreateFormulas runs and again after cleanup.
        /// </summary>
        private IPWFormulaInput _torque_raw;
        private IPWFormulaInput _speed_raw;

        /// <summary>
        /// Appended to the header comment written into the generated formula block, so the deployed
        /// formulas carry this generator's revision label.
        /// </summary>
        private string FormulaVersionInformation => "version 2018 01 12";

        /// <summary>
        /// Formula inputs created only as steps inside larger expressions (here n/60), gathered so
        /// CleanupRTFDBFormulas can release them.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();
        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Passes a fixed set of configuration requirements to the base; no formulas are built
        /// until CreateFormulas is called.
        /// </summary>
        public MechanicalMM_AllAnalog(IPWMeasurementMethodInfo measurementMethodInfo,
                                     IPWHardwareManager powerWizardChannelManager,
                                     IPWMeasurementPoint parent)
            : base(measurementMethodInfo, powerWizardChannelManager, parent,
                   new ConfigSetups.MechanicalConfigurationSetupRequirements(1, 1, 0, 0, true, false))
        {
        }
        /// <summary>
        /// Copy constructor for cloning
        /// </summary>
        /// <param name="info">Serialization information helper</param>
        /// <param name="context">Streaming Context</param>
        protected MechanicalMM_AllAnalog(System.Runtime.Serialization.SerializationInfo info,
                                 System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Releases the intermediates collected by CreateFormulas and empties the list, so the next
        /// CreateFormulas starts from an empty collection. It then clears the raw aliases and lets
        /// the base clear the shared fields. The null-conditional calls tolerate a null list.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _intermediates?.Dispose();
            _intermediates?.Clear();

            _torque_raw = null;
            _speed_raw = null;


            base.CleanupRTFDBFormulas();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The connection diagram control receives this instance, so it can read the method's
        /// current configuration.
        /// </summary>
        protected override System.Windows.Forms.Control CreateConnectionDiagram()
        {
            return new ConnectionDiagram.MechanicalMM_UserControl(this);
        }
        /// <summary>
        /// Styling happens only when the configuration is a mechanical setup; otherwise nothing
        /// runs, not even the base styling. The local fields are styled before calling the base
        /// because the base copies the properties of _torque and _speed onto their statistics.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            if (ConfigSetup is IPWMechanicalConfigSetup)
            {
                // This measurement method uses the following data propagation signals:
                // - Power             // Mechanische Leistung
                // - Torque            // Drehmoment
                // - MechanicalSpeed   // Drehzahl
                GenericFormulaHelper.SetOperationProperties(_torque, "Nm", true,
                    PowerWizardColors.TORQUE_1);
                GenericFormulaHelper.SetOperationProperties(_speed, "RPM", true,
                    PowerWizardColors.RPM_1);
                // Raw aliases use RAW_DATA_DEFINER.ENABLE_RAW_DATA where the cycle-based signals
                // pass true, so whether raw data is exposed follows that shared setting.
                GenericFormulaHelper.SetOperationProperties(_torque_raw, "Nm",
                                                            RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                                                            PowerWizardColors.TORQUE_1);
                GenericFormulaHelper.SetOperationProperties(_speed_raw, "RPM",
                                                            RAW_DATA_DEFINER.ENABLE_RAW_DATA,
                                                            PowerWizardColors.RPM_1);
                base.UpdateOperationProperties();
            }
        }
        /// <summary>
        /// Order matters here: each input must exist before the statistics that read it, and all
        /// fields must be stored before UpdateOperationProperties, which reads them.
        /// </summary>
        protected override IReadOnlyList<IPWFormulaOperation> CreateFormulas
            (IPWFormulaDatabase database,
             IPWCycleProvider cycleProvider,
             out IPWFormulaInput activePower,
             out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos)
        {
            // The helper accumulates every operation and is disposed at the end of this block,
            // which is why the result is copied into a new list before returning.
            using (GenericFormulaHelper h = new GenericFormulaHelper(database.FormulaFactory))
            {
                // Local alias of the intermediates list, so steps added through i land directly in
                // _intermediates.
                List<IPWFormulaInput> i = _intermediates;

                // add initial comment;
                h.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                h.AddComment("BLOCK formulas Motor shaft only " + FormulaVersionInformation);
                h.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Input variable allocation through alias
                h.AddRegionStart("Variable allocation");
                h.AddComment("START of Variable allocation");
                // Takes the first input of each analog channel type. An empty list from
                // ConfigSetup throws here, so the setup requirements must guarantee one channel of
                // each type.
                IPWFormulaInput torqueChannel = this.ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogTorque)[0];
                IPWFormulaInput speedChannel = this.ConfigSetup.GetChannelFormulaInputs(PWChannelType.AnalogSpeed)[0];

                if (!(torqueChannel is FormulaStringInput))
                {
                    bool torqueInvert = (torqueChannel as IPWAnalogTorqueChannel)?.InvertTorque ?? 
                        default;
                    bool speedInvert = (speedChannel as IPWAnalogSpeedChannel)?.InvertSpeed ?? 
                        default;
                }
                else
                {
                    if (torqueChannel is IPWChannelFormulaInput)
                    {
                        bool torqueInvert = (torqueChannel as IPWChannelFormulaInput)?.Invert ?? 
                            default;
                        bool SpeedInvert = (speedChannel as IPWChannelFormulaInput)?.Invert ?? 
                            default;
                    }
                }

                // Aliases are named Identifier + ".M_raw" and Identifier + ".n_raw" and grouped
                // under Identifier, so methods with different identifiers produce distinct formula
                // names.
                IPWFormulaInput M_raw = h.AddAlias(Identifier + ".M_raw", Identifier, torqueChannel);
                IPWFormulaInput n_raw = h.AddAlias(Identifier + ".n_raw", Identifier, speedChannel);

                h.AddComment("END of Variable allocation");
                h.AddRegionEnd("Variable allocation");
                h.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Create further computing steps (e.g. filter and cycle computation)
                // + Time constant 
                // + Filter
                // + Cycle Detection
                IReadOnlyList<IPWFormulaOperation> timeConstantAndCycleOps = null;
                IPWFormulaInput cycle = null;
                IPWFormulaInput cycleIndex = null;
                // With no cycle provider, cycleFrequency, cycle, cycleIndex and the operation list
                // all stay null, and the cycle means below receive a null frequency.
                IPWFormulaInput cycleFrequency = cycleProvider?.GenerateFormulas(database,
                                                                                 out timeConstantAndCycleOps,
                                                                                 out cycle,
                                                                                 out cycleIndex);
                h.AddOperations(timeConstantAndCycleOps);


                // Generate steady state, transient, fluctuation data 
                IPWFormulaInput M;
                IPWFormulaInput M_mean;
                IPWFormulaInput M_stddev;
                IPWFormulaInput M_fluctuation_mean;
                IPWFormulaInput M_fluctuation_stddev;

                IPWFormulaInput n;
                IPWFormulaInput n_mean;
                IPWFormulaInput n_stddev;
                IPWFormulaInput n_fluctuation_mean;
                IPWFormulaInput n_fluctuation_stddev;

                // Motormoment
                h.AddRegionStart("Cycle based computations");
                h.AddComment("START of Computing the cycle based signals");

                // M is the torque averaged per detected cycle, and every statistic below reads M,
                // not M_raw. The Diagram?. expressions pass null for every window setting when no
                // diagram is attached.
                M = h.AddCycleMean(Identifier + ".M", Identifier, M_raw, cycleFrequency);
                M_mean = h.AddAverageMean(M, Identifier, Diagram?.AverageTimeFormulaInput,
                                          Diagram?.AverageTotalSamplesFormulaInput,
                                          Diagram?.AverageSkipFormulaInput);
                M_stddev = h.AddAverageStdDev(M, Identifier,
                                              Diagram?.AverageTimeFormulaInput,
                                              Diagram?.AverageTotalSamplesFormulaInput,
                                              Diagram?.AverageBesselCompensationFormulaInput,
                                              Diagram?.AverageSkipFormulaInput);
                M_fluctuation_mean = h.AddFluctuationMean(M, Identifier,
                                                          Diagram?.FluctuationTimeFormulaInput,
                                                          Diagram?.FluctuationTotalSamplesFormulaInput,
                                                          Diagram?.FluctuationSkipFormulaInput);

                M_fluctuation_stddev = h.AddFluctuationStdDev(M, Identifier,
                                                              Diagram?.FluctuationTimeFormulaInput,
                                                              Diagram?.FluctuationTotalSamplesFormulaInput,
                                                              Diagram?.FluctuationBesselCompensationFormulaInput,
                                                              Diagram?.FluctuationSkipFormulaInput);

                // Drehzahl
                n = h.AddCycleMean(Identifier + ".n", Identifier, n_raw, cycleFrequency);
                // Speed goes through the same cycle mean and the same four statistics as torque,
                // with the same diagram windows, so torque and speed values stay aligned sample
                // for sample.
                n_mean = h.AddAverageMean(n, Identifier,
                                          Diagram?.AverageTimeFormulaInput,
                                          Diagram?.AverageTotalSamplesFormulaInput,
                                          Diagram?.AverageSkipFormulaInput);
                n_stddev = h.AddAverageStdDev(n, Identifier,
                                              Diagram?.AverageTimeFormulaInput,
                                              Diagram?.AverageTotalSamplesFormulaInput,
                                              Diagram?.AverageBesselCompensationFormulaInput,
                                              Diagram?.AverageSkipFormulaInput);
                n_fluctuation_mean = h.AddFluctuationMean(n, Identifier,
                                                          Diagram?.FluctuationTimeFormulaInput,
                                                          Diagram?.FluctuationTotalSamplesFormulaInput,
                                                          Diagram?.FluctuationSkipFormulaInput);

                n_fluctuation_stddev = h.AddFluctuationStdDev(n, Identifier,
                                                              Diagram?.FluctuationTimeFormulaInput,
                                                              Diagram?.FluctuationTotalSamplesFormulaInput,
                                                              Diagram?.FluctuationBesselCompensationFormulaInput,
                                                              Diagram?.FluctuationSkipFormulaInput);

                h.AddComment("END of Computing the cycle based signals");
                h.AddRegionEnd("Cycle based computations");
                h.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Power Area 
                h.AddRegionStart("Power computations");
                h.AddComment("START of Computing the mechanical power / Mechanische Leistung");
                h.AddComment("Note: //  Mechanical power P_mech = 2 x Pi x M x (n/60)  //  in [Nm/s]");

                // Converts RPM to revolutions per second. It is only a step inside P_mech, so it
                // goes into the intermediates list rather than a named field.
                IPWFormulaInput n_by_60 = h.CreateDivide(n, 60);
                i.Add(n_by_60);
                // P_mech = 2·π·M·n/60. For example, with M = 10 Nm and n = 1500 RPM, n/60 = 25 and
                // P_mech = 2 × 3.1416 × 10 × 25 ≈ 1570.8 Nm/s.
                IPWFormulaInput P_mech = h.AddMultiplication(Identifier + ".P_mech", Identifier,
                    new FormulaNumericalInput(2), h.CreatePI(), M, n_by_60);

                // Power statistics are taken from the cycle-based P_mech, using the same average
                // and fluctuation windows as torque and speed.
                IPWFormulaInput P_mech_mean = h.AddAverageMean(P_mech, Identifier,
                    Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput,
                    Diagram?.AverageSkipFormulaInput);

                IPWFormulaInput P_mech_stddev = h.AddAverageStdDev(P_mech, Identifier,
                    Diagram?.AverageTimeFormulaInput,
                    Diagram?.AverageTotalSamplesFormulaInput,
                    Diagram?.AverageBesselCompensationFormulaInput,
                    Diagram?.AverageSkipFormulaInput);

                IPWFormulaInput P_mech_fluctuation_mean = h.AddFluctuationMean(P_mech, Identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationTotalSamplesFormulaInput,
                    Diagram?.FluctuationSkipFormulaInput);

                IPWFormulaInput P_mech_fluctuation_stddev = h.
                                                            AddFluctuationStdDev(P_mech, Identifier,
                    Diagram?.FluctuationTimeFormulaInput,
                    Diagram?.FluctuationTotalSamplesFormulaInput,
                    Diagram?.FluctuationBesselCompensationFormulaInput,
                    Diagram?.FluctuationSkipFormulaInput);

                // active Power
                activePower = P_mech;

                h.AddComment("END of Computing the mechanical power / Mechanische Leistung");
                h.AddRegionEnd("Power computations");
                h.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // add finishing comment;
                h.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Stores the intermediates first, then every named signal into the fields that
                // cleanup and styling read.
                StoreFormula(ref _intermediates, i, h);
                // Store computed formulas in non serialized data members for the ease of access
                StoreFormula(ref _torque_raw, M_raw, h);
                StoreFormula(ref _speed_raw, n_raw, h);
                StoreFormula(ref _torque, M, h);
                StoreFormula(ref _torque_mean, M_mean, h);
                StoreFormula(ref _torque_stddev, M_stddev, h);
                StoreFormula(ref _torque_fluctuation_mean, M_fluctuation_mean, h);
                StoreFormula(ref _torque_fluctuation_stddev, M_fluctuation_stddev, h);

                StoreFormula(ref _speed, n, h);
                StoreFormula(ref _speed_mean, n_mean, h);
                StoreFormula(ref _speed_stddev, n_stddev, h);
                StoreFormula(ref _speed_fluctuation_mean, n_fluctuation_mean, h);
                StoreFormula(ref _speed_fluctuation_stddev, n_fluctuation_stddev, h);

                StoreFormula(ref _power_mech, P_mech, h);
                StoreFormula(ref _power_mech_mean, P_mech_mean, h);
                StoreFormula(ref _power_mech_stddev, P_mech_stddev, h);
                StoreFormula(ref _power_mech_fluctuation_mean, P_mech_fluctuation_mean, h);
                StoreFormula(ref _power_mech_fluctuation_stddev, P_mech_fluctuation_stddev, h);

                // Runs after all StoreFormula calls, because before them the fields are still null
                // from cleanup.
                UpdateOperationProperties();

                // Signal types are tagged on the cycle-based and raw signals; the statistics
                // receive none here.
                M.SignalType = PWSignalType.CycleTorque;
                n.SignalType = PWSignalType.CycleSpeed;
                M_raw.SignalType = PWSignalType.Torque;
                n_raw.SignalType = PWSignalType.Speed;
                P_mech.SignalType = PWSignalType.MechanicalPower;

                // Deploy region into RTFDB
                database.DeployRegion(Identifier, h.Operations, false);

                // All required data providers:
                var setups = new List<IPWMainMeterConfigSetupInfo>();
                // The main-meter entry lists M, n, P_mech and cycleIndex as data providers, and
                // the list is returned through the out parameter.
                AddSingleMechanicalMainMeterConfigSetups(M, n, P_mech,
                    cycleIndex, ref setups);
                possibleMainMeterConfigSetupInfos = setups;

                // Done
                return new List<IPWFormulaOperation>(h.Operations);
            }
        }

        #endregion
    }
    #endregion

    #region MechanicalMM_AllAnalogInfo Class

    /// <summary>
    /// Descriptor exported through MEF as IPWMeasurementMethodInfo, so a composition container can
    /// discover it. Its Name comes from a resource string, which is also the key
    /// MeasurementMethodFactory de-duplicates on. It carries no state, so serialization writes and
    /// reads nothing.
    /// </summary>
    [Serializable]
    [Export(typeof(IPWMeasurementMethodInfo))]
    public sealed class MechanicalMM_AllAnalogInfo : IPWMeasurementMethodInfo,
        System.Runtime.Serialization.ISerializable
    {
        #region Construction / Destruction

        public MechanicalMM_AllAnalogInfo()
        { }

        #endregion

        #region IPWMeasurementMethodInfo Members

        string IPWMeasurementMethodInfo.Name
        {
            get { return Data.Properties.Resources.IDS_MECH_ANATORQUE_ANASPEED_NAME; }
        }

        string IPWMeasurementMethodInfo.Description
        {
            get { return Data.Properties.Resources.IDS_MECH_ANATORQUE_ANASPEED_DESC; }
        }

        /// <summary>
        /// Each call builds a new MechanicalMM_AllAnalog bound to this descriptor, the given
        /// hardware manager and the measurement point.
        /// </summary>
        IPWMeasurementMethod IPWMeasurementMethodInfo.CreateMeasurementMethod(
                IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent)
        {
            return new MechanicalMM_AllAnalog(this, powerWizardChannelManager, parent);
        }

        Type IPWMeasurementMethodInfo.MeasurementMethodType
        {
            get { return typeof(MechanicalMM_AllAnalog); }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Serialization constructor; the descriptor has no fields, so there is nothing to restore.
        /// </summary>
        internal MechanicalMM_AllAnalogInfo(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
        }
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
        }

        #endregion
    }
    #endregion
}
