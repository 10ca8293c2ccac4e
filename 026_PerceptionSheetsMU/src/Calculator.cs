/*
 * Holds the power result P, its range and its absolute, relative, systematic and statistical
 * uncertainties, plus temperature limits and progress counters; every output starts as NaN,
 * meaning "not calculated". Reset clears the outputs to NaN, optionally raises OnResetOutputs,
 * then moves progress back to its minimum; the base Execute does nothing but Reset(true) and
 * return true, so an override calls it first and then fills the fields itself. The protected On...
 * methods forward to the internal events only when a handler is attached, and the input-signals
 * and settings events pass error, message and title by ref so a subscriber can veto a run and
 * supply the text. GetDeltaT turns a nominal temperature into the larger distance to the two
 * temperature limits.
 */
using System;

//Namespaces for 'Team' System
using Perception;
using Perception.Interfaces;


namespace Perception.Sheets.MU
{
    public class Calculator
    {
        #region Def.
        internal delegate void ProgressEvenHandler(object sender, int prgbrValue);
        /// <summary>
        /// The ref parameters let a subscriber set error, msg and title, which the raising code
        /// reads back after the call returns.
        /// </summary>
        internal delegate void InputSignalsCompleteEvenHandler(object sender, ref bool error, ref string msg, ref string title);
        internal delegate void CalculationFinishedEvenHandler(object sender, bool error, string msg, string title);
        #endregion
        #region Events
        internal event ProgressEvenHandler onProgressChanged;
        internal event InputSignalsCompleteEvenHandler onInputSignalsComplete;
        internal event CalculationFinishedEvenHandler onCalculationFinished;
        internal event InputSignalsCompleteEvenHandler onSettingsComplete;
        internal event System.EventHandler OnResetOutputs;
        #endregion
        #region Protected members
        protected int _progressMin;
        protected int _progressValue;

        //Calc. conditions
        protected double _temperature_Min_K = 293.15; // 20 Deg C
        protected double _temperature_Max_K = 303.15; // 30 Deg C
        protected int _progressStep = 1;
        protected int _progressMax = 100;

        protected RecorderModel _selectedRecorderModel;

        /// <summary>
        /// NaN marks a result that has not been calculated yet; Reset puts every output back to
        /// NaN.
        /// </summary>
        protected double _P = double.NaN;
        protected double _P_Range = double.NaN;
        protected double _P_Uncertainty_Abs = double.NaN;
        protected double _P_Uncertainty_Rel = double.NaN;
        /// <summary>
        /// The systematic and statistical parts are what the efficiency calculators copy in their
        /// SetParams, so a subclass must set both for efficiency uncertainty to be meaningful.
        /// </summary>
        protected double _P_Uncertainty_Rel_Systematic = double.NaN;
        protected double _P_Uncertainty_Rel_Stat = double.NaN;
        #endregion
        #region Props
        public double P_Uncertainty_Rel_Systematic
        {
            get
            {
                return _P_Uncertainty_Rel_Systematic;
            }
        }

        public double P_Uncertainty_Rel_Stat
        {
            get
            {
                return _P_Uncertainty_Rel_Stat;
            }
        }

        public double Temperature_Min_K
        {
            get { return _temperature_Min_K; }
            set { _temperature_Min_K = value; }
        }

        public double Temperature_Max_K
        {
            get { return _temperature_Max_K; }
            set { _temperature_Max_K = value; }
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set { _progressValue = value; }
        }

        public int ProgressMax
        {
            get { return _progressMax; }
            set { _progressMax = value; }
        }

        public int ProgressMin
        {
            get { return _progressMin; }
            set { _progressMin = value; }
        }

        public int ProgressStep
        {
            get { return _progressStep; }
            set { _progressStep = value; }
        }

        public double P { get => _P; set => _P = value; }
        public double P_Range { get => _P_Range; set => _P_Range = value; }

        public RecorderModel SelectedRecorderModel
        {
            get { return _selectedRecorderModel; }
            set { _selectedRecorderModel = value; }
        }

        public double P_Uncertainty_Abs { get => _P_Uncertainty_Abs; set => _P_Uncertainty_Abs = value; }
        public double P_Uncertainty_Rel { get => _P_Uncertainty_Rel;  set => _P_Uncertainty_Rel = value; }
        #endregion
        #region Ctor.
        public Calculator()
        {
        }
        #endregion
        #region Protected
        /// <summary>
        /// Stores an absolute progress value and reports that same value to listeners.
        /// </summary>
        protected virtual void SetProgress(int prgValue)
        {
            _progressValue = prgValue;
            if (onProgressChanged != null)
                onProgressChanged(this, prgValue);
        }

        /// <summary>
        /// Adds to the stored value; listeners receive the accumulated total, not the increment.
        /// </summary>
        protected virtual void IncrProgress(int prgValueIncr)
        {
            _progressValue += prgValueIncr;
            if (onProgressChanged != null)
                onProgressChanged(this, _progressValue);
        }

        protected virtual void OnInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            if (onInputSignalsComplete != null)
                onInputSignalsComplete(sender, ref error, ref msg, ref title);
        }

        protected virtual void OnCalculationFinished(object sender, bool error, string msg, string title)
        {
            if (onCalculationFinished != null)
                onCalculationFinished(sender, error, msg, title);
        }

        protected virtual void OnSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            if (onSettingsComplete != null)
                onSettingsComplete(sender, ref error, ref msg, ref title);
        }
        #endregion
        #region Public
        /// <summary>
        /// Only output values are cleared; temperature limits, progress settings and the selected
        /// model survive. With raiseEvent false the reset is silent, but SetProgress still fires
        /// onProgressChanged.
        /// </summary>
        public virtual void Reset(bool raiseEvent = true)
        {
            _P = double.NaN;
            _P_Range = double.NaN;
            _P_Uncertainty_Abs = double.NaN;
            _P_Uncertainty_Rel = _P_Uncertainty_Rel_Systematic = _P_Uncertainty_Rel_Stat = double.NaN;

            if (raiseEvent)
            {
                OnResetOutputs?.Invoke(this, new System.EventArgs());
            }

            SetProgress(_progressMin);
        }

        /// <summary>
        /// Returns Delta T at nominal temp (CELSIUS)
        /// </summary>
        /// <returns></returns>
        public double GetDeltaT(double nominalTemperature)
        {
            // Celsius to Kelvin, then the larger distance to either limit is returned; the initial
            // 12 is always overwritten. Example with the default limits: 22 °C gives 295.15 K, 8 K
            // from the max and 2 K from the min, so 8 is returned; on a tie the max branch is
            // taken, which gives the same value.
            double _temp = nominalTemperature + 273.15; // to Kelvins
            double _dt = 12;
            if (Math.Abs(_temp - _temperature_Max_K) >= Math.Abs(_temp - _temperature_Min_K))
            {
                _dt = Math.Abs(_temp - _temperature_Max_K);
            }
            else
            {
                _dt = Math.Abs(_temp - _temperature_Min_K);
            }
            return _dt;
        }

        /// <summary>
        /// Overrides call this first and stop if it returns false.
        /// </summary>
        public virtual bool Execute()
        {
            Reset(true);
            return true;
        }
        #endregion
    }
}
