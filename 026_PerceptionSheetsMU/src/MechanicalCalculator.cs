/*
 * Computes mechanical power from torque M and speed n as P = 2π/60 · M · n, and its uncertainty.
 * Execute runs in a fixed order: base reset, a progress step, clearing the result arrays, the
 * input-signals event (a handler may abort), the power formula, the settings event (a handler may
 * abort), then DoMUCalculation. That method feeds shared inputs into torque-sensor,
 * mechanical-amplifier and optional speed-sensor models and combines their relative uncertainties.
 * Results go into the base fields and three 4-element arrays indexed by the RESULT_ constants, and
 * every exit after the first event reports through onCalculationFinished.
 */
using System;

//Namespaces for 'Team' System
using Perception.Interfaces;


using Perception;
namespace Perception.Sheets.MU
{
    public class MechanicalCalculator : Calculator
    {
        
        #region Results
        /// <summary>
        /// Slot positions within each of the three result arrays.
        /// </summary>
        internal const int RESULT_VALUE = 0;
        internal const int RESULT_RANGE = 1;
        internal const int RESULT_UNCERTAINTY_ABS = 2;
        internal const int RESULT_UNCERTAINTY_REL = 3;
        #endregion

        #region Private members
        double _m;
        double _m_nom;
        double _m_RangeMax;
        double _m_RangeMin;
        double _n;
        double _n_nom;
        /// <summary>
        /// Defaults handed on to the sub-models unless changed through the properties.
        /// </summary>
        double _irregStress = 10.0;
        double _freqTorque = 60000.0;
        int _mechanicalSpeedIncrements = 1024;
        TorqueSensor _torqueSensor;
        double _measuringTime;
        /// <summary>
        /// Each array holds exactly four slots; the properties hand out the same instances, and
        /// ResetArr zeroes them in place, so a caller holding an array sees later updates.
        /// </summary>
        double[] _torqueResults = new double[4];
        double[] _speedResults = new double[4];
        double[] _powerResults = new double[4];
        #endregion

        #region Props
        public double M
        {
            get { return _m; }
            set { _m = value; }
        }

        public double n
        {
            get { return _n; }
            set { _n = value; }
        }

        public double M_RangeMax
        {
            get { return _m_RangeMax; }
            set { _m_RangeMax = value; }
        }

        public double M_RangeMin
        {
            get { return _m_RangeMin; }
            set { _m_RangeMin = value; }
        }

        public TorqueSensor TorqueSensor
        {
            get { return _torqueSensor; }
            set { _torqueSensor = value; }
        }

        public double Mnom
        {
            get { return _m_nom; }
            set { _m_nom = value; }
        }

        public double Nnom
        {
            get { return _n_nom; }
            set { _n_nom = value; }
        }

        public int MechanicalSpeedIncrements
        {
            get { return _mechanicalSpeedIncrements; }
            set { _mechanicalSpeedIncrements = value; }
        }

        public double FreqTorque
        {
            get { return _freqTorque; }
            set { _freqTorque = value; }
        }

        public double MeasuringTime
        {
            get { return _measuringTime; }
            set { _measuringTime = value; }
        }

        public double IrregStress
        {
            get { return _irregStress; }
            set { _irregStress = value; }
        }

        public double[] TorqueResults
        {
            get { return _torqueResults; }
        }

        public double[] SpeedResults
        {
            get { return _speedResults; }
        }

        public double[] PowerResults
        {
            get { return _powerResults; }
        }
        #endregion

        #region Ctor.
        public MechanicalCalculator()
        {

        }
        #endregion
        #region Public
        public override void Reset(bool raiseEvent = true)
        {
            base.Reset(raiseEvent);
        }
        #endregion
        #region Private
        private void DoPowerCalculation()
        {
            // 2π/60 turns a per-minute speed into angular speed; example M = 10, n = 1500 gives
            // about 1570.8.
            P = 2.0 * Math.PI / 60.0 * M * n;
        }

        /// <summary>
        /// These overrides only forward to the base raisers.
        /// </summary>
        protected override void OnInputSignalsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            base.OnInputSignalsComplete(sender, ref error, ref msg, ref title);
        }

        protected override void OnCalculationFinished(object sender, bool error, string msg, string title)
        {
            base.OnCalculationFinished(sender, error, msg, title);
        }

        protected override void OnSettingsComplete(object sender, ref bool error, ref string msg, ref string title)
        {
            base.OnSettingsComplete(sender, ref error, ref msg, ref title);
        }

        private void ResetResults()
        {
            ResetArr(_torqueResults);
            ResetArr(_speedResults);
            ResetArr(_powerResults);
        }

        private void ResetArr(double[] aArr)
        {
            for (int i = 0; i < aArr.Length; i++)
            {
                aArr[i] = 0.0;
            }
        }
        #endregion

        public override bool Execute()
        {
            if (!base.Execute())
                return false;

            // Reset has just set progress to the minimum; this advances it by five steps.
            IncrProgress(5 * _progressStep);

            ResetResults();


            bool mError = false;
            string mMsg = string.Empty;
            string mTitle = string.Empty;
            // P is computed only after this event, from whatever M and n hold once the handlers
            // return.
            OnInputSignalsComplete(this, ref mError, ref mMsg, ref mTitle);
            if (mError)
            {
                OnCalculationFinished(this, mError, mMsg, mTitle);
                return false;
            }

            DoPowerCalculation();
            // Fixed progress marks; DoMUCalculation continues with 50, 60, 75 and 100.
            SetProgress(11);

            OnSettingsComplete(this, ref mError, ref mMsg, ref mTitle);
            if (mError)
            {
                OnCalculationFinished(this, mError, mMsg, mTitle);
                return false;
            }
            SetProgress(22);
            // The same msg and title variables carry through every stage to the final event.
            mError = !DoMUCalculation(ref mMsg, ref mTitle);
            OnCalculationFinished(this, mError, mMsg, mTitle);
            return !mError;
        }

