/*
 * Estimates the uncertainty that the recorder's amplifier adds to power, voltage and current
 * readings. Callers set inputs through properties (Uin, Iin, ranges, frequency, phase angle, shunt
 * value, CurrentFactor, burden resistor, DeltaT) and then call Calculate, which zeroes the error
 * outputs and dispatches on the recorder model given to the constructor. The GN310 path fills
 * PowerError, VoltageError, CurrentError and their relative forms; the GN610 path fills only
 * Wp_GN610 by combining six relative terms: gain error, drift and noise for both current and
 * voltage. Private helpers supply the frequency- and range-dependent coefficients.
 */
using System;

namespace Perception.Sheets.MU
{
    public class MU_Amplifier
    {
        #region private
        private double _Uin;
        private double _Iin;

        /// <summary>
        /// Fixed by the constructor; decides which branch Calculate runs.
        /// </summary>
        RecorderModel _selectedRecorderModel;

        /// <summary>
        /// The GN310 path changes its coefficients only when this equals 0.33 or 0.1 exactly; any
        /// other value keeps the default coefficients.
        /// </summary>
        double _I_Amplifier_Shunt = 0.33;

        /// <summary>
        /// Phase angle, passed directly to Math.Cos, so it is taken in radians.
        /// </summary>
        double _fi;

        double _f = 50;

        double _power;
        double _powerRange;
        /// <summary>
        /// Temperature difference that multiplies every per-degree drift term.
        /// </summary>
        double _deltaT = 12;


        double _U_Range;
        double _I_Range;


        /// <summary>
        /// Divides Iin to give the current through the burden resistor.
        /// </summary>
        double _currentFactor = 1.0;
        double _I_RangeCard = 1.0;

        private double _powerError,_voltageError,_currentError;
        private double _powerErrorRel, _voltageErrorRel, _currentErrorRel;

        private BurdenResistor _burdenResistor;
        #endregion

        /// <summary>
        /// Diagnostic dump of inputs and outputs, one per line.
        /// </summary>
        public override string ToString()
        {
            return "MU_Amplifier calculator" + Environment.NewLine +
                string.Format(" Model = {0}", _selectedRecorderModel) + Environment.NewLine +
                string.Format(" U_Range = {0}", _U_Range) + Environment.NewLine +
                string.Format(" I_Range = {0}", _I_Range) + Environment.NewLine +
                string.Format(" U_Range = {0}", _U_Range) + Environment.NewLine +
                string.Format(" F = {0} Hz", _f) + Environment.NewLine +
                string.Format(" Fi = {0}", _fi) + Environment.NewLine +
                string.Format(" P = {0}", _power) + Environment.NewLine +
                string.Format(" Uin = {0}", _Uin) + Environment.NewLine +
                string.Format(" Iin = {0}", _Iin) + Environment.NewLine +
                string.Format(" DeltaT = {0}", _deltaT) + Environment.NewLine +
                string.Format(" I_Amplifier_Shunt = {0}", _I_Amplifier_Shunt) + Environment.NewLine +
                string.Format(" CurrentFactor = {0}", _currentFactor) + Environment.NewLine +
                string.Format(" I_RangeCard = {0}", _I_RangeCard) + Environment.NewLine +
                string.Format(" PowerError = {0}", _powerError) + Environment.NewLine +
                string.Format(" VoltageError = {0}", _voltageError) + Environment.NewLine +
                string.Format(" CurrentError = {0}", _currentError) + Environment.NewLine +
                string.Format(" PowerErrorRel = {0}", _powerErrorRel) + Environment.NewLine +
                string.Format(" VoltageErrorRel = {0}", _voltageErrorRel) + Environment.NewLine +
                string.Format(" CurrentErrorRel = {0}", _currentErrorRel);
        }

        #region Props.

        public double Uin
        {
            get { return _Uin; }
            set { _Uin = value; }
        }

        public double Iin
        {
            get { return _Iin; }
            set { _Iin = value; }
        }

