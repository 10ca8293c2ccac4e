/*
 * Computes efficiency as the ratio of two power values and combines their relative uncertainties.
 * The inputs sit in protected fields that subclass SetParams methods copy from CalculatorIn and
 * CalculatorOut; Execute itself never reads those calculators. Execute clears old results, rejects
 * NaN or opposite-sign powers, records the energy-flow direction, treats the larger magnitude as
 * the input so the ratio stays at or below one, and derives relative and absolute uncertainty
 * through MUHelper.SQRT.
 */
using System;

//Namespaces for 'Team' System

namespace Perception.Sheets.MU
{
    public class EfficiencyCalculator
    {
        #region Props
        /// <summary>
        /// Source calculators; only the subclasses' SetParams read them, so they must be set before
        /// SetParams is called.
        /// </summary>
        public Calculator CalculatorIn
        {
            get { return _calculatorIn; }
            set { _calculatorIn = value; }
        }

        public Calculator CalculatorOut
        {
            get { return _calculatorOut; }
            set { _calculatorOut = value; }
        }

        public double Pin
        {
            get { return _pin_input; }
            set { _pin_input = value; }
        }

        public double Pout
        {
            get { return _pout_input; }
            set { _pout_input = value; }
        }

        public double Efficiency { get => _efficiency; }
        public double Efficiency_Uncertainty_Abs { get => _efficiency_Uncertainty_Abs; }
        public double Efficiency_Uncertainty_Rel { get => _efficiency_Uncertainty_Rel; }

        public EnergyFlow EnergyFlowDirection
        {
            get { return _energyFlowDirection; }
        }
        #endregion
        #region Protected members
        /// <summary>
        /// Raw powers as supplied; _pin and _pout below are the reordered pair actually used in the
        /// ratio.
        /// </summary>
        protected double _pin_input = double.NaN;
        protected double _pout_input = double.NaN;
        protected double _efficiency = double.NaN;
        protected double _efficiency_Uncertainty_Abs = double.NaN;
        protected double _efficiency_Uncertainty_Rel = double.NaN;
        protected double _pin = double.NaN;
        protected double _pout = double.NaN;
        protected Perception.EfficiencyType _efficiencyType;
        /// <summary>
        /// Relative systematic and random parts for each side, NaN until a SetParams fills them.
        /// </summary>
        protected double _Pin_rel = double.NaN;
        protected double _Pin_random = double.NaN;
        protected double _Pout_rel = double.NaN;
        protected double _Pout_random = double.NaN;
        protected Calculator _calculatorIn;
        protected Calculator _calculatorOut;
        protected EnergyFlow _energyFlowDirection = EnergyFlow.Unknown;
        #endregion

        public virtual void Reset()
        {
            _efficiency = double.NaN;
            _efficiency_Uncertainty_Abs = double.NaN;
            _efficiency_Uncertainty_Rel = double.NaN;
        }

        /// <summary>
        /// On a false return the efficiency outputs stay NaN from Reset and the direction is
        /// Unknown.
        /// </summary>
        public virtual bool Execute()
        {
            Reset();
            if (double.IsNaN(_pin_input) || double.IsNaN(_pout_input))
            {
                _energyFlowDirection = EnergyFlow.Unknown;
                return false;
            }

            // A negative product means opposite signs; a zero on either side still passes.
            if (_pin_input * _pout_input < 0)
            {
                _energyFlowDirection = EnergyFlow.Unknown;
                return false;
            }

            // Exact equality gives Equal; otherwise the side with the larger or equal magnitude
            // decides Right versus Left.
            if (_pin_input == _pout_input)
            {
                _energyFlowDirection = EnergyFlow.Equal;
            }
            else if (Math.Abs(_pin_input) >= Math.Abs(_pout_input))
            {
                _energyFlowDirection = EnergyFlow.Right;
            }
            else
            {
                _energyFlowDirection = EnergyFlow.Left;
            }
            
            //check
            if (Math.Abs(_pin_input) > Math.Abs(_pout_input))
            {
                _pin = _pin_input;
                _pout = _pout_input;
            }
            else
            {
                _pin = _pout_input;
                _pout = _pin_input;
            }
            _efficiency = Math.Abs(_pout / _pin);

            // Systematic parts add linearly by magnitude while the random parts go through
            // MUHelper.SQRT, and the combined relative value comes from SQRT of both; the four
            // trailing zeros fill unused slots.
            double systPart = Math.Abs(_Pin_rel) + Math.Abs(_Pout_rel);
            double randPart = MUHelper.SQRT(_Pin_random,
                                            _Pout_random,
                                            0, 0, 0, 0);

            _efficiency_Uncertainty_Rel = MUHelper.SQRT(systPart, randPart, 0, 0, 0, 0);
            // Absolute uncertainty scales with efficiency, e.g. relative 0.01 at efficiency 0.9
            // gives 0.009.
            _efficiency_Uncertainty_Abs = _efficiency_Uncertainty_Rel * _efficiency;

            return true;
        }
    }
}
