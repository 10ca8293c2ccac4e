/*
 * Builds the formula items that turn raw current and voltage signals into per-cycle electrical
 * quantities for DC, single-phase, three-phase and N-phase setups. These cover RMS and mean
 * values, instantaneous, active, apparent and reactive power, power factor, fundamental phase and
 * RMS, space vectors and harmonics. Each Add* method writes regions and comments through a
 * GenericFormulaHelper, collects its new items in local lists and hands each list to
 * MeasurementMethod.StoreFormula with the field it belongs to. It then calls
 * UpdateOperationProperties, which gives every stored item its unit, store flag and color. The
 * optional-feature methods look up main meter infos that a power method added earlier, so the
 * power method must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;

using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.Core.Extensions;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
/// <summary>
/// Abstract base for electrical measurement methods. It keeps the formula items made by its
/// protected builder methods, grouped by kind of quantity, so that unit, color and store settings
/// can be reapplied and the items released later. Single fields hold one collective or total item,
/// list fields hold one item per phase, and each *_mean or *_stddev field mirrors the field it is
/// derived from.
/// </summary>
internal abstract class ElectricalMeasurementMethod : MeasurementMethod, IPWElectricalMeasurementMethod
{
        /// <summary>
        /// Sum of the squared per-phase RMS currents. Only AddNPhasePowerCalculations fills it, and
        /// there it feeds the apparent power S.
        /// </summary>
        private IPWFormulaInput _current_Sum_Squares;

        /// <summary>
        /// Collective current Σ_I, the arithmetic mean of the three phase RMS currents. Only
        /// AddTreePhasePowerCalculations sets it; the voltage field below works the same way.
        /// </summary>
        private IPWFormulaInput _currents_sum;

        private IPWFormulaInput _voltages_sum;

        /// <summary>
        /// Total instantaneous power p, the sum of the three phase products. Only the three-phase
        /// builder writes it, and it is always stored, unlike the per-phase p items.
        /// </summary>
        private IPWFormulaInput _powers_instant_sum;

        /// <summary>
        /// Total active power P. The three-phase and N-phase builders set it to the sum of the
        /// per-phase cycle means; the DC and single-phase builders leave it alone.
        /// </summary>
        private IPWFormulaInput _powers_active_sum;

        /// <summary>
        /// Total apparent power S. The three-phase builder sums the per-phase S values, while the
        /// N-phase builder takes the root of the product of the summed squares.
        /// </summary>
        private IPWFormulaInput _powers_apparent_sum;

        /// <summary>
        /// Total reactive power Q. Three-phase sums the per-phase roots; N-phase takes a single
        /// root from total S and total P.
        /// </summary>
        private IPWFormulaInput _powers_reactive_sum;

        /// <summary>
        /// Alias holding the 10.0 lower frequency limit that is passed to every fundamental phase
        /// item. It receives the unit Hz in UpdateOperationProperties.
        /// </summary>
        private IPWFormulaInput _min_fund_frequency_alias;

        /// <summary>
        /// Separate 10.0 limit alias for the fundamental RMS items. The fundamental RMS builders
        /// create it under its own name, apart from the phi alias above.
        /// </summary>
        private IPWFormulaInput _min_fundrms_frequency_alias;

        /// <summary>
        /// Collective fundamental current Σ_I_fund, the mean of all per-phase fundamental RMS
        /// currents. Only the N-phase fundamental builder sets it.
        /// </summary>
        private IPWFormulaInput _currents_fund_sum;

        private IPWFormulaInput _voltages_fund_sum;

        /// <summary>
        /// Alpha component of the current space vector, made with transformation index 0; _i_beta
        /// below uses index 1. Both are set only by the three-phase space vector builder.
        /// </summary>
        private IPWFormulaInput _i_alpha;

        private IPWFormulaInput _i_beta;

        /// <summary>
        /// Alias for the rated fundamental frequency given to the harmonic analysis, 50.0 unless
        /// the caller passes another value.
        /// </summary>
        private IPWFormulaInput _ha_rated_fund_frequency_alias;

        /// <summary>
        /// The fields from here to _powers_active_fluctuation_sum_stddev hold the average mean,
        /// standard deviation and fluctuation items derived from the collective and total fields
        /// above. UpdateOperationProperties copies each source's settings onto them.
        /// </summary>
        private IPWFormulaInput _currents_sum_mean;

        private IPWFormulaInput _voltages_sum_mean;

        private IPWFormulaInput _powers_active_sum_mean;

        /// <summary>
        /// Average standard deviation of total P. Besides time, sample count and skip, it takes the
        /// Diagram's average Bessel compensation input.
        /// </summary>
        private IPWFormulaInput _powers_active_sum_stddev;

        private IPWFormulaInput _powers_apparent_sum_mean;

        private IPWFormulaInput _powers_reactive_sum_mean;

        private IPWFormulaInput _currents_fund_sum_mean;

        private IPWFormulaInput _voltages_fund_sum_mean;

        /// <summary>
        /// Fluctuation mean and standard deviation of total P. They use the Diagram's fluctuation
        /// time, sample count, skip and Bessel inputs instead of the average ones.
        /// </summary>
        private IPWFormulaInput _powers_active_fluctuation_sum_mean;

        private IPWFormulaInput _powers_active_fluctuation_sum_stddev;

        /// <summary>
        /// Per-phase lists start empty rather than null, so the loops in UpdateOperationProperties
        /// run zero times before any builder has stored into them. Index i holds phase i + 1.
        /// </summary>
        private List<IPWFormulaInput> _currents_rms = new List<IPWFormulaInput>();

        /// <summary>
        /// Per-cycle mean currents. Only the DC builder produces these, and the DC main meter info
        /// shows them instead of the RMS values.
        /// </summary>
        private List<IPWFormulaInput> _currents_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_rms = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_mean = new List<IPWFormulaInput>();

        /// <summary>
        /// Per-phase instantaneous power items u × i. Whether they are stored depends on _store_p.
        /// </summary>
        private List<IPWFormulaInput> _powers_instant = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_active = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_apparent = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_reactive = new List<IPWFormulaInput>();

        /// <summary>
        /// Power factor items P / S. The three-phase builder adds four entries: phases 1 to 3 and
        /// then, last, the total.
        /// </summary>
        private List<IPWFormulaInput> _lambdas = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _cos_phi_funds = new List<IPWFormulaInput>();

        /// <summary>
        /// Fundamental phase angles in radians, one per phase. Each one feeds its cosine item and
        /// the angle items below.
        /// </summary>
        private List<IPWFormulaInput> _phi_funds = new List<IPWFormulaInput>();

        /// <summary>
        /// Phasor angles in degrees relative to the first voltage. In the N-phase layout they come
        /// in pairs: first φ_u1, which is always 0, and φ_u1_i1, then φ_u1_u(k+1) and φ_u1_i(k+1)
        /// for each further phase.
        /// </summary>
        private List<IPWFormulaInput> _angles_to_u1 = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _currents_fund = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_fund = new List<IPWFormulaInput>();

        /// <summary>
        /// Harmonic analysis items. Null inputs are skipped, so a list position can differ from the
        /// phase number in the item's name.
        /// </summary>
        private List<IPWFormulaInput> _currents_ha = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_ha = new List<IPWFormulaInput>();

        /// <summary>
        /// Unnamed helper formulas such as squares, differences, raw sums and degree conversions
        /// that no other field holds. Builders append to this very list through a local alias, so
        /// entries from earlier builders stay. CleanupRTFDBFormulas disposes them before it clears
        /// the list.
        /// </summary>
        private List<IPWFormulaInput> _intermediates = new List<IPWFormulaInput>();

        /// <summary>
        /// Average mean lists. The helper builds each one in the same order as the source list it
        /// is named after.
        /// </summary>
        private List<IPWFormulaInput> _currents_rms_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _currents_mean_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_rms_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_mean_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_active_mean = new List<IPWFormulaInput>();

        /// <summary>
        /// Average standard deviation of each per-phase active power. Its settings are copied from
        /// _powers_active.
        /// </summary>
        private List<IPWFormulaInput> _powers_active_stddev = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_apparent_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_reactive_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _lambdas_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _cos_phi_funds_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _phi_funds_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _angles_to_u1_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _currents_fund_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _voltages_fund_mean = new List<IPWFormulaInput>();

        /// <summary>
        /// Per-phase fluctuation statistics of active power. Their display settings are copied from
        /// _powers_active as well.
        /// </summary>
        private List<IPWFormulaInput> _powers_active_fluctuation_mean = new List<IPWFormulaInput>();

        private List<IPWFormulaInput> _powers_active_fluctuation_stddev = new List<IPWFormulaInput>();

        /// <summary>
        /// Store flag for the per-phase instantaneous powers. It starts true, and the three-phase
        /// power builder sets it to false so that only the total p is kept. No code in this class
        /// sets it back to true on the same instance.
        /// </summary>
        private bool _store_p = true;

        /// <summary>
        /// Passes all arguments to MeasurementMethod. Until a builder runs, every single formula
        /// field is null and every list is empty.
        /// </summary>
        public ElectricalMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerWizardChannelManager, IPWMeasurementPoint parent, IPWConfigurationSetupRequirements setupRequirements)
            : base(measurementMethodInfo, powerWizardChannelManager, parent, setupRequirements)
        {
        }

        /// <summary>
        /// Deserialization constructor. Field initializers still run, so the lists start empty here
        /// as well; this constructor itself reads no formula item.
        /// </summary>
        protected ElectricalMeasurementMethod(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Drops every reference to formula items so that the next build starts from empty lists
        /// and null fields. The lists are cleared in place, not replaced, and only _intermediates
        /// is disposed before clearing; the named items are just released.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            // Dispose must come before Clear, because after Clear the list no longer reaches the
            // items.
            _intermediates?.Dispose();
            _intermediates?.Clear();
            _currents_rms?.Clear();
            _currents_mean?.Clear();
            _current_Sum_Squares = null;
            _currents_sum = null;
            _voltages_rms?.Clear();
            _voltages_mean?.Clear();
            _voltages_sum = null;
            _powers_instant?.Clear();
            _powers_instant_sum = null;
            _powers_active?.Clear();
            _powers_active_sum = null;
            _powers_apparent?.Clear();
            _powers_apparent_sum = null;
            _powers_reactive?.Clear();
            _powers_reactive_sum = null;
            _lambdas?.Clear();
            _min_fund_frequency_alias = null;
            _cos_phi_funds?.Clear();
            _phi_funds?.Clear();
            _angles_to_u1?.Clear();
            _min_fundrms_frequency_alias = null;
            _currents_fund?.Clear();
            _currents_fund_sum = null;
            _voltages_fund?.Clear();
            _voltages_fund_sum = null;
            _i_alpha = null;
            _i_beta = null;
            _ha_rated_fund_frequency_alias = null;
            _currents_ha?.Clear();
            _voltages_ha?.Clear();
            _currents_rms_mean?.Clear();
            _currents_mean_mean?.Clear();
            _currents_sum_mean = null;
            _voltages_rms_mean?.Clear();
            _voltages_mean_mean?.Clear();
            _voltages_sum_mean = null;
            _powers_active_mean?.Clear();
            _powers_active_sum_mean = null;
            _powers_active_stddev?.Clear();
            _powers_active_sum_stddev = null;
            _powers_apparent_mean?.Clear();
            _powers_apparent_sum_mean = null;
            _powers_reactive_mean?.Clear();
            _powers_reactive_sum_mean = null;
            _lambdas_mean?.Clear();
            _cos_phi_funds_mean?.Clear();
            _phi_funds_mean?.Clear();
            _angles_to_u1_mean?.Clear();
            _currents_fund_mean?.Clear();
            _currents_fund_sum_mean = null;
            _voltages_fund_mean?.Clear();
            _voltages_fund_sum_mean = null;
            _powers_active_fluctuation_mean?.Clear();
            _powers_active_fluctuation_sum_mean = null;
            _powers_active_fluctuation_stddev?.Clear();
            _powers_active_fluctuation_sum_stddev = null;
        }

        /// <summary>
        /// Reapplies unit, store flag and display color to every stored item, then copies those
        /// settings from each source onto its mean, standard deviation and fluctuation items, and
        /// finally runs the base update. Every builder calls it after storing, so it runs while
        /// fields the current setup never fills are still null or empty.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            // Nothing is set unless the config setup is electrical, and in that case the base
            // update is skipped too.
            if (!(ConfigSetup is IPWElectricalConfigSetup))
            {
                return;
            }
            for (int i = 0; i < _currents_rms.Count; i++)
            {
                // The color depends on the 1-based phase number and the phase count. For example,
                // with three RMS currents, index 0 asks GetCurrentNPhase(1, 3).
                GenericFormulaHelper.SetOperationProperties(_currents_rms[i], "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase(i + 1, _currents_rms.Count));
            }
            // Cycle mean currents exist only after the DC builder, so this loop is empty for AC
            // setups.
            for (int i = 0; i < _currents_mean.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(_currents_mean[i], "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase(i + 1, _currents_mean.Count));
            }
            // Collective and total items use the parameterless color overload, since they stand
            // for all phases together.
            GenericFormulaHelper.SetOperationProperties(_current_Sum_Squares, "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase());
            GenericFormulaHelper.SetOperationProperties(_currents_sum, "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase());
            for (int i = 0; i < _voltages_rms.Count; i++)
            {
                // Voltages follow the same 1-based phase numbering as the currents, with their own
                // color set.
                GenericFormulaHelper.SetOperationProperties(_voltages_rms[i], "V", storeFlag: true, PowerWizardColors.GetVoltageNPhase(i + 1, _voltages_rms.Count));
            }
            for (int i = 0; i < _voltages_mean.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(_voltages_mean[i], "V", storeFlag: true, PowerWizardColors.GetVoltageNPhase(i + 1, _voltages_mean.Count));
            }
            GenericFormulaHelper.SetOperationProperties(_voltages_sum, "V", storeFlag: true, PowerWizardColors.GetVoltageNPhase());
            for (int i = 0; i < _powers_instant.Count; i++)
            {
                // _store_p decides the flag only here; every other item is passed storeFlag true.
                // After the three-phase builder has run, p_1 to p_3 are not stored, while the
                // total p below still is.
                GenericFormulaHelper.SetOperationProperties(_powers_instant[i], "W", _store_p, PowerWizardColors.GetInstantaneousPowerNPhase(i + 1, _powers_instant.Count));
            }
            GenericFormulaHelper.SetOperationProperties(_powers_instant_sum, "W", storeFlag: true, PowerWizardColors.GetInstantaneousPowerNPhase());
            for (int i = 0; i < _powers_active.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(_powers_active[i], "W", storeFlag: true, PowerWizardColors.GetActivePowerNPhase(i + 1, _powers_active.Count));
            }
            // The total active power shares the unit W with the phases but takes the collective
            // color.
            GenericFormulaHelper.SetOperationProperties(_powers_active_sum, "W", storeFlag: true, PowerWizardColors.GetActivePowerNPhase());
            for (int i = 0; i < _powers_apparent.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(_powers_apparent[i], "VA", storeFlag: true, PowerWizardColors.GetApparentPowerNPhase(i + 1, _powers_apparent.Count));
            }
            GenericFormulaHelper.SetOperationProperties(_powers_apparent_sum, "VA", storeFlag: true, PowerWizardColors.GetApparentPowerNPhase());
            for (int i = 0; i < _powers_reactive.Count; i++)
            {
                // Reactive power uses the unit string "var", and apparent power above uses "VA".
                GenericFormulaHelper.SetOperationProperties(_powers_reactive[i], "var", storeFlag: true, PowerWizardColors.GetReactivePowerNPhase(i + 1, _powers_reactive.Count));
            }
            GenericFormulaHelper.SetOperationProperties(_powers_reactive_sum, "var", storeFlag: true, PowerWizardColors.GetReactivePowerNPhase());
            for (int i = 0; i < _lambdas.Count; i++)
            {
                // Power factors are unitless, so the unit string is empty. All entries share one
                // color, including the three-phase total.
                GenericFormulaHelper.SetOperationProperties(_lambdas[i], "", storeFlag: true, PowerWizardColors.LAMBDA);
            }
            GenericFormulaHelper.SetOperationProperties(_min_fund_frequency_alias, "Hz", storeFlag: true, PowerWizardColors.MIN_FUND_FREQUENCY);
            foreach (IPWFormulaInput phiFund in _phi_funds)
            {
                // Phase angles stay in radians here. The angles to u1 below are in degrees,
                // because the builders convert them.
                GenericFormulaHelper.SetOperationProperties(phiFund, "rad", storeFlag: true, PowerWizardColors.PHI);
            }
            foreach (IPWFormulaInput cosPhiFund in _cos_phi_funds)
            {
                GenericFormulaHelper.SetOperationProperties(cosPhiFund, "", storeFlag: true, PowerWizardColors.COSPHI);
            }
            foreach (IPWFormulaInput angle in _angles_to_u1)
            {
                GenericFormulaHelper.SetOperationProperties(angle, "degree", storeFlag: true, PowerWizardColors.PHI);
            }
            GenericFormulaHelper.SetOperationProperties(_min_fundrms_frequency_alias, "Hz", storeFlag: true, PowerWizardColors.MIN_FUND_FREQUENCY);
            // Fundamental currents are walked by the RMS list count and guarded by the fundamental
            // count, so only indices present in both lists get settings. Three RMS currents and
            // three fundamentals set all three, but an empty RMS list sets none.
            for (int i = 0; i < _currents_rms.Count; i++)
            {
                if (_currents_fund.Count > i)
                {
                    GenericFormulaHelper.SetOperationProperties(_currents_fund[i], "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase(i + 1, _currents_rms.Count));
                }
            }
            // The collective fundamental current is set whether or not the per-phase loop above
            // ran.
            GenericFormulaHelper.SetOperationProperties(_currents_fund_sum, "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase());
            for (int i = 0; i < _voltages_rms.Count; i++)
            {
                if (_voltages_fund.Count > i)
                {
                    GenericFormulaHelper.SetOperationProperties(_voltages_fund[i], "V", storeFlag: true, PowerWizardColors.GetVoltageNPhase(i + 1, _voltages_rms.Count));
                }
            }
            GenericFormulaHelper.SetOperationProperties(_voltages_fund_sum, "V", storeFlag: true, PowerWizardColors.GetVoltageNPhase());
            // Both space vector components carry amperes, since they are built from the phase
            // currents.
            GenericFormulaHelper.SetOperationProperties(_i_alpha, "A", storeFlag: true, PowerWizardColors.SPACEVECTOR_ALPHA);
            GenericFormulaHelper.SetOperationProperties(_i_beta, "A", storeFlag: true, PowerWizardColors.SPACEVECTOR_BETA);
            // The rated frequency alias of the harmonic analysis uses the same Hz unit and color
            // as the minimum frequency aliases.
            GenericFormulaHelper.SetOperationProperties(_ha_rated_fund_frequency_alias, "Hz", storeFlag: true, PowerWizardColors.MIN_FUND_FREQUENCY);
            // Harmonic items are colored by list position. If a null input was skipped, the phase
            // number in the name and the one used for the color can differ.
            for (int i = 0; i < _currents_ha.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(_currents_ha[i], "A", storeFlag: true, PowerWizardColors.GetCurrentNPhase(i + 1, _currents_ha.Count));
            }
            for (int i = 0; i < _voltages_ha.Count; i++)
            {
                GenericFormulaHelper.SetOperationProperties(_voltages_ha[i], "V", storeFlag: true, PowerWizardColors.GetVoltageNPhase(i + 1, _voltages_ha.Count));
            }
            // Copying must come after all the settings above, because each derived item takes over
            // its source's unit, store flag and color. Swapping the order would copy old settings.
            GenericFormulaHelper.CopyOperationProperties(_currents_rms_mean, _currents_rms);
            GenericFormulaHelper.CopyOperationProperties(_currents_mean_mean, _currents_mean);
            GenericFormulaHelper.CopyOperationProperties(_currents_sum_mean, _currents_sum);
            GenericFormulaHelper.CopyOperationProperties(_voltages_rms_mean, _voltages_rms);
            GenericFormulaHelper.CopyOperationProperties(_voltages_mean_mean, _voltages_mean);
            GenericFormulaHelper.CopyOperationProperties(_voltages_sum_mean, _voltages_sum);
            GenericFormulaHelper.CopyOperationProperties(_powers_active_mean, _powers_active);
            GenericFormulaHelper.CopyOperationProperties(_powers_active_sum_mean, _powers_active_sum);
            // Standard deviations also take the active power settings, so they share unit W and
            // color with the power they describe.
            GenericFormulaHelper.CopyOperationProperties(_powers_active_stddev, _powers_active);
            GenericFormulaHelper.CopyOperationProperties(_powers_active_sum_stddev, _powers_active_sum);
            GenericFormulaHelper.CopyOperationProperties(_powers_apparent_mean, _powers_apparent);
            GenericFormulaHelper.CopyOperationProperties(_powers_apparent_sum_mean, _powers_apparent_sum);
            GenericFormulaHelper.CopyOperationProperties(_powers_reactive_mean, _powers_reactive);
            GenericFormulaHelper.CopyOperationProperties(_powers_reactive_sum_mean, _powers_reactive_sum);
            GenericFormulaHelper.CopyOperationProperties(_lambdas_mean, _lambdas);
            GenericFormulaHelper.CopyOperationProperties(_phi_funds_mean, _phi_funds);
            GenericFormulaHelper.CopyOperationProperties(_cos_phi_funds_mean, _cos_phi_funds);
            GenericFormulaHelper.CopyOperationProperties(_angles_to_u1_mean, _angles_to_u1);
            GenericFormulaHelper.CopyOperationProperties(_currents_fund_mean, _currents_fund);
            GenericFormulaHelper.CopyOperationProperties(_currents_fund_sum_mean, _currents_fund_sum);
            GenericFormulaHelper.CopyOperationProperties(_voltages_fund_mean, _voltages_fund);
            GenericFormulaHelper.CopyOperationProperties(_voltages_fund_sum_mean, _voltages_fund_sum);
            // The fluctuation items are copied from the plain active power items, not from the
            // average ones.
            GenericFormulaHelper.CopyOperationProperties(_powers_active_fluctuation_mean, _powers_active);
            GenericFormulaHelper.CopyOperationProperties(_powers_active_fluctuation_sum_mean, _powers_active_sum);
            GenericFormulaHelper.CopyOperationProperties(_powers_active_fluctuation_stddev, _powers_active);
            GenericFormulaHelper.CopyOperationProperties(_powers_active_fluctuation_sum_stddev, _powers_active_sum);
            base.UpdateOperationProperties();
        }

        /// <summary>
        /// Builds the DC chain from one current and one voltage signal: cycle RMS and cycle mean of
        /// each, active power as the cycle mean of u × i, and its average and fluctuation
        /// statistics. It stores the results, registers a DC main meter info and returns P. Here
        /// the instantaneous product is an unnamed intermediate, not a named p item.
        /// </summary>
        protected IPWFormulaInput AddDCPowerCalculations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, IPWFormulaInput cycleFreq, ref List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
        {
            // This is an alias of the field list, not a copy. The product below is appended to
            // _intermediates directly, so items from earlier builders remain in it.
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> currentsRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsMeanMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesMeanMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActive = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationStdDev = new List<IPWFormulaInput>();
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the RMS and MEAN values for DC voltage and current");
            // Names are Identifier plus a suffix; with Identifier "MM1" this item is "MM1.I".
            // cycleMaster is passed to every per-cycle item.
            IPWFormulaInput currentRms = formulaHelper.AddCycleRMS(Identifier + ".I", Identifier, i_1, cycleMaster);
            currentsRms.Add(currentRms);
            // The Diagram's average time, sample count and skip inputs are read with ?., so a
            // missing Diagram hands null to the helper for all three.
            formulaHelper.AddAverageMeanItems(currentsRms, ref currentsRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput voltageRms = formulaHelper.AddCycleRMS(Identifier + ".U", Identifier, u_1, cycleMaster);
            voltagesRms.Add(voltageRms);
            formulaHelper.AddAverageMeanItems(voltagesRms, ref voltagesRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            // For DC both RMS and mean are built; the mean values are the ones later registered on
            // the main meter.
            IPWFormulaInput currentMean = formulaHelper.AddCycleMean(Identifier + ".i_mean", Identifier, i_1, cycleMaster);
            currentsMean.Add(currentMean);
            formulaHelper.AddAverageMeanItems(currentsMean, ref currentsMeanMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput voltageMean = formulaHelper.AddCycleMean(Identifier + ".u_mean", Identifier, u_1, cycleMaster);
            voltagesMean.Add(voltageMean);
            formulaHelper.AddAverageMeanItems(voltagesMean, ref voltagesMeanMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the RMS and MEAN values for DC voltage and current");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddComment("START of Computing the DC power");
            // CreateMultiplication gives an unnamed item. It is kept only in the intermediates and
            // is never touched by UpdateOperationProperties.
            IPWFormulaInput instantPower = formulaHelper.CreateMultiplication(u_1, i_1);
            intermediates.Add(instantPower);
            // Active power is the per-cycle mean of the instantaneous product, tied to the same
            // cycleMaster as the RMS and mean items.
            IPWFormulaInput activePower = formulaHelper.AddCycleMean(Identifier + ".P", Identifier, instantPower, cycleMaster);
            powersActive.Add(activePower);
            formulaHelper.AddAverageMeanItems(powersActive, ref powersActiveMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            // The standard deviation also takes the Diagram's average Bessel compensation input,
            // next to time, samples and skip.
            formulaHelper.AddAverageStdDevItems(powersActive, ref powersActiveStdDev, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageBesselCompensationFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            // Fluctuation statistics use the Diagram's separate fluctuation settings, so their
            // window can differ from the average one.
            formulaHelper.AddFluctuationMeanItems(powersActive, ref powersActiveFluctuationMean, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddFluctuationStdDevItems(powersActive, ref powersActiveFluctuationStdDev, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationBesselCompensationFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the DC power");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            // Storing starts only after every region and comment has been written. Each call hands
            // one local list or item to StoreFormula together with the field it belongs to.
            MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms, currentsRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_mean, currentsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms, voltagesRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_mean, voltagesMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms_mean, currentsRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_mean_mean, currentsMeanMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms_mean, voltagesRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_mean_mean, voltagesMeanMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active, powersActive, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_mean, powersActiveMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_stddev, powersActiveStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_mean, powersActiveFluctuationMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_stddev, powersActiveFluctuationStdDev, formulaHelper);
            // Settings are applied only after storing, because UpdateOperationProperties reads the
            // fields, not these locals.
            UpdateOperationProperties();
            // Signal types are set on the named per-cycle items only; the average items derived
            // from them get none here.
            currentRms.SignalType = PWSignalType.CycleCurrent;
            voltageRms.SignalType = PWSignalType.CycleVoltage;
            currentMean.SignalType = PWSignalType.CycleCurrent;
            voltageMean.SignalType = PWSignalType.CycleVoltage;
            activePower.SignalType = PWSignalType.ActivePower;
            // The DC info registers mean current, mean voltage, P and the cycle frequency. The as
            // cast gives null for any item that is not an IPWDataProvider.
            MainMeterConfigSetupInfo mainMeterConfigSetupInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.DC);
            mainMeterConfigSetupInfo.AddDataProvider(currentMean as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(voltageMean as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(activePower as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(cycleFreq as IPWDataProvider);
            // A null list is allowed: the info is built but then not kept. The list is only
            // appended to, never replaced, even though it is passed by ref.
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfo);
            return activePower;
        }

        /// <summary>
        /// Builds single-phase power quantities: RMS current and voltage, instantaneous p, active
        /// P, apparent S = U·I, reactive Q = √(S² − P²) and power factor λ = P / S, each with its
        /// average mean. Only P also gets standard deviation and fluctuation items. It registers a
        /// SinglePhase main meter info, which AddSinglePhasePhiCosPhiOperations later looks up by
        /// that id, and returns P.
        /// </summary>
        protected IPWFormulaInput AddSinglePhasePowerCalculations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, IPWFormulaInput cycleFreq, List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
        {
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> currentsRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActive = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersInstant = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersApparent = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersApparentMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersReactive = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersReactiveMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> lambdas = new List<IPWFormulaInput>();
            List<IPWFormulaInput> lambdasMean = new List<IPWFormulaInput>();
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the True RMS current signal");
            // The RMS items are named first because S below multiplies them directly.
            IPWFormulaInput currentRms = formulaHelper.AddCycleRMS(Identifier + ".I", Identifier, i_1, cycleMaster);
            currentsRms.Add(currentRms);
            formulaHelper.AddAverageMeanItems(currentsRms, ref currentsRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the True RMS current signal");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddComment("START of Computing the True RMS voltage signal");
            IPWFormulaInput voltageRms = formulaHelper.AddCycleRMS(Identifier + ".U", Identifier, u_1, cycleMaster);
            voltagesRms.Add(voltageRms);
            formulaHelper.AddAverageMeanItems(voltagesRms, ref voltagesRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the True RMS voltage signal");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddComment("START of Computing the electrical power");
            formulaHelper.AddComment("xxxxx     START Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("Note: //  Active power P = Mean ( voltage x current )  //  in [W]  //  Mean is calculated per cycle");
            formulaHelper.AddComment("As a first intermediate step the instantaneous power per phase is computed below");
            // Unlike in the DC builder, p is a named item kept in _powers_instant, so it receives
            // unit W and the _store_p flag.
            IPWFormulaInput instantPower = formulaHelper.AddMultiplication(Identifier + ".p", Identifier, u_1, i_1);
            powersInstant.Add(instantPower);
            formulaHelper.AddComment("Then then mean over a cycle of each instantaneous power gives the active power below");
            IPWFormulaInput activePower = formulaHelper.AddCycleMean(Identifier + ".P", Identifier, instantPower, cycleMaster);
            powersActive.Add(activePower);
            formulaHelper.AddAverageMeanItems(powersActive, ref powersActiveMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddAverageStdDevItems(powersActive, ref powersActiveStdDev, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageBesselCompensationFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddFluctuationMeanItems(powersActive, ref powersActiveFluctuationMean, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddFluctuationStdDevItems(powersActive, ref powersActiveFluctuationStdDev, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationBesselCompensationFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("xxxxx     START Apparent power / Scheinleistung     xxxxxx");
            formulaHelper.AddComment("Note: //  Apparent power S = TrueRMS current x TrueRMS voltage  //  in [VA]");
            // Apparent power multiplies the two cycle RMS items; for example, 230 V and 10 A give
            // 2300 VA.
            IPWFormulaInput apparentPower = formulaHelper.AddMultiplication(Identifier + ".S", Identifier, voltageRms, currentRms);
            powersApparent.Add(apparentPower);
            formulaHelper.AddAverageMeanItems(powersApparent, ref powersApparentMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Apparent power / Scheinleistung     xxxxxx");
            formulaHelper.AddComment("xxxxx     START Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("Note: //  Reactive power Q = SQRT ( S² - P² )  //  in [var]");
            // Q is derived from S and P, not measured. With S = 2300 VA and P = 2000 W, S² − P² =
            // 5,290,000 − 4,000,000 = 1,290,000, and the root is about 1135.8 var. A root gives a
            // magnitude, so Q carries no sign.
            IPWFormulaInput apparentSquared = formulaHelper.CreateMultiplication(apparentPower, apparentPower);
            IPWFormulaInput activeSquared = formulaHelper.CreateMultiplication(activePower, activePower);
            IPWFormulaInput difference = formulaHelper.CreateSubtract(apparentSquared, activeSquared);
            // The squares and the difference are unnamed, so they go to the intermediates and are
            // disposed on cleanup.
            intermediates.Add(apparentSquared);
            intermediates.Add(activeSquared);
            intermediates.Add(difference);
            IPWFormulaInput reactivePower = formulaHelper.AddSqrt(Identifier + ".Q", Identifier, difference);
            powersReactive.Add(reactivePower);
            formulaHelper.AddAverageMeanItems(powersReactive, ref powersReactiveMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("xxxxx     START Power factor / Leistungsfaktor Lambda     xxxxxx");
            formulaHelper.AddComment("Note: //  Power factor Lambda = Active power P / Appearant power S");
            // With the same numbers the power factor is 2000 / 2300 ≈ 0.87. Its name appends the
            // LAMBDA constant to the identifier.
            IPWFormulaInput lambda = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.LAMBDA, Identifier, activePower, apparentPower);
            lambdas.Add(lambda);
            formulaHelper.AddAverageMeanItems(lambdas, ref lambdasMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Power factor / Leistungsfaktor Lambda     xxxxxx");
            formulaHelper.AddComment("END of Computing the electrical power per phase");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            // Every local list is paired with its field, so after this block the fields hold
            // exactly this build's single-phase items.
            MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms, currentsRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms, voltagesRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms_mean, currentsRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms_mean, voltagesRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active, powersActive, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_mean, powersActiveMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_stddev, powersActiveStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_mean, powersActiveFluctuationMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_stddev, powersActiveFluctuationStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_instant, powersInstant, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent, powersApparent, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent_mean, powersApparentMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive, powersReactive, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive_mean, powersReactiveMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _lambdas, lambdas, formulaHelper);
            MeasurementMethod.StoreFormula(ref _lambdas_mean, lambdasMean, formulaHelper);
            // The update runs only after all stores, because it works on the fields; the signal
            // types follow after it.
            UpdateOperationProperties();
            currentRms.SignalType = PWSignalType.CycleCurrent;
            voltageRms.SignalType = PWSignalType.CycleVoltage;
            activePower.SignalType = PWSignalType.ActivePower;
            apparentPower.SignalType = PWSignalType.ApparentPower;
            reactivePower.SignalType = PWSignalType.ReactivePower;
            // The single-phase info registers RMS current and voltage, P, S and the cycle
            // frequency; Q and λ are not registered.
            MainMeterConfigSetupInfo mainMeterConfigSetupInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.SinglePhase);
            mainMeterConfigSetupInfo.AddDataProvider(currentRms as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(voltageRms as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(activePower as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(apparentPower as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(cycleFreq as IPWDataProvider);
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfo);
            return activePower;
        }

        /// <summary>
        /// Three-phase form of the single-phase builder. Each quantity is computed per phase and
        /// then combined into collective current and voltage (arithmetic means) and totals for p,
        /// P, S and Q, and λ is computed per phase and for the totals. It sets _store_p to false,
        /// registers four main meter infos and returns total P. The in modifier only keeps the list
        /// reference read-only; the list is still appended to.
        /// </summary>
        protected IPWFormulaInput AddTreePhasePowerCalculations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, IPWFormulaInput i_2, IPWFormulaInput u_2, IPWFormulaInput i_3, IPWFormulaInput u_3, IPWFormulaInput cycleFreq, in List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
        {
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> currentsRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActive = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersInstant = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersApparent = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersApparentMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersReactive = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersReactiveMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> lambdas = new List<IPWFormulaInput>();
            List<IPWFormulaInput> lambdasMean = new List<IPWFormulaInput>();
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the True RMS current signals");
            // Phase items take the suffix _1 to _3, so "MM1.I_1" is the RMS of i_1.
            IPWFormulaInput currentRms1 = formulaHelper.AddCycleRMS(Identifier + ".I_1", Identifier, i_1, cycleMaster);
            currentsRms.Add(currentRms1);
            IPWFormulaInput currentRms2 = formulaHelper.AddCycleRMS(Identifier + ".I_2", Identifier, i_2, cycleMaster);
            currentsRms.Add(currentRms2);
            IPWFormulaInput currentRms3 = formulaHelper.AddCycleRMS(Identifier + ".I_3", Identifier, i_3, cycleMaster);
            currentsRms.Add(currentRms3);
            formulaHelper.AddAverageMeanItems(currentsRms, ref currentsRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("Computing the mean(or collective) current");
            // The three RMS values are summed in an unnamed item and divided by 3.0; for example,
            // 10, 12 and 8 A give 30 / 3 = 10 A for Σ_I.
            IPWFormulaInput sum = formulaHelper.CreateSum(currentRms1, currentRms2, currentRms3);
            intermediates.Add(sum);
            IPWFormulaInput currentsSum = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.SIGMA + "_I", Identifier, sum, 3.0);
            // A single item uses AddAverageMean, which returns one item, while lists use
            // AddAverageMeanItems with a ref result list.
            IPWFormulaInput currentsSumMean = formulaHelper.AddAverageMean(currentsSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the True RMS current signals");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddComment("START of Computing the True RMS voltage signals");
            IPWFormulaInput voltageRms1 = formulaHelper.AddCycleRMS(Identifier + ".U_1", Identifier, u_1, cycleMaster);
            voltagesRms.Add(voltageRms1);
            IPWFormulaInput voltageRms2 = formulaHelper.AddCycleRMS(Identifier + ".U_2", Identifier, u_2, cycleMaster);
            voltagesRms.Add(voltageRms2);
            IPWFormulaInput voltageRms3 = formulaHelper.AddCycleRMS(Identifier + ".U_3", Identifier, u_3, cycleMaster);
            voltagesRms.Add(voltageRms3);
            formulaHelper.AddAverageMeanItems(voltagesRms, ref voltagesRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("Computing the mean(or collective) voltage");
            // The local sum is reused only after the current sum has been appended to the
            // intermediates, so both stay reachable for cleanup.
            sum = formulaHelper.CreateSum(voltageRms1, voltageRms2, voltageRms3);
            intermediates.Add(sum);
            IPWFormulaInput voltagesSum = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.SIGMA + "_U", Identifier, sum, 3.0);
            IPWFormulaInput voltagesSumMean = formulaHelper.AddAverageMean(voltagesSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the True RMS voltage signals");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddComment("START of Computing the electrical power per phase");
            formulaHelper.AddComment("xxxxx     START Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("Note: //  Active power P = Mean ( voltage x current )  //  in [W]  //  Mean is calculated per cycle");
            formulaHelper.AddComment("As a first intermediate step the instantaneous power per phase is computed below");
            // Each product pairs u_k with i_k, so the arguments must stay in phase order.
            IPWFormulaInput instantPower1 = formulaHelper.AddMultiplication(Identifier + ".p_1", Identifier, u_1, i_1);
            powersInstant.Add(instantPower1);
            IPWFormulaInput instantPower2 = formulaHelper.AddMultiplication(Identifier + ".p_2", Identifier, u_2, i_2);
            powersInstant.Add(instantPower2);
            IPWFormulaInput instantPower3 = formulaHelper.AddMultiplication(Identifier + ".p_3", Identifier, u_3, i_3);
            powersInstant.Add(instantPower3);
            formulaHelper.AddComment("Then the total instantaneous power is the sum of the phase inst power    //   in [W]");
            // The total p adds the three instantaneous products; once _store_p is false, it is the
            // only instantaneous power still stored.
            IPWFormulaInput instantPowerSum = formulaHelper.AddSum(Identifier + ".p", Identifier, instantPower1, instantPower2, instantPower3);
            formulaHelper.AddComment("Then then mean over a cycle of each instantaneous power gives the active power below");
            IPWFormulaInput activePower1 = formulaHelper.AddCycleMean(Identifier + ".P_1", Identifier, instantPower1, cycleMaster);
            powersActive.Add(activePower1);
            IPWFormulaInput activePower2 = formulaHelper.AddCycleMean(Identifier + ".P_2", Identifier, instantPower2, cycleMaster);
            powersActive.Add(activePower2);
            IPWFormulaInput activePower3 = formulaHelper.AddCycleMean(Identifier + ".P_3", Identifier, instantPower3, cycleMaster);
            powersActive.Add(activePower3);
            formulaHelper.AddAverageMeanItems(powersActive, ref powersActiveMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddAverageStdDevItems(powersActive, ref powersActiveStdDev, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageBesselCompensationFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddFluctuationMeanItems(powersActive, ref powersActiveFluctuationMean, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddFluctuationStdDevItems(powersActive, ref powersActiveFluctuationStdDev, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationBesselCompensationFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddComment("The sum of the active power per phase gives the total active power");
            // Total P is the sum of the three cycle means, and it gets its own average, standard
            // deviation and fluctuation items.
            IPWFormulaInput activePowerSum = formulaHelper.AddSum(Identifier + ".P", Identifier, activePower1, activePower2, activePower3);
            IPWFormulaInput activePowerSumMean = formulaHelper.AddAverageMean(activePowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput activePowerSumStdDev = formulaHelper.AddAverageStdDev(activePowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageBesselCompensationFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput activePowerFluctuationSumMean = formulaHelper.AddFluctuationMean(activePowerSum, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            IPWFormulaInput activePowerFluctuationSumStdDev = formulaHelper.AddFluctuationStdDev(activePowerSum, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationBesselCompensationFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("xxxxx     START Apparent power / Scheinleistung     xxxxxx");
            formulaHelper.AddComment("Note: //  Apparent power S = TrueRMS current x TrueRMS voltage  //  in [VA]");
            // Per-phase S uses the matching RMS pair; mixing phases here would also corrupt λ_k
            // and Q_k.
            IPWFormulaInput apparentPower1 = formulaHelper.AddMultiplication(Identifier + ".S_1", Identifier, voltageRms1, currentRms1);
            powersApparent.Add(apparentPower1);
            IPWFormulaInput apparentPower2 = formulaHelper.AddMultiplication(Identifier + ".S_2", Identifier, voltageRms2, currentRms2);
            powersApparent.Add(apparentPower2);
            IPWFormulaInput apparentPower3 = formulaHelper.AddMultiplication(Identifier + ".S_3", Identifier, voltageRms3, currentRms3);
            powersApparent.Add(apparentPower3);
            formulaHelper.AddAverageMeanItems(powersApparent, ref powersApparentMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("The sum of the apparent power per phase gives the total apparent power");
            // Total S is the arithmetic sum of the phase S values; for example, three phases of
            // 2300 VA give 6900 VA.
            IPWFormulaInput apparentPowerSum = formulaHelper.AddSum(Identifier + ".S", Identifier, apparentPower1, apparentPower2, apparentPower3);
            IPWFormulaInput apparentPowerSumMean = formulaHelper.AddAverageMean(apparentPowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Apparent power / Scheinleistung     xxxxxx");
            formulaHelper.AddComment("xxxxx     START Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("Note: //  Reactive power Q = SQRT ( S² - P² )  //  in [var]");
            // Q is formed per phase with the same √(S² − P²) rule. The three locals are reassigned
            // for each phase, so every intermediate is appended to the list before it is
            // overwritten.
            IPWFormulaInput apparentSquared = formulaHelper.CreateMultiplication(apparentPower1, apparentPower1);
            IPWFormulaInput activeSquared = formulaHelper.CreateMultiplication(activePower1, activePower1);
            IPWFormulaInput difference = formulaHelper.CreateSubtract(apparentSquared, activeSquared);
            intermediates.Add(apparentSquared);
            intermediates.Add(activeSquared);
            intermediates.Add(difference);
            IPWFormulaInput reactivePower1 = formulaHelper.AddSqrt(Identifier + ".Q_1", Identifier, difference);
            powersReactive.Add(reactivePower1);
            apparentSquared = formulaHelper.CreateMultiplication(apparentPower2, apparentPower2);
            activeSquared = formulaHelper.CreateMultiplication(activePower2, activePower2);
            difference = formulaHelper.CreateSubtract(apparentSquared, activeSquared);
            intermediates.Add(apparentSquared);
            intermediates.Add(activeSquared);
            intermediates.Add(difference);
            IPWFormulaInput reactivePower2 = formulaHelper.AddSqrt(Identifier + ".Q_2", Identifier, difference);
            powersReactive.Add(reactivePower2);
            apparentSquared = formulaHelper.CreateMultiplication(apparentPower3, apparentPower3);
            activeSquared = formulaHelper.CreateMultiplication(activePower3, activePower3);
            difference = formulaHelper.CreateSubtract(apparentSquared, activeSquared);
            intermediates.Add(apparentSquared);
            intermediates.Add(activeSquared);
            intermediates.Add(difference);
            IPWFormulaInput reactivePower3 = formulaHelper.AddSqrt(Identifier + ".Q_3", Identifier, difference);
            powersReactive.Add(reactivePower3);
            formulaHelper.AddAverageMeanItems(powersReactive, ref powersReactiveMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("The sum of the reactive power per phase gives the total reactive power");
            // Total Q is the sum of the per-phase roots, not a root of total S² − P². For example,
            // three phases of about 1135.8 var each give about 3407 var.
            IPWFormulaInput reactivePowerSum = formulaHelper.AddSum(Identifier + ".Q", Identifier, reactivePower1, reactivePower2, reactivePower3);
            IPWFormulaInput reactivePowerSumMean = formulaHelper.AddAverageMean(reactivePowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("xxxxx     START Power factor / Leistungsfaktor Lambda     xxxxxx");
            formulaHelper.AddComment("Note: //  Power factor Lambda = Active power P / Appearant power S");
            IPWFormulaInput lambda1 = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.LAMBDA + "_1", Identifier, activePower1, apparentPower1);
            lambdas.Add(lambda1);
            IPWFormulaInput lambda2 = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.LAMBDA + "_2", Identifier, activePower2, apparentPower2);
            lambdas.Add(lambda2);
            IPWFormulaInput lambda3 = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.LAMBDA + "_3", Identifier, activePower3, apparentPower3);
            lambdas.Add(lambda3);
            // Total λ divides total P by total S, e.g. 6000 / 6900 ≈ 0.87. It is appended as the
            // fourth entry of lambdas, after λ_1 to λ_3.
            IPWFormulaInput lambda = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.LAMBDA, Identifier, activePowerSum, apparentPowerSum);
            lambdas.Add(lambda);
            formulaHelper.AddAverageMeanItems(lambdas, ref lambdasMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Power factor / Leistungsfaktor Lambda     xxxxxx");
            formulaHelper.AddComment("END of Computing the electrical power per phase");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms, currentsRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms, voltagesRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms_mean, currentsRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms_mean, voltagesRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active, powersActive, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_mean, powersActiveMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_stddev, powersActiveStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_mean, powersActiveFluctuationMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_stddev, powersActiveFluctuationStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_instant, powersInstant, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent, powersApparent, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent_mean, powersApparentMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive, powersReactive, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive_mean, powersReactiveMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _lambdas, lambdas, formulaHelper);
            MeasurementMethod.StoreFormula(ref _lambdas_mean, lambdasMean, formulaHelper);
            // Single items go through the same StoreFormula call as lists, here into the
            // collective and total fields.
            MeasurementMethod.StoreFormula(ref _currents_sum, currentsSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_sum_mean, currentsSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_sum, voltagesSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_sum_mean, voltagesSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_instant_sum, instantPowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_sum, activePowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_sum_mean, activePowerSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_sum_stddev, activePowerSumStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_sum_mean, activePowerFluctuationSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_sum_stddev, activePowerFluctuationSumStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent_sum, apparentPowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent_sum_mean, apparentPowerSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive_sum, reactivePowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive_sum_mean, reactivePowerSumMean, formulaHelper);
            // The flag is set before UpdateOperationProperties, so p_1 to p_3 get storeFlag false
            // in this update. It stays false for later updates on this instance.
            _store_p = false;
            UpdateOperationProperties();
            currentRms1.SignalType = PWSignalType.CycleCurrent;
            voltageRms1.SignalType = PWSignalType.CycleVoltage;
            currentRms2.SignalType = PWSignalType.CycleCurrent;
            voltageRms2.SignalType = PWSignalType.CycleVoltage;
            currentRms3.SignalType = PWSignalType.CycleCurrent;
            voltageRms3.SignalType = PWSignalType.CycleVoltage;
            activePower1.SignalType = PWSignalType.ActivePower;
            apparentPower1.SignalType = PWSignalType.ApparentPower;
            reactivePower1.SignalType = PWSignalType.ReactivePower;
            activePower2.SignalType = PWSignalType.ActivePower;
            apparentPower2.SignalType = PWSignalType.ApparentPower;
            reactivePower2.SignalType = PWSignalType.ReactivePower;
            activePower3.SignalType = PWSignalType.ActivePower;
            apparentPower3.SignalType = PWSignalType.ApparentPower;
            reactivePower3.SignalType = PWSignalType.ReactivePower;
            activePowerSum.SignalType = PWSignalType.ActivePower;
            apparentPowerSum.SignalType = PWSignalType.ApparentPower;
            reactivePowerSum.SignalType = PWSignalType.ReactivePower;
            // The collective info uses Σ_I and Σ_U instead of a phase RMS, together with total P
            // and total S.
            MainMeterConfigSetupInfo mainMeterConfigSetupInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Collective);
            mainMeterConfigSetupInfo.AddDataProvider(currentsSum as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(voltagesSum as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(activePowerSum as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(apparentPowerSum as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(cycleFreq as IPWDataProvider);
            // Each phase info gets that phase's RMS pair, P and S, plus the shared cycle
            // frequency.
            MainMeterConfigSetupInfo mainMeterConfigSetupInfoL1 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Phase1);
            mainMeterConfigSetupInfoL1.AddDataProvider(currentRms1 as IPWDataProvider);
            mainMeterConfigSetupInfoL1.AddDataProvider(voltageRms1 as IPWDataProvider);
            mainMeterConfigSetupInfoL1.AddDataProvider(activePower1 as IPWDataProvider);
            mainMeterConfigSetupInfoL1.AddDataProvider(apparentPower1 as IPWDataProvider);
            mainMeterConfigSetupInfoL1.AddDataProvider(cycleFreq as IPWDataProvider);
            MainMeterConfigSetupInfo mainMeterConfigSetupInfoL2 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Phase2);
            mainMeterConfigSetupInfoL2.AddDataProvider(currentRms2 as IPWDataProvider);
            mainMeterConfigSetupInfoL2.AddDataProvider(voltageRms2 as IPWDataProvider);
            mainMeterConfigSetupInfoL2.AddDataProvider(activePower2 as IPWDataProvider);
            mainMeterConfigSetupInfoL2.AddDataProvider(apparentPower2 as IPWDataProvider);
            mainMeterConfigSetupInfoL2.AddDataProvider(cycleFreq as IPWDataProvider);
            MainMeterConfigSetupInfo mainMeterConfigSetupInfoL3 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Phase3);
            mainMeterConfigSetupInfoL3.AddDataProvider(currentRms3 as IPWDataProvider);
            mainMeterConfigSetupInfoL3.AddDataProvider(voltageRms3 as IPWDataProvider);
            mainMeterConfigSetupInfoL3.AddDataProvider(activePower3 as IPWDataProvider);
            mainMeterConfigSetupInfoL3.AddDataProvider(apparentPower3 as IPWDataProvider);
            mainMeterConfigSetupInfoL3.AddDataProvider(cycleFreq as IPWDataProvider);
            // Infos are appended in the order Collective, Phase1, Phase2, Phase3. GetMainMeterInfo
            // later finds them by id, not by position.
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfo);
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL1);
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL2);
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfoL3);
            return activePowerSum;
        }

        /// <summary>
        /// Builds power quantities for any number of phases given as matching current and voltage
        /// lists: per-phase RMS, instantaneous and active power, and totals for P, S and Q. Unlike
        /// the three-phase builder it makes no per-phase S, Q or λ and no collective current or
        /// voltage. It returns total P, or null if the lists differ in length, in which case
        /// nothing is written or stored.
        /// </summary>
        protected IPWFormulaInput AddNPhasePowerCalculations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages, IPWFormulaInput cycleFreq, ref List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
        {
            if (currents.Count != voltages.Count)
            {
                return null;
            }
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> currentsRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRms = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesRmsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActive = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersActiveFluctuationStdDev = new List<IPWFormulaInput>();
            List<IPWFormulaInput> powersInstant = new List<IPWFormulaInput>();
            // count comes from the currents, which equals the voltage count after the guard. Index
            // k in both lists must belong to the same phase.
            int count = currents.Count;
            formulaHelper.AddRegionStart("Power computations");
            formulaHelper.AddComment("START of Computing the RMS values for voltage and current");
            for (int i = 0; i < currents.Count; i++)
            {
                // Names carry the 1-based phase number; with Identifier "MM1", index 0 gives
                // "MM1.I_1".
                IPWFormulaInput currentRms = formulaHelper.AddCycleRMS($"{Identifier}.I_{i + 1}", Identifier, currents[i], cycleMaster);
                currentsRms.Add(currentRms);
            }
            formulaHelper.AddAverageMeanItems(currentsRms, ref currentsRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            for (int j = 0; j < voltages.Count; j++)
            {
                IPWFormulaInput voltageRms = formulaHelper.AddCycleRMS($"{Identifier}.U_{j + 1}", Identifier, voltages[j], cycleMaster);
                voltagesRms.Add(voltageRms);
            }
            formulaHelper.AddAverageMeanItems(voltagesRms, ref voltagesRmsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the RMS values for voltage and current");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
            formulaHelper.AddComment("START of Computing the power");
            formulaHelper.AddComment("xxxxx     START Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("Note: //  Active power P = Mean ( voltage x current )  //  in [W]  //  Mean is calculated per cycle");
            formulaHelper.AddComment("As a first intermediate step the instantaneous power per phase is computed below");
            for (int k = 0; k < count; k++)
            {
                // The product pairs voltages[k] with currents[k], so any misordered phase in
                // either list changes p_k.
                IPWFormulaInput instantPower = formulaHelper.AddMultiplication($"{Identifier}.p_{k + 1}", Identifier, voltages[k], currents[k]);
                powersInstant.Add(instantPower);
            }
            formulaHelper.AddComment("Then then mean over a cycle of each instantaneous power gives the active power below");
            for (int l = 0; l < count; l++)
            {
                // Active powers are built in a separate loop, from the instantaneous items already
                // collected, with matching indices.
                IPWFormulaInput activePower = formulaHelper.AddCycleMean($"{Identifier}.P_{l + 1}", Identifier, powersInstant[l], cycleMaster);
                powersActive.Add(activePower);
            }
            formulaHelper.AddAverageMeanItems(powersActive, ref powersActiveMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddAverageStdDevItems(powersActive, ref powersActiveStdDev, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageBesselCompensationFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddFluctuationMeanItems(powersActive, ref powersActiveFluctuationMean, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddFluctuationStdDevItems(powersActive, ref powersActiveFluctuationStdDev, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationBesselCompensationFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddComment("The sum of the active power per phase gives the total active power");
            // AddSum takes the whole per-phase array, so the total follows the phase count.
            IPWFormulaInput activePowerSum = formulaHelper.AddSum(Identifier + ".P", Identifier, powersActive.ToArray());
            IPWFormulaInput activePowerSumMean = formulaHelper.AddAverageMean(activePowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput activePowerSumStdDev = formulaHelper.AddAverageStdDev(activePowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageBesselCompensationFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput activePowerFluctuationSumMean = formulaHelper.AddFluctuationMean(activePowerSum, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            IPWFormulaInput activePowerFluctuationSumStdDev = formulaHelper.AddFluctuationStdDev(activePowerSum, Identifier, base.Diagram?.FluctuationTimeFormulaInput, base.Diagram?.FluctuationTotalSamplesFormulaInput, base.Diagram?.FluctuationBesselCompensationFormulaInput, base.Diagram?.FluctuationSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Active power / Wirkleistung     xxxxx");
            formulaHelper.AddComment("xxxxx     START Apparent power / Scheinleistung     xxxxxx");
            // S is built from squared RMS values, and the lists are sized to count up front.
            List<IPWFormulaInput> currentSquares = new List<IPWFormulaInput>(count);
            List<IPWFormulaInput> voltageSquares = new List<IPWFormulaInput>(count);
            for (int m = 0; m < count; m++)
            {
                IPWFormulaInput currentSquare = formulaHelper.CreateMultiplication(currentsRms[m], currentsRms[m]);
                currentSquares.Add(currentSquare);
                IPWFormulaInput voltageSquare = formulaHelper.CreateMultiplication(voltagesRms[m], voltagesRms[m]);
                voltageSquares.Add(voltageSquare);
            }
            // The summed current squares form a named item, SumSquares_I, which is later kept in
            // _current_Sum_Squares.
            IPWFormulaInput currentSumSquares = formulaHelper.AddSum(Identifier + ".SumSquares_I", Identifier, currentSquares.ToArray());
            List<IPWFormulaInput> products = new List<IPWFormulaInput>(count);
            for (int n = 0; n < count; n++)
            {
                // Each voltage square is multiplied by the same current sum, so the sum of the
                // products equals (ΣU²)·(ΣI²).
                IPWFormulaInput product = formulaHelper.CreateMultiplication(voltageSquares[n], currentSumSquares);
                products.Add(product);
            }
            IPWFormulaInput sumOfProducts = formulaHelper.CreateSum(products.ToArray());
            intermediates.Add(sumOfProducts);
            // S = √((ΣU²)·(ΣI²)). For two phases of 230 V and 10 A: ΣI² = 200, each product is
            // 52,900 × 200 = 10,580,000, the sum is 21,160,000 and the root is 4600 VA, which
            // matches 2 × 230 × 10 for this balanced case.
            IPWFormulaInput apparentPowerSum = formulaHelper.AddSqrt(Identifier + ".S", Identifier, sumOfProducts);
            IPWFormulaInput apparentPowerSumMean = formulaHelper.AddAverageMean(apparentPowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Apparent power / Scheinleistung     xxxxxx");
            formulaHelper.AddComment("xxxxx     START Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("Note: //  Reactive power Q = SQRT ( S² - P² )  //  in [var]");
            // Q uses the totals directly: √(S² − P²) on collective S and total P gives a single Q
            // with no per-phase values.
            IPWFormulaInput apparentSquared = formulaHelper.CreateMultiplication(apparentPowerSum, apparentPowerSum);
            IPWFormulaInput activeSquared = formulaHelper.CreateMultiplication(activePowerSum, activePowerSum);
            IPWFormulaInput difference = formulaHelper.CreateSubtract(apparentSquared, activeSquared);
            intermediates.Add(apparentSquared);
            intermediates.Add(activeSquared);
            intermediates.Add(difference);
            IPWFormulaInput reactivePowerSum = formulaHelper.AddSqrt(Identifier + ".Q", Identifier, difference);
            IPWFormulaInput reactivePowerSumMean = formulaHelper.AddAverageMean(reactivePowerSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("xxxxx     END Reactive power / Blindleistung     xxxxxx");
            formulaHelper.AddComment("END of Computing the power");
            formulaHelper.AddRegionEnd("Power computations");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms, currentsRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms, voltagesRms, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_rms_mean, currentsRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_rms_mean, voltagesRmsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active, powersActive, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_mean, powersActiveMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_stddev, powersActiveStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_mean, powersActiveFluctuationMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_stddev, powersActiveFluctuationStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_instant, powersInstant, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_sum, activePowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_sum_mean, activePowerSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_sum_stddev, activePowerSumStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_sum_mean, activePowerFluctuationSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_active_fluctuation_sum_stddev, activePowerFluctuationSumStdDev, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent_sum, apparentPowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_apparent_sum_mean, apparentPowerSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive_sum, reactivePowerSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _powers_reactive_sum_mean, reactivePowerSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _current_Sum_Squares, currentSumSquares, formulaHelper);
            // This first update applies settings to the freshly stored fields; another call
            // follows once the main meter infos are built.
            UpdateOperationProperties();
            for (int i = 0; i < count; i++)
            {
                currentsRms[i].SignalType = PWSignalType.CycleCurrent;
                voltagesRms[i].SignalType = PWSignalType.CycleVoltage;
                powersActive[i].SignalType = PWSignalType.ActivePower;
            }
            activePowerSum.SignalType = PWSignalType.ActivePower;
            apparentPowerSum.SignalType = PWSignalType.ApparentPower;
            reactivePowerSum.SignalType = PWSignalType.ReactivePower;
            // The collective info carries only total P, total S and the cycle frequency, with no
            // collective current or voltage.
            MainMeterConfigSetupInfo mainMeterConfigSetupInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Collective);
            mainMeterConfigSetupInfo.AddDataProvider(activePowerSum as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(apparentPowerSum as IPWDataProvider);
            mainMeterConfigSetupInfo.AddDataProvider(cycleFreq as IPWDataProvider);
            mainMeterConfigSetupInfos?.Add(mainMeterConfigSetupInfo);
            for (int i = 0; i < count; i++)
            {
                // The phase id is Phase1 offset by the zero-based index, so index 1 gives Phase1 +
                // 1. AddNPhasePhiCosPhiOperations looks infos up with the same offset.
                MainMeterConfigSetupInfo phaseMainMeterConfigSetupInfo = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Phase1 + i);
                phaseMainMeterConfigSetupInfo.AddDataProvider(currentsRms[i] as IPWDataProvider);
                phaseMainMeterConfigSetupInfo.AddDataProvider(voltagesRms[i] as IPWDataProvider);
                phaseMainMeterConfigSetupInfo.AddDataProvider(powersActive[i] as IPWDataProvider);
                phaseMainMeterConfigSetupInfo.AddDataProvider(cycleFreq as IPWDataProvider);
                mainMeterConfigSetupInfos?.Add(phaseMainMeterConfigSetupInfo);
            }
            UpdateOperationProperties();
            return activePowerSum;
        }

        /// <summary>
        /// Adds the fundamental phase φ between u_1 and i_1 and its cosine, each with average
        /// means, and optionally the angles to u. The φ item becomes a load indicator on the
        /// SinglePhase main meter info, so AddSinglePhasePowerCalculations must have added that
        /// info to the same list first. Otherwise GetMainMeterInfo returns
        /// MainMeterConfigSetupInfo.Empty and the indicator goes there.
        /// </summary>
        protected void AddSinglePhasePhiCosPhiOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, List<IPWMainMeterConfigSetupInfo> mainMeterConfigInfo)
        {
            if (formulaHelper == null)
            {
                return;
            }
            IPWMeasurementMethod measurementMethod = this;
            // this is never null, so the check turns on the option lists. A null list makes
            // ?.Contains(...) == false evaluate to false, so a missing list does not stop the
            // build; only a list that lacks PhiAndCosPhi does.
            if (measurementMethod == null || measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.PhiAndCosPhi) == false || measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.PhiAndCosPhi) == false)
            {
                return;
            }
            List<IPWFormulaInput> phiFunds = new List<IPWFormulaInput>();
            List<IPWFormulaInput> phiFundsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> cosPhiFunds = new List<IPWFormulaInput>();
            List<IPWFormulaInput> cosPhiFundsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> anglesToU = new List<IPWFormulaInput>();
            List<IPWFormulaInput> anglesToUMean = new List<IPWFormulaInput>();
            // Lower frequency limit for the fundamental phase. It is stored as an alias, and its
            // unit becomes Hz.
            double minFundFrequency = 10.0;
            formulaHelper.AddRegionStart("Phi and Cos Phi");
            // The alias is created before the region's first computation, because the phase item
            // below takes it as an argument.
            IPWFormulaInput minFundFreqAlias = formulaHelper.AddAlias(Identifier + ".Min_fund_frequency", Identifier, minFundFrequency);
            formulaHelper.AddComment("START of Computing the phi and cos phi of the fundamental");
            // The argument order is voltage first, then current; the N-phase variant uses the same
            // order for each phase.
            IPWFormulaInput phiFund = formulaHelper.AddCycleFundamentalPhase(Identifier + "." + GreekCharactersAndNames.PHI + "_fund", Identifier, u_1, i_1, cycleMaster, minFundFreqAlias);
            phiFunds.Add(phiFund);
            formulaHelper.AddAverageMeanItems(phiFunds, ref phiFundsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            // cos φ is computed from the per-cycle φ, so each cycle's value follows that cycle's
            // phase.
            IPWFormulaInput cosPhiFund = formulaHelper.AddCosine(Identifier + ".Cos" + GreekCharactersAndNames.PHI + "_fund", Identifier, phiFund);
            cosPhiFunds.Add(cosPhiFund);
            formulaHelper.AddAverageMeanItems(cosPhiFunds, ref cosPhiFundsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            phiFund.SignalType = PWSignalType.Phi_Fund;
            cosPhiFund.SignalType = PWSignalType.CosPhi_Fund;
            MainMeterConfigSetupInfo mainMeterInfo = GetMainMeterInfo(mainMeterConfigInfo, PWConfigSetupInfoId.SinglePhase);
            // The cast to the interface reads Name, so the indicator is labelled with the info's
            // own name.
            mainMeterInfo.AddLoadIndicator(phiFund as IPWDataProvider, ((IPWMainMeterConfigSetupInfo)mainMeterInfo)?.Name);
            formulaHelper.AddComment("END of Computing the phi and cos phi of the fundamental");
            formulaHelper.AddRegionEnd("Phi and Cos Phi");
            // Angles need the option in both lists and test with == true, so here a null list
            // disables them, unlike the φ guard above.
            if (measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.AnglesToFirstVoltage) == true && measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.AnglesToFirstVoltage) == true)
            {
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                formulaHelper.AddRegionStart("Angles to u");
                formulaHelper.AddComment("START of Computing the angles to u");
                // φ_u is a constant alias "0" that serves as the reference angle, and φ_u_i is φ
                // converted from radians to degrees.
                IPWFormulaInput angleU = formulaHelper.AddAlias(Identifier + "." + GreekCharactersAndNames.PHI + "_u", Identifier, "0");
                IPWFormulaInput angleUI = formulaHelper.AddRadiansToDegrees(Identifier + "." + GreekCharactersAndNames.PHI + "_u_i", Identifier, phiFund);
                anglesToU.Add(angleU);
                anglesToU.Add(angleUI);
                // The constant alias gets a linked mean item instead of an average. It is added
                // first, so the mean list keeps the order φ_u, φ_u_i.
                formulaHelper.AddLinkedMeanItem(angleU, ref anglesToUMean, Identifier);
                formulaHelper.AddAverageMeanItems(new List<IPWFormulaInput> { angleUI }, ref anglesToUMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
                angleU.SignalType = PWSignalType.PhasorAngleUtoU;
                angleUI.SignalType = PWSignalType.PhasorAngleUtoI;
                formulaHelper.AddComment("END of Computing the angles to u");
                formulaHelper.AddRegionEnd("Angles to u");
            }
            // If the angles were skipped, the angle lists are still passed to StoreFormula, empty.
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _phi_funds, phiFunds, formulaHelper);
            MeasurementMethod.StoreFormula(ref _phi_funds_mean, phiFundsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _cos_phi_funds, cosPhiFunds, formulaHelper);
            MeasurementMethod.StoreFormula(ref _cos_phi_funds_mean, cosPhiFundsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _angles_to_u1, anglesToU, formulaHelper);
            MeasurementMethod.StoreFormula(ref _angles_to_u1_mean, anglesToUMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _min_fund_frequency_alias, minFundFreqAlias, formulaHelper);
            UpdateOperationProperties();
        }

        /// <summary>
        /// Wraps the three phase signals into lists in phase order and forwards them to
        /// AddNPhasePhiCosPhiOperations. The angle option is decided here with the same == true
        /// rule on both lists as in the single-phase method.
        /// </summary>
        protected void AddThreePhasePhiCosPhiOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, IPWFormulaInput i_2, IPWFormulaInput u_2, IPWFormulaInput i_3, IPWFormulaInput u_3, in List<IPWMainMeterConfigSetupInfo> mainMeterInfos)
        {
            IPWMeasurementMethod measurementMethod = this;
            if (measurementMethod != null)
            {
                bool addAnglesToU = measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.AnglesToFirstVoltage) == true && measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.AnglesToFirstVoltage) == true;
                AddNPhasePhiCosPhiOperations(formulaHelper, cycleMaster, new List<IPWFormulaInput> { i_1, i_2, i_3 }, new List<IPWFormulaInput> { u_1, u_2, u_3 }, addAnglesToU, mainMeterInfos);
            }
        }

        /// <summary>
        /// Per-phase version: for each k it builds φ_fund between voltages[k] and currents[k], its
        /// cosine and their averages, and optionally the angles of all voltages and currents
        /// relative to the first voltage, in degrees. Each φ becomes a load indicator on both its
        /// phase info and the Collective info. The list must already hold the infos from
        /// AddTreePhasePowerCalculations or AddNPhasePowerCalculations, or the indicators land on
        /// MainMeterConfigSetupInfo.Empty.
        /// </summary>
        protected void AddNPhasePhiCosPhiOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages, bool addAnglesToU1, List<IPWMainMeterConfigSetupInfo> mainMeterInfos)
        {
            if (formulaHelper == null)
            {
                return;
            }
            if (currents.Count != voltages.Count)
            {
                return;
            }
            int count = currents.Count;
            IPWMeasurementMethod measurementMethod = this;
            if (measurementMethod == null || measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.PhiAndCosPhi) == false || measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.PhiAndCosPhi) == false)
            {
                return;
            }
            // The local refers to _intermediates itself, so the degree conversions below are
            // appended to the field list.
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> phiFunds = new List<IPWFormulaInput>();
            List<IPWFormulaInput> phiFundsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> cosPhiFunds = new List<IPWFormulaInput>();
            List<IPWFormulaInput> cosPhiFundsMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> anglesToU1 = new List<IPWFormulaInput>();
            List<IPWFormulaInput> anglesToU1Mean = new List<IPWFormulaInput>();
            double minFundFrequency = 10.0;
            formulaHelper.AddRegionStart("Phi and Cos Phi");
            IPWFormulaInput minFundFreqAlias = formulaHelper.AddAlias(Identifier + ".Min_fund_frequency", Identifier, minFundFrequency);
            formulaHelper.AddComment("START of Computing the phi and cos phi of the fundamental");
            // The Collective info is looked up once and receives one indicator per phase.
            MainMeterConfigSetupInfo mainMeterInfo = GetMainMeterInfo(mainMeterInfos, PWConfigSetupInfoId.Collective);
            for (int i = 0; i < count; i++)
            {
                // Names end in _fund_ plus the 1-based phase number, so index 0 gives φ_fund_1.
                IPWFormulaInput phiFund = formulaHelper.AddCycleFundamentalPhase($"{Identifier}.{GreekCharactersAndNames.PHI}_fund_{i + 1}", Identifier, voltages[i], currents[i], cycleMaster, minFundFreqAlias);
                phiFund.SignalType = PWSignalType.Phi_Fund;
                phiFunds.Add(phiFund);
                MainMeterConfigSetupInfo phaseMainMeterInfo = GetMainMeterInfo(mainMeterInfos, PWConfigSetupInfoId.Phase1 + i);
                // Both infos are given the phase info's name as label, so in the Collective info
                // each indicator is labelled with its phase's name.
                phaseMainMeterInfo.AddLoadIndicator(phiFund as IPWDataProvider, ((IPWMainMeterConfigSetupInfo)phaseMainMeterInfo).Name);
                mainMeterInfo.AddLoadIndicator(phiFund as IPWDataProvider, ((IPWMainMeterConfigSetupInfo)phaseMainMeterInfo).Name);
            }
            formulaHelper.AddAverageMeanItems(phiFunds, ref phiFundsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            for (int j = 0; j < count; j++)
            {
                // Each cosine reads the φ at the same index, so phiFunds must be complete before
                // this loop runs.
                IPWFormulaInput cosPhiFund = formulaHelper.AddCosine($"{Identifier}.Cos{GreekCharactersAndNames.PHI}_fund_{j + 1}", Identifier, phiFunds[j]);
                cosPhiFund.SignalType = PWSignalType.CosPhi_Fund;
                cosPhiFunds.Add(cosPhiFund);
            }
            formulaHelper.AddAverageMeanItems(cosPhiFunds, ref cosPhiFundsMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("END of Computing the phi and cos phi of the fundamental");
            formulaHelper.AddRegionEnd("Phi and Cos Phi");
            if (addAnglesToU1)
            {
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                formulaHelper.AddRegionStart("Angles to u1");
                formulaHelper.AddComment("START of Computing the angles to u1");
                IPWFormulaInput angleU1 = formulaHelper.AddAlias(Identifier + "." + GreekCharactersAndNames.PHI + "_u1", Identifier, "0");
                // For phase 1, φ_u1_i1 = 0 − deg(φ_fund_1); for example, φ = 0.5236 rad (30°)
                // gives −30°.
                IPWFormulaInput phiFund1Degrees = formulaHelper.CreateRadiansToDegrees(phiFunds[0]);
                IPWFormulaInput angleU1I1 = formulaHelper.AddSubtract(Identifier + "." + GreekCharactersAndNames.PHI + "_u1_i1", Identifier, new IPWFormulaInput[2] { angleU1, phiFund1Degrees });
                intermediates.Add(phiFund1Degrees);
                anglesToU1.Add(angleU1);
                anglesToU1.Add(angleU1I1);
                angleU1.SignalType = PWSignalType.PhasorAngleUtoU;
                angleU1I1.SignalType = PWSignalType.PhasorAngleUtoI;
                for (int k = 1; k < count; k++)
                {
                    // For later phases, the voltage angle is the fundamental phase between u_k and
                    // u_1, converted to degrees. The current angle is that voltage angle minus φ_k
                    // in degrees; for example, −120° and 30° give −150°.
                    IPWFormulaInput phaseToU1Radians = formulaHelper.CreateCycleFundamentalPhase(voltages[k], voltages[0], cycleMaster, minFundFreqAlias);
                    IPWFormulaInput angleU1Uk = formulaHelper.AddRadiansToDegrees($"{Identifier}.{GreekCharactersAndNames.PHI}_u1_u{k + 1}", Identifier, phaseToU1Radians);
                    IPWFormulaInput phiFundDegrees = formulaHelper.CreateRadiansToDegrees(phiFunds[k]);
                    IPWFormulaInput angleU1Ik = formulaHelper.AddSubtract($"{Identifier}.{GreekCharactersAndNames.PHI}_u1_i{k + 1}", Identifier, new IPWFormulaInput[2] { angleU1Uk, phiFundDegrees });
                    intermediates.Add(phaseToU1Radians);
                    intermediates.Add(phiFundDegrees);
                    anglesToU1.Add(angleU1Uk);
                    anglesToU1.Add(angleU1Ik);
                    angleU1Uk.SignalType = PWSignalType.PhasorAngleUtoU;
                    angleU1Ik.SignalType = PWSignalType.PhasorAngleUtoI;
                }
                formulaHelper.AddLinkedMeanItem(angleU1, ref anglesToU1Mean, Identifier);
                // Index 0 is the constant φ_u1 with its linked mean; every later entry gets its
                // own average mean, appended in list order. For three phases this gives six angles
                // and six means.
                for (int l = 1; l < anglesToU1.Count; l++)
                {
                    formulaHelper.AddAverageMeanItems(new List<IPWFormulaInput> { anglesToU1[l] }, ref anglesToU1Mean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
                }
                formulaHelper.AddComment("END of Computing the angles to u1");
                formulaHelper.AddRegionEnd("Angles to u1");
            }
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
            MeasurementMethod.StoreFormula(ref _phi_funds, phiFunds, formulaHelper);
            MeasurementMethod.StoreFormula(ref _phi_funds_mean, phiFundsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _cos_phi_funds, cosPhiFunds, formulaHelper);
            MeasurementMethod.StoreFormula(ref _cos_phi_funds_mean, cosPhiFundsMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _angles_to_u1, anglesToU1, formulaHelper);
            MeasurementMethod.StoreFormula(ref _angles_to_u1_mean, anglesToU1Mean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _min_fund_frequency_alias, minFundFreqAlias, formulaHelper);
            UpdateOperationProperties();
        }

        /// <summary>
        /// Returns the first info whose Id matches, cast to the concrete class. With a null list or
        /// no match it returns MainMeterConfigSetupInfo.Empty, so callers get an object to add to.
        /// If the matching item is not a MainMeterConfigSetupInfo, the as cast yields null.
        /// </summary>
        private MainMeterConfigSetupInfo GetMainMeterInfo(List<IPWMainMeterConfigSetupInfo> mainMeterInfos, PWConfigSetupInfoId id)
        {
            if (mainMeterInfos != null)
            {
                foreach (IPWMainMeterConfigSetupInfo item in mainMeterInfos)
                {
                    if (item.Id == id)
                    {
                        return item as MainMeterConfigSetupInfo;
                    }
                }
            }
            return MainMeterConfigSetupInfo.Empty;
        }

        /// <summary>
        /// Adds the per-cycle fundamental RMS of i_1 and u_1, with average means, when the
        /// FundamentalRMS option is not ruled out, using its own 10.0 limit alias. No collective
        /// values are made. UpdateOperationProperties sets units and colors for these items only at
        /// indices also present in _currents_rms and _voltages_rms, so a power builder must run
        /// first.
        /// </summary>
        protected void AddSinglePhaseFundamentalRMSOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1)
        {
            if (formulaHelper == null)
            {
                return;
            }
            IPWMeasurementMethod measurementMethod = this;
            // This is the same null-tolerant guard as in the φ methods: only a non-null option
            // list without FundamentalRMS returns early.
            if (measurementMethod == null || measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.FundamentalRMS) == false || measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.FundamentalRMS) == false)
            {
                return;
            }
            List<IPWFormulaInput> currentsFund = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsFundMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesFund = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesFundMean = new List<IPWFormulaInput>();
            double minFundFrequency = 10.0;
            formulaHelper.AddRegionStart("Fundamental U and I");
            IPWFormulaInput minFundFreqAlias = formulaHelper.AddAlias(Identifier + ".Min_fundrms_frequency", Identifier, minFundFrequency);
            formulaHelper.AddComment("START of Computing the RMS of the fundamentals");
            // Current and voltage share one limit alias, so both fundamentals are found with the
            // same lower bound.
            IPWFormulaInput currentFund = formulaHelper.AddCycleFundamentalRMS(Identifier + ".I_fund", Identifier, i_1, cycleMaster, minFundFreqAlias);
            currentsFund.Add(currentFund);
            formulaHelper.AddAverageMeanItems(currentsFund, ref currentsFundMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            IPWFormulaInput voltageFund = formulaHelper.AddCycleFundamentalRMS(Identifier + ".U_fund", Identifier, u_1, cycleMaster, minFundFreqAlias);
            voltagesFund.Add(voltageFund);
            formulaHelper.AddAverageMeanItems(voltagesFund, ref voltagesFundMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            // Here the signal types are set before storing, while the power builders set them
            // after.
            currentFund.SignalType = PWSignalType.Current_Fund;
            voltageFund.SignalType = PWSignalType.Voltage_Fund;
            formulaHelper.AddComment("END of Computing the RMS of the fundamentals");
            formulaHelper.AddRegionEnd("Fundamental U and I");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _currents_fund, currentsFund, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_fund_mean, currentsFundMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_fund, voltagesFund, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_fund_mean, voltagesFundMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _min_fundrms_frequency_alias, minFundFreqAlias, formulaHelper);
            UpdateOperationProperties();
        }

        /// <summary>
        /// Forwards the three phases as ordered lists to the N-phase version.
        /// </summary>
        protected void AddThreePhaseFundamentalRMSOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, IPWFormulaInput i_2, IPWFormulaInput u_2, IPWFormulaInput i_3, IPWFormulaInput u_3)
        {
            AddNPhaseFundamentalRMSOperations(formulaHelper, cycleMaster, new List<IPWFormulaInput> { i_1, i_2, i_3 }, new List<IPWFormulaInput> { u_1, u_2, u_3 });
        }

        /// <summary>
        /// Builds the fundamental RMS of each phase plus the collective values Σ_I_fund and
        /// Σ_U_fund, each the arithmetic mean of the per-phase fundamentals, with average means for
        /// all. It returns without output if the helper is null, the lists differ in length or the
        /// option is ruled out.
        /// </summary>
        protected void AddNPhaseFundamentalRMSOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages)
        {
            if (formulaHelper == null)
            {
                return;
            }
            if (currents.Count != voltages.Count)
            {
                return;
            }
            int count = currents.Count;
            IPWMeasurementMethod measurementMethod = this;
            if (measurementMethod == null || measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.FundamentalRMS) == false || measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.FundamentalRMS) == false)
            {
                return;
            }
            List<IPWFormulaInput> intermediates = _intermediates;
            List<IPWFormulaInput> currentsFund = new List<IPWFormulaInput>();
            List<IPWFormulaInput> currentsFundMean = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesFund = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesFundMean = new List<IPWFormulaInput>();
            double minFundFrequency = 10.0;
            formulaHelper.AddRegionStart("Fundamental U and I");
            IPWFormulaInput minFundFreqAlias = formulaHelper.AddAlias(Identifier + ".Min_fundrms_frequency", Identifier, minFundFrequency);
            formulaHelper.AddComment("START of Computing the RMS voltage signals of the fundamentals");
            for (int i = 0; i < count; i++)
            {
                // Names carry the 1-based phase number, so index 0 gives I_fund_1.
                IPWFormulaInput currentFund = formulaHelper.AddCycleFundamentalRMS($"{Identifier}.I_fund_{i + 1}", Identifier, currents[i], cycleMaster, minFundFreqAlias);
                currentFund.SignalType = PWSignalType.Current_Fund;
                currentsFund.Add(currentFund);
            }
            formulaHelper.AddAverageMeanItems(currentsFund, ref currentsFundMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("Computing the mean (or collective) current");
            IPWFormulaInput sum = formulaHelper.CreateSum(currentsFund.ToArray());
            intermediates.Add(sum);
            // This divides by the number of fundamentals; for example, 9.8, 10.1 and 10.1 A give
            // 30 / 3 = 10 A.
            IPWFormulaInput currentsFundSum = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.SIGMA + "_I_fund", Identifier, sum, currentsFund.Count);
            IPWFormulaInput currentsFundSumMean = formulaHelper.AddAverageMean(currentsFundSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            currentsFundSum.SignalType = PWSignalType.Current_Fund_Sum;
            formulaHelper.AddComment("END of Computing the RMS current signals of the fundamentals");
            formulaHelper.AddComment("START of Computing the RMS voltage signals of the fundamentals");
            for (int j = 0; j < count; j++)
            {
                IPWFormulaInput voltageFund = formulaHelper.AddCycleFundamentalRMS($"{Identifier}.U_fund_{j + 1}", Identifier, voltages[j], cycleMaster, minFundFreqAlias);
                voltageFund.SignalType = PWSignalType.Voltage_Fund;
                voltagesFund.Add(voltageFund);
            }
            formulaHelper.AddAverageMeanItems(voltagesFund, ref voltagesFundMean, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            formulaHelper.AddComment("Computing the mean (or collective) voltage");
            // sum is reassigned only after the current sum was appended to the intermediates, so
            // both can still be disposed.
            sum = formulaHelper.CreateSum(voltagesFund.ToArray());
            intermediates.Add(sum);
            // The voltage collective uses the same mean rule, with its own Σ_U_fund name and
            // signal type.
            IPWFormulaInput voltagesFundSum = formulaHelper.AddDivide(Identifier + "." + GreekCharactersAndNames.SIGMA + "_U_fund", Identifier, sum, voltagesFund.Count);
            IPWFormulaInput voltagesFundSumMean = formulaHelper.AddAverageMean(voltagesFundSum, Identifier, base.Diagram?.AverageTimeFormulaInput, base.Diagram?.AverageTotalSamplesFormulaInput, base.Diagram?.AverageSkipFormulaInput);
            voltagesFundSum.SignalType = PWSignalType.Voltage_Fund_Sum;
            formulaHelper.AddComment("END of Computing the RMS voltage signals of the fundamentals");
            formulaHelper.AddRegionEnd("Fundamental U and I");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _intermediates, intermediates, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_fund, currentsFund, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_fund_mean, currentsFundMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_fund, voltagesFund, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_fund_mean, voltagesFundMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _min_fundrms_frequency_alias, minFundFreqAlias, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_fund_sum, currentsFundSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _currents_fund_sum_mean, currentsFundSumMean, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_fund_sum, voltagesFundSum, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_fund_sum_mean, voltagesFundSumMean, formulaHelper);
            UpdateOperationProperties();
        }

        /// <summary>
        /// Adds the α and β components of the current space vector from three phase currents. The
        /// guard uses != false, so a null option list counts as enabled; only a list lacking
        /// SpaceVectors stops the build. No mean items are made, and the index argument 0 or 1
        /// selects the component.
        /// </summary>
        protected void AddThreePhaseSpaceVectorTransformationOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput i_1, IPWFormulaInput i_2, IPWFormulaInput i_3)
        {
            if (formulaHelper == null)
            {
                return;
            }
            IPWMeasurementMethod measurementMethod = this;
            if (measurementMethod != null && measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.SpaceVectors) != false && measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.SpaceVectors) != false)
            {
                formulaHelper.AddRegionStart("Space vector computations");
                formulaHelper.AddComment("START of Computing the space vector signals");
                // All three phase currents feed both components; only the last argument differs.
                IPWFormulaInput iAlpha = formulaHelper.AddSpaceVectorTransformation(Identifier + ".i_alpha", Identifier, i_1, i_2, i_3, 0);
                IPWFormulaInput iBeta = formulaHelper.AddSpaceVectorTransformation(Identifier + ".i_beta", Identifier, i_1, i_2, i_3, 1);
                formulaHelper.AddComment("END of Computing the space vector signals");
                formulaHelper.AddRegionEnd("Space vector computations");
                formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
                _ = ((IPWElectricalConfigSetup)ConfigSetup)?.CurrentSpan;
                MeasurementMethod.StoreFormula(ref _i_alpha, iAlpha, formulaHelper);
                MeasurementMethod.StoreFormula(ref _i_beta, iBeta, formulaHelper);
                UpdateOperationProperties();
                iAlpha.SignalType = PWSignalType.SpaceVector;
                iBeta.SignalType = PWSignalType.SpaceVector;
            }
        }

        /// <summary>
        /// Space vectors are built only for exactly three currents; any other count adds nothing.
        /// </summary>
        protected void AddNPhaseSpaceVectorTransformationOperations(GenericFormulaHelper formulaHelper, List<IPWFormulaInput> currents)
        {
            if (currents.Count == 3)
            {
                AddThreePhaseSpaceVectorTransformationOperations(formulaHelper, currents[0], currents[1], currents[2]);
            }
        }

        /// <summary>
        /// Adds a per-cycle harmonic analysis of i_1 and u_1, using a rated fundamental frequency
        /// alias that is 50.0 by default. A null signal is skipped, so either list can end up
        /// empty; the alias is created and stored even then.
        /// </summary>
        protected void AddSinglePhaseHarmonicAnalysisOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, IPWFormulaInput i_1, IPWFormulaInput u_1, double ratedFundFrequency = 50.0)
        {
            if (formulaHelper == null)
            {
                return;
            }
            IPWMeasurementMethod measurementMethod = this;
            if (measurementMethod == null || measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.HarmonicAnlysis) == false || measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.HarmonicAnlysis) == false)
            {
                return;
            }
            List<IPWFormulaInput> currentsHa = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesHa = new List<IPWFormulaInput>();
            formulaHelper.AddRegionStart("Harmonic Analysis U and I");
            // The alias is made before both analyses, because each one takes it as its reference
            // frequency.
            IPWFormulaInput ratedFundFrequencyAlias = formulaHelper.AddAlias(Identifier + ".rated_fund_frequency", Identifier, ratedFundFrequency);
            formulaHelper.AddComment("START of Computing the Harmonic Analysis");
            if (i_1 != null)
            {
                IPWFormulaInput currentHa = formulaHelper.AddCycleHarmonicsIEC61000(Identifier + ".I_ha", Identifier, i_1, cycleMaster, ratedFundFrequencyAlias);
                currentHa.SignalType = PWSignalType.Current_HarmonicAnalysis;
                currentsHa.Add(currentHa);
            }
            if (u_1 != null)
            {
                IPWFormulaInput voltageHa = formulaHelper.AddCycleHarmonicsIEC61000(Identifier + ".U_ha", Identifier, u_1, cycleMaster, ratedFundFrequencyAlias);
                voltageHa.SignalType = PWSignalType.Voltage_HarmonicAnalysis;
                voltagesHa.Add(voltageHa);
            }
            formulaHelper.AddComment("END of Computing the Harmonic Analysis");
            formulaHelper.AddRegionEnd("Harmonic Analysis U and I");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            MeasurementMethod.StoreFormula(ref _currents_ha, currentsHa, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_ha, voltagesHa, formulaHelper);
            MeasurementMethod.StoreFormula(ref _ha_rated_fund_frequency_alias, ratedFundFrequencyAlias, formulaHelper);
            UpdateOperationProperties();
        }

        /// <summary>
        /// Per-phase harmonic analysis for any number of currents and voltages. Unlike the other
        /// N-phase builders it does not require equal list lengths. Null entries are skipped but
        /// names keep the original index: currents [a, null, c] give I_ha_1 and I_ha_3 in a list of
        /// two, which UpdateOperationProperties colors as phases 1 and 2 of 2.
        /// </summary>
        protected void AddNPhaseHarmonicAnalysisOperations(GenericFormulaHelper formulaHelper, IPWFormulaInput cycleMaster, List<IPWFormulaInput> currents, List<IPWFormulaInput> voltages, double ratedFundFrequency = 50.0)
        {
            if (formulaHelper == null)
            {
                return;
            }
            IPWMeasurementMethod measurementMethod = this;
            if (measurementMethod == null || measurementMethod.OptionalFormulas?.Contains(PWOptionalFormulas.HarmonicAnlysis) == false || measurementMethod.PossibleOptionalFormulas?.Contains(PWOptionalFormulas.HarmonicAnlysis) == false)
            {
                return;
            }
            List<IPWFormulaInput> currentsHa = new List<IPWFormulaInput>();
            List<IPWFormulaInput> voltagesHa = new List<IPWFormulaInput>();
            formulaHelper.AddRegionStart("Harmonic Analysis U and I");
            IPWFormulaInput ratedFundFrequencyAlias = formulaHelper.AddAlias(Identifier + ".rated_fund_frequency", Identifier, ratedFundFrequency);
            formulaHelper.AddComment("START of Computing the Harmonic Analysis");
            for (int i = 0; i < currents.Count; i++)
            {
                if (currents[i] != null)
                {
                    IPWFormulaInput currentHa = formulaHelper.AddCycleHarmonicsIEC61000($"{Identifier}.I_ha_{i + 1}", Identifier, currents[i], cycleMaster, ratedFundFrequencyAlias);
                    currentHa.SignalType = PWSignalType.Current_HarmonicAnalysis;
                    currentsHa.Add(currentHa);
                }
            }
            // Voltages are walked by their own count, independent of the current loop above.
            for (int j = 0; j < voltages.Count; j++)
            {
                if (voltages[j] != null)
                {
                    IPWFormulaInput voltageHa = formulaHelper.AddCycleHarmonicsIEC61000($"{Identifier}.U_ha_{j + 1}", Identifier, voltages[j], cycleMaster, ratedFundFrequencyAlias);
                    voltageHa.SignalType = PWSignalType.Voltage_HarmonicAnalysis;
                    voltagesHa.Add(voltageHa);
                }
            }
            formulaHelper.AddComment("END of Computing the Harmonic Analysis");
            formulaHelper.AddRegionEnd("Harmonic Analysis U and I");
            formulaHelper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);
            // The lists are stored even if every input was null, along with the frequency alias.
            MeasurementMethod.StoreFormula(ref _currents_ha, currentsHa, formulaHelper);
            MeasurementMethod.StoreFormula(ref _voltages_ha, voltagesHa, formulaHelper);
            MeasurementMethod.StoreFormula(ref _ha_rated_fund_frequency_alias, ratedFundFrequencyAlias, formulaHelper);
            UpdateOperationProperties();
        }
    }
}