        public double I_Amplifier_Shunt
        {
            get { return _I_Amplifier_Shunt; }
            set { _I_Amplifier_Shunt = value; }
        }

        public RecorderModel SelectedRecorderModel
        {
            get { return _selectedRecorderModel; }
            set { _selectedRecorderModel = value; }
        }
        public double F
        {
            get { return _f; }
            set { _f = value; }
        }

        public double Fi
        {
            get { return _fi; }
            set { _fi = value; }
        }

        public double P
        {
            get { return _power; }
            set { _power = value; }
        }

        public double P_Range
        {
            get { return _powerRange; }
            set { _powerRange = value; }
        }

        public double DeltaT
        {
            get { return _deltaT; }
            set { _deltaT = value; }
        }

        public double U_Range
        {
            get { return _U_Range; }
            set { _U_Range = value; }
        }

        public double I_Range
        {
            get { return _I_Range; }
            set { _I_Range = value; }
        }

        public double CurrentFactor
        {
            get { return _currentFactor; }
            set { _currentFactor = value; }
        }

        public double I_RangeCard
        {
            get { return _I_RangeCard; }
            set { _I_RangeCard = value; }
        }

        public double PowerError
        {
            get { return _powerError; }
        }

        public double VoltageError
        {
            get { return _voltageError; }
        }

        public double CurrentError
        {
            get { return _currentError; }
        }

        public double PowerErrorRel
        {
            get { return _powerErrorRel; }
        }

        public double VoltageErrorRel
        {
            get { return _voltageErrorRel; }
        }

        public double CurrentErrorRel
        {
            get { return _currentErrorRel; }
        }

        public BurdenResistor BurdenResistor
        {
            get { return _burdenResistor; }
            set { _burdenResistor = value; }
        }

        /// <summary>
        /// Only GN610Calculations writes this; the reset in Calculate does not touch it, so it
        /// keeps the value from the last GN610 run.
        /// </summary>
        double _wp_GN610;
        public double Wp_GN610
        {
            get { return _wp_GN610; }
        }
        #endregion

        public MU_Amplifier(RecorderModel model)
        {
            _selectedRecorderModel = model;
        }

        /// <summary>
        /// An empty title gets the default resource; msg is written only for an unsupported model,
        /// which returns false with all error outputs still zero.
        /// </summary>
        public bool Calculate(ref string msg, ref string title)
        {
            if (string.IsNullOrEmpty(title))
                title = Perception.Sheets.MU.Properties.Resources.IDS_MU_Amplifier_Calculation;

            //Reset
            _powerError = 0;
            _voltageError = 0;
            _currentError = 0;
            _powerErrorRel = 0;
            _voltageErrorRel = 0;
            _currentErrorRel = 0;

            //Depednt on selected recorder
            switch (_selectedRecorderModel)
            {
                case RecorderModel.GN310:
                    GN310Calculations();
                    break;//case RecorderModel.GN310:
                case RecorderModel.GN610:
                    GN610Calculations();
                    break;//case RecorderModel.GN610:
                default:
                    msg = "Unsupported Recorder model";
                    return false;

            }
            return true;
        }