        private bool DoMUCalculation(ref string msg, ref string title)
        {
            // Title is set first, so every failure below reports under it.
            title = Perception.Sheets.MU.Properties.Resources.IDS_MECH_Mechanical_Unc_calc;
            // Without a sensor nothing can be computed, so a message is set and false returned.
            if (_torqueSensor == null || _torqueSensor == null)
            {
                msg = Perception.Sheets.MU.Properties.Resources.IDS_SPEED_SENSOR_MU_UnknownSensorType;
                return false;
            }

            // DeltaT comes from the sensor's nominal temperature in Celsius measured against this
            // calculator's limits.
            double _dt = GetDeltaT(_torqueSensor.NominalTemperature);

            MU_TorqueSensor muTorq = new MU_TorqueSensor(_torqueSensor);
            muTorq.M = _m;
            muTorq.Mnom = _m_nom;
            muTorq.n = _n;
            muTorq.Nnom = _n_nom;
            muTorq.IrregStress = _irregStress;
            muTorq.M_RangeMin = _m_RangeMin;
            muTorq.M_RangeMax = _m_RangeMax;
            muTorq.DeltaT = _dt;
            // Any sub-model failure returns its own msg and leaves progress where it was.
            if (!muTorq.Calculate(ref msg, ref title))
            {
                return false;
            }

            SetProgress(50);

            MU_MechanicalAmplifier muMech = new MU_MechanicalAmplifier(_selectedRecorderModel);
            muMech.M = _m;
            muMech.n = _n;
            muMech.Mnom = _m_nom;
            muMech.Nnom = _n_nom;
            muMech.FreqTorque = _freqTorque;
            muMech.MechanicalSpeedIncrements = _mechanicalSpeedIncrements;
            muMech.MeasuringTime = _measuringTime;
            if (!muMech.Calculate(ref msg, ref title))
            {
                return false;
            }
            SetProgress(60);

            // Without the speed option the speed sensor contributes zero.
            double _uncSpeedSensorRel = 0;
            if (_torqueSensor.SpeedOption)
            {
                MU_SpeedSensor muSpeedSensor = new MU_SpeedSensor(_torqueSensor);
                muSpeedSensor.n = _n;
                muSpeedSensor.Mnom = _m_nom;
                muSpeedSensor.Nnom = _n_nom;
                muSpeedSensor.MechanicalSpeedIncrements = _mechanicalSpeedIncrements;
                if (!muSpeedSensor.Calculate(ref msg, ref title))
                {
                    return false;
                }
                double _uncSpeedSensorAbs = muSpeedSensor.Uncertainty;
                _uncSpeedSensorRel = muSpeedSensor.UncertaintyRel;
            }

            SetProgress(75);
            // Torque and speed relative uncertainties are each combined through SQRT, then those
            // two combined give the power's relative uncertainty.
            double _wm = MUHelper.SQRT(muMech.UncertaintyTorqueRel, muTorq.UncertaintyRel, 0, 0, 0, 0);
            double _m_abs = _wm * M;

            double _wn = MUHelper.SQRT(muMech.UncertaintySpeedRel, _uncSpeedSensorRel, 0, 0, 0, 0);
            double _n_abs = _wn * n;
            _P_Uncertainty_Rel = MUHelper.SQRT(_wm, _wn, 0, 0, 0, 0);

            
            // The whole power uncertainty counts as statistical with no systematic part, which is
            // how the efficiency calculators will treat it.
            _P_Uncertainty_Rel_Stat = _P_Uncertainty_Rel;
            _P_Uncertainty_Rel_Systematic = 0;

            _P_Uncertainty_Abs = _P_Uncertainty_Rel * P;
            // Range uses the nominal torque and speed, not the measured ones.
            P_Range = 2.0 * Math.PI / 60.0 * _m_nom * _n_nom;

            // Each array gets value, nominal range, absolute and relative uncertainty.
            _torqueResults[RESULT_VALUE] = M;
            _torqueResults[RESULT_RANGE] = Mnom;
            _torqueResults[RESULT_UNCERTAINTY_ABS] = _m_abs;
            _torqueResults[RESULT_UNCERTAINTY_REL] = _wm;

            _speedResults[RESULT_VALUE] = n;
            _speedResults[RESULT_RANGE] = Nnom;
            _speedResults[RESULT_UNCERTAINTY_ABS] = _n_abs;
            _speedResults[RESULT_UNCERTAINTY_REL] = _wn;

            _powerResults[RESULT_VALUE] = P;
            _powerResults[RESULT_RANGE] = P_Range;
            _powerResults[RESULT_UNCERTAINTY_ABS] = P_Uncertainty_Abs;
            _powerResults[RESULT_UNCERTAINTY_REL] = P_Uncertainty_Rel;

            SetProgress(100);
            return true;
        }
    }
}
