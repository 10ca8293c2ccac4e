using System;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Electrical power from voltage and current (DC when F is 0, else AC with the phase angle Fi
    /// in radians, one or three phases), with its uncertainty from the recorder card's amplifier,
    /// the current sensor and the burden resistor. Statistical parts add as root sum of squares,
    /// systematic parts linearly; the uncertainties are relative (fractions) unless named Abs.
    /// </summary>
    public class ACDCCalculator : Calculator
    {
        /// <summary>
        /// Temperature in degrees Celsius at which the recorder cards are specified.
        /// </summary>
        private const double CARD_NOMINAL_TEMPERATURE = 23.0;

        #region Private members
        private double _Uin;
        private double _Iin;
        private double _U_Range;
        private double _I_Range;
        private double _I_RangeCard = 1.0;
        private double _f = 50.0;
        private double _fi;
        private double _fc = 500000.0;
        private bool _singlePhase = true;
        private double _I_Amplifier_Shunt = 0.33;
        private double _timeInMonths_CT1 = 12;
        private double _timeInMonths_CT2 = 12;
        private double _timeInMonths_CT3 = 12;
        private BaseVoltageCurrentSensor _currentSensor;
        private BurdenResistor _burdenResistor;
        #endregion

        #region Props
        /// <summary>Voltage, DC value or RMS.</summary>
        public double Uin { get => _Uin; set => _Uin = value; }

        /// <summary>Current on the primary side, DC value or RMS.</summary>
        public double Iin { get => _Iin; set => _Iin = value; }

        public double U_Range { get => _U_Range; set => _U_Range = value; }

        /// <summary>Current range on the primary side.</summary>
        public double I_Range { get => _I_Range; set => _I_Range = value; }

        /// <summary>Current range of the card input.</summary>
        public double I_RangeCard { get => _I_RangeCard; set => _I_RangeCard = value; }

        /// <summary>Signal frequency in Hz; 0 means DC.</summary>
        public double F { get => _f; set => _f = value; }

        /// <summary>Phase angle between voltage and current in radians.</summary>
        public double Fi { get => _fi; set => _fi = value; }

        /// <summary>Bandwidth in Hz the current sensor's noise is taken at.</summary>
        public double Fc { get => _fc; set => _fc = value; }

        public bool SinglePhase { get => _singlePhase; set => _singlePhase = value; }

        public double I_Amplifier_Shunt { get => _I_Amplifier_Shunt; set => _I_Amplifier_Shunt = value; }

        /// <summary>Months since the current sensor of phase 1 was calibrated.</summary>
        public double TimeInMonths_CT1 { get => _timeInMonths_CT1; set => _timeInMonths_CT1 = value; }

        public double TimeInMonths_CT2 { get => _timeInMonths_CT2; set => _timeInMonths_CT2 = value; }

        public double TimeInMonths_CT3 { get => _timeInMonths_CT3; set => _timeInMonths_CT3 = value; }

        /// <summary>The current sensor, null when the card measures the current directly.</summary>
        public BaseVoltageCurrentSensor CurrentSensor { get => _currentSensor; set => _currentSensor = value; }

        /// <summary>The burden resistor of a GN610 current input, null without one.</summary>
        public BurdenResistor BurdenResistor { get => _burdenResistor; set => _burdenResistor = value; }

        private int Phases => _singlePhase ? 1 : 3;

        private double CurrentFactor
        {
            get
            {
                if (_currentSensor == null || double.IsNaN(_currentSensor.CurrentFactor) || _currentSensor.CurrentFactor == 0)
                    return 1.0;
                return _currentSensor.CurrentFactor;
            }
        }
        #endregion

        #region Ctor.
        public ACDCCalculator()
        {
        }
        #endregion

        /// <summary>
        /// Same order as the mechanical calculator: reset, input check, power, settings check,
        /// then uncertainty. Every error path raises OnCalculationFinished before returning false.
        /// </summary>
        public override bool Execute()
        {
            if (!base.Execute())
                return false;

            IncrProgress(5 * _progressStep);

            bool error = false;
            string msg = string.Empty;
            string title = string.Empty;
            OnInputSignalsComplete(this, ref error, ref msg, ref title);
            if (error)
            {
                OnCalculationFinished(this, error, msg, title);
                return false;
            }

            DoPowerCalculation();
            SetProgress(11);

            OnSettingsComplete(this, ref error, ref msg, ref title);
            if (error)
            {
                OnCalculationFinished(this, error, msg, title);
                return false;
            }
            SetProgress(22);
            title = string.Empty;
            error = !DoMUCalculation(ref msg, ref title);
            OnCalculationFinished(this, error, msg, title);
            return !error;
        }

        /// <summary>
        /// P = U * I * cos(Fi) per phase; at DC (Fi 0) that is U * I. The range uses the range
        /// values, which are peak values on AC, so their product is halved there.
        /// </summary>
        private void DoPowerCalculation()
        {
            P = Phases * _Uin * _Iin * Math.Cos(_fi);
            P_Range = Phases * _U_Range * _I_Range * (_f == 0 ? 1.0 : 0.5);
        }

        private bool DoMUCalculation(ref string msg, ref string title)
        {
            title = _f == 0 ? Properties.Resources.IDS_Title_DC_Uncertainty_Calcs : Properties.Resources.IDS_Title_AC_Uncertainty_Calcs;

            if (_selectedRecorderModel == RecorderModel.GN610 && _burdenResistor == null)
            {
                msg = Properties.Resources.IDS_DC_BurdenResistorHasNotBeenSelected;
                return false;
            }

            // Amplifier of the card, the same for every phase.
            MU_Amplifier amplifier = new MU_Amplifier(_selectedRecorderModel);
            amplifier.Uin = _Uin;
            amplifier.Iin = _Iin;
            amplifier.I_Amplifier_Shunt = _I_Amplifier_Shunt;
            amplifier.F = _f;
            amplifier.Fi = _fi;
            amplifier.P = P / Phases;
            amplifier.P_Range = P_Range / Phases;
            amplifier.DeltaT = GetDeltaT(CARD_NOMINAL_TEMPERATURE);
            amplifier.U_Range = _U_Range;
            amplifier.I_Range = _I_Range;
            amplifier.I_RangeCard = _I_RangeCard;
            amplifier.CurrentFactor = CurrentFactor;
            amplifier.BurdenResistor = _burdenResistor;
            string amplifierTitle = string.Empty;
            if (!amplifier.Calculate(ref msg, ref amplifierTitle))
                return false;
            double amplifierRel = _selectedRecorderModel == RecorderModel.GN610
                ? amplifier.Wp_GN610
                : MUHelper.SQRT(amplifier.PowerErrorRel, amplifier.VoltageErrorRel, amplifier.CurrentErrorRel);
            SetProgress(40);

            // Current sensor and burden resistor, per phase: each phase's sensor has its own age.
            double[] timesInMonths = _singlePhase
                ? new[] { _timeInMonths_CT1 }
                : new[] { _timeInMonths_CT1, _timeInMonths_CT2, _timeInMonths_CT3 };
            double sumStatSquares = 0;
            double sumSystematic = 0;
            foreach (double timeInMonths in timesInMonths)
            {
                double currentStat = 0;
                double currentSystematic = 0;
                if (_currentSensor != null)
                {
                    MU_CurrentSensor sensor = new MU_CurrentSensor(_currentSensor);
                    sensor.F = _f;
                    sensor.Fi = _fi;
                    sensor.Fc = _fc;
                    sensor.Iin = _Iin;
                    sensor.DeltaT = GetDeltaT(_currentSensor.NominalTemperature);
                    sensor.TimeInMonths_CT = timeInMonths;
                    string sensorTitle = string.Empty;
                    if (!sensor.Calculate(ref msg, ref sensorTitle))
                        return false;
                    currentStat = sensor.StatisticalErrorRel;
                    currentSystematic = sensor.SystematicErrorRel;
                }
                if (_burdenResistor != null)
                {
                    MU_BurdenResistor burden = new MU_BurdenResistor(_burdenResistor, _temperature_Min_K, _temperature_Max_K);
                    currentStat = burden.GetRel_VoltageDropUncertainty(currentStat);
                    currentSystematic = burden.GetRel_SystematicError(currentSystematic);
                }
                double phaseStat = MUHelper.SQRT(amplifierRel, currentStat);
                sumStatSquares += phaseStat * phaseStat;
                sumSystematic += Math.Abs(currentSystematic);
            }
            SetProgress(75);

            // Statistical part of one phase (quadratic mean over the phases); the phases are
            // independent, so three phases reduce it by sqrt(3). The systematic part is common.
            _P_Uncertainty_Rel_Stat = Math.Sqrt(sumStatSquares / timesInMonths.Length);
            _P_Uncertainty_Rel_Systematic = sumSystematic / timesInMonths.Length;
            _P_Uncertainty_Rel = MUHelper.SQRT(_P_Uncertainty_Rel_Systematic, _P_Uncertainty_Rel_Stat / Math.Sqrt(Phases));
            _P_Uncertainty_Abs = _P_Uncertainty_Rel * Math.Abs(P);

            SetProgress(100);
            return true;
        }
    }
}