        private void GN610Calculations()
        {
            // Burden current from the measured current, and the voltage across the burden
            // (resistance × current) that the current channel actually sees; a BurdenResistor must
            // be assigned first.
            double _I_burden = Iin / CurrentFactor;
            double _I_Burden_Amp = _I_burden * Math.Sqrt(2);

            double _RBurdenCheck = _burdenResistor.Resistance;
            // R burden resistor * Izm

            double _R_In = _burdenResistor.Resistance * _I_burden;

            double rangeCurr = I_RangeCard;
            double rangeVolt = U_Range;
            double _U_In = rangeVolt * (rangeCurr / _burdenResistor.Resistance) / (1.0 / CurrentFactor);
            
            // Current ---------------------------------------------
            // Uncertainty of measurement of the time-average value of a full-gamut signal.

            double amplifierReading, rangeError;
            // Current channel gain error: the percentage reading error applies to the burden
            // voltage and the range error to the card range, each divided by 100 and weighted by
            // Distribution.Rectangular, and the SQRT result is divided by the burden voltage to
            // become relative. Example: card range 1 at 50 Hz falls in the middle band, giving
            // reading 0.01 and range 0.06.
            getGN610FreqAmplifierError(rangeCurr, _f, out amplifierReading, out rangeError);
            double I_Error_Ampl_Reading = amplifierReading * Distribution.Rectangular * _R_In / 100.0;
            double I_Error_I_Rn = rangeError * Distribution.Rectangular * rangeCurr / 100.0;
            double I_Error = MUHelper.SQRT(I_Error_Ampl_Reading, I_Error_I_Rn, 0, 0, 0, 0) / _R_In;

            
            // Same for the voltage channel, with Uin as reading and U_Range as range; the result
            // is relative to Uin.
            getGN610FreqAmplifierError(rangeVolt, _f, out amplifierReading, out rangeError);
            double U_Error_Ampl_Reading = amplifierReading * Distribution.Rectangular * Uin / 100.0;
            double U_Error_U_Rn = rangeError * Distribution.Rectangular * U_Range / 100.0;
            double U_Error = MUHelper.SQRT(U_Error_Ampl_Reading, U_Error_U_Rn, 0, 0, 0, 0) / Uin;
           
            // Current -------
            // Uncertainty of the measurement of the driftin the input signal determined for a period of time At
            double _uc = 35;
            // Drift terms scale a coefficient by the signal, Distribution.Rectangular, DeltaT and
            // 1e-6, and are made relative by dividing by the reading; the range coefficient comes
            // from GetGN610DriftRange.
            double Id_Range = GetGN610DriftRange(rangeCurr);
            double Id_I_Reading = _uc * _R_In * Distribution.Rectangular * _deltaT * 1e-6;
            double Id_I_Rn = Id_Range * rangeCurr * Distribution.Rectangular * _deltaT * 1e-6;
            double Id_I = MUHelper.SQRT(Id_I_Reading, Id_I_Rn, 0, 0, 0, 0) / _R_In;

            double Ud_U_Reading = _uc * Uin * Distribution.Rectangular * _deltaT * 1e-6;
            double Ud_U_Rn = GetGN610DriftRange(rangeVolt) * rangeVolt * Distribution.Rectangular * _deltaT * 1e-6;
            double Ud_U = MUHelper.SQRT(Ud_U_Reading, Ud_U_Rn, 0, 0, 0, 0) / Uin;

            // Current -------
            // Uncertainty of the measurement of the RMS noise in input signal

            double IN_Noise = GetGN610RMSNoise(rangeCurr) * Distribution.Rectangular * rangeCurr / _R_In;
            // Noise terms, here and for the current channel above, take the range-dependent noise
            // figure times the range, made relative to the reading.
            double UN_Noise = GetGN610RMSNoise(rangeVolt) * Distribution.Rectangular * rangeVolt / Uin;

            // All six relative contributions combined into one relative power figure.
            _wp_GN610 = MUHelper.SQRT(I_Error, U_Error, Id_I, Ud_U, IN_Noise, UN_Noise);
        }

        /// <summary>
        /// GN310 coefficients start at defaults; the shunt value and frequency then select the
        /// reading and range terms for power.
        /// </summary>
        private void GN310Calculations()
        {
            #region GLOBALS
            double I_Amp_I_Reading_FreqLo = 0;
            double I_Amp_I_Reading = 0;
            double I_Amp_I_Rn = 0;
            double U_Amp_U_Reading = 25;
            double U_Amp_U_Rn = 30;
            double IAmp_I_Reading = 25;
            double IAmp_I_Rn = 20;
            double IAmp_Rn = 15;
            #endregion
            #region Power
            // Exact double comparison; for any other shunt value IAmp_I_Reading stays 25 and the
            // low-frequency reading starts at 0.
            if (_I_Amplifier_Shunt == 0.33)
            {
                IAmp_I_Reading = 25;
                I_Amp_I_Reading_FreqLo = 0.015;
            }
            else if (_I_Amplifier_Shunt == 0.1)
            {
                IAmp_I_Reading = 110;
                I_Amp_I_Reading_FreqLo = 0.02;
            }
            // Adds the frequency-dependent part to the low-frequency reading coefficient.
            I_Amp_I_Reading_FreqLo = getGN310FreqAmplifierReading(I_Amp_I_Reading_FreqLo, _f);

            // Cosine is rounded to two decimals before the 0.5 comparison below.
            double cosFi = Math.Round(Math.Cos(_fi), 2);

            // At DC the terms depend only on the shunt; a shunt other than 0.33 or 0.1 leaves both
            // at zero.
            if (_f == 0)
            {
                if (_I_Amplifier_Shunt == 0.33)
                {
                    I_Amp_I_Reading = 0.02;
                    I_Amp_I_Rn = 0.0025;
                }
                else if (_I_Amplifier_Shunt == 0.1)
                {
                    I_Amp_I_Reading = 0.04;
                    I_Amp_I_Rn = 0.0025;
                }
            }
            else
            {
                // For AC, a 0.33 shunt with f < 1 or cos φ above 0.5 uses 0.02, everything else
                // 0.04; the range term is nonzero only below 1 Hz. Example: 50 Hz and φ = 0 give
                // cos 1.00, so 0.02 with a zero range term.
                if (I_Amplifier_Shunt == 0.33 && ((_f < 1) || (0.5 < cosFi)))
                {
                    I_Amp_I_Reading = 0.02;
                    if (_f < 1) I_Amp_I_Rn = 0.0025;
                }
                else
                {
                    I_Amp_I_Reading = 0.04;
                    if (_f < 1) I_Amp_I_Rn = 0.0025;
                }
            }

            // First term scales power by the frequency-adjusted reading percentage; second adds
            // the fixed range term to P_Range times the reading percentage. The relative error is
            // divided by P.
            double powerSquare_1 = _power * I_Amp_I_Reading_FreqLo * Distribution.Rectangular / 100;
            double powerSquare_2 = Distribution.Rectangular * (I_Amp_I_Rn + _powerRange * I_Amp_I_Reading / 100);

            _powerError = MUHelper.SQRT(powerSquare_1, powerSquare_2, 0, 0, 0, 0);

            _powerErrorRel = _powerError / _power;

            #endregion
            #region Voltage
            // Voltage drift: 25 per unit of reading and 30 per unit of range, each times DeltaT
            // and 1e-6.
            double voltageSquare_1 = U_Amp_U_Reading * Uin * Distribution.Rectangular * _deltaT * 0.000001;
            double voltageSquare_2 = U_Amp_U_Rn * _U_Range * Distribution.Rectangular * _deltaT * 0.000001;

            _voltageError = MUHelper.SQRT(voltageSquare_1, voltageSquare_2, 0, 0, 0, 0);
            _voltageErrorRel = _voltageError / Uin;

            #endregion
            #region Current

            // Current drift uses the burden current; the second term adds IAmp_Rn independent of
            // the card range.
            double I_burden_RMS = Iin / CurrentFactor;

            double currentSquare_1 = IAmp_I_Reading * I_burden_RMS * Distribution.Rectangular * _deltaT * 0.000001;
            double currentSquare_2 = (IAmp_I_Rn * I_RangeCard + IAmp_Rn) * DeltaT * Distribution.Rectangular * 0.000001;

            _currentError = MUHelper.SQRT(currentSquare_1, currentSquare_2, 0, 0, 0, 0);
            _currentErrorRel = _currentError / I_burden_RMS;

            #endregion

        }

        /// <summary>
        /// Returns Drift Range ( datasheet GN610 (uV/C)/V) )
        /// </summary>
        /// <param name="U"></param>
        /// <returns></returns>
        private double GetGN610DriftRange(double U)
        {
            // Example: U = 10 gives 51; the value falls toward 50 as the range grows, and U = 0
            // gives infinity.
            return (50 + 10 / U);
        }

        /// <summary>
        /// Returns RMS noise (datasheet GN610 (mV)/V) )
        /// </summary>
        /// <param name="U"></param>
        private double GetGN610RMSNoise(double U)
        {
            // Example: U = 1 gives 0.00037.
            return (0.3 * 1E-3 + 0.07 * 1e-3 / U);
        }

        /// <summary>
        /// Returns the coefficient plus a band-dependent addition; DC, 0 &lt; f ≤ 1 Hz and f above
        /// 500 kHz return it unchanged. Example: 0.015 at 50 Hz becomes 0.017; at 300 kHz the
        /// addition is 2 + 0.04 × 100 = 6.
        /// </summary>
        private double getGN310FreqAmplifierReading(double amplifierReading, double frequency)
        {
            if (frequency == 0)
            {
                return amplifierReading;
            }
            else if (frequency > 1 && frequency <= 25 * 1000)
            {
                amplifierReading = amplifierReading + 0.04 * frequency / 1000.0;
            }
            else if (frequency > 25 * 1000 && frequency <= 100 * 1000)
            {
                amplifierReading += 1.0;
            }
            else if (frequency > 100 * 1000 && frequency <= 200 * 1000)
            {
                amplifierReading += 0.01 * frequency / 1000.0;
            }
            else if (frequency > 200 * 1000 && frequency <= 500 * 1000)
            {
                amplifierReading = amplifierReading + 2 + 0.04 * (frequency / 1000.0 - 200);
            }
            return amplifierReading;
        }

        /// <summary>
        /// Three range bands (below 0.2, below 10, 10 and up), each split by frequency; a negative
        /// range uses its magnitude. Both outputs start NaN, so DC with range 0 leaves rangeError
        /// NaN. Example: range 1 at 100 kHz gives reading 0.009 × 100 − 0.17 = 0.73 and range 0.06.
        /// </summary>
        private void getGN610FreqAmplifierError(double range, double frequency, out double readingError, out double rangeError)
        {
            readingError = double.NaN;
            rangeError = double.NaN;
            range = Math.Abs(range);
            if (range < 0.2)
            {
                if (frequency == 0)
                {
                    readingError = 0.1;
                    if (range != 0)
                    {
                        rangeError = 0.02 + 0.06 / range;
                    }
                }
                else if (frequency <= 20 * 1000)
                {
                    readingError = 0.01;
                    rangeError = 0.06;
                }
                else if (frequency <= 200 * 1000)
                {
                    readingError = 0.012 * frequency / 1000.0 - 0.23;
                    rangeError = 0.06;
                }
                else
                {
                    readingError = 0.035 * frequency / 1000.0 - 4.83;
                    rangeError = 0.06;
                }
            }
            else if (range < 10)
            {
                if (frequency == 0)
                {
                    readingError = 0.1;
                    if (range != 0)
                    {
                        rangeError = 0.02 + 0.06 / range;
                    }
                }
                else if (frequency <= 20 * 1000)
                {
                    readingError = 0.01;
                    rangeError = 0.06;
                }
                else if (frequency <= 200 * 1000)
                {
                    readingError = 0.009 * frequency / 1000.0 - 0.17;
                    rangeError = 0.06;
                }
                else
                {
                    readingError = 0.035 * frequency / 1000.0 - 5.37;
                    rangeError = 0.06;
                }
            }
            else
            {
                if (frequency == 0)
                {
                    readingError = 0.1;
                    if (range != 0)
                    {
                        rangeError = 0.02 + 0.06 / range;
                    }
                }
                else if (frequency <= 1 * 1000)
                {
                    readingError = 0.01;
                    rangeError = 0.06;
                }
                else if (frequency <= 200 * 1000)
                {
                    // Logarithmic band: 10 kHz gives 0.01 + 1.5 × log10(10) = 1.51.
                    readingError = 0.01 + 1.5 * Math.Log10(frequency / 1000.0);
                    rangeError = 0.06;
                }
                else
                {
                    readingError = 0.035 * frequency / 1000.0 - 3.54;
                    rangeError = 0.06;
                }
            }
        }
    }
}
