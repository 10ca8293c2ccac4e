/*
 * Fills the base efficiency inputs from an input calculator and an output calculator, copying
 * power and the systematic and statistical relative uncertainties. When the input is an
 * ACDCCalculator that is not single-phase, the input's statistical part is divided by √3 before
 * use. SetParams must run before Execute, which only defers to the base.
 */
namespace Perception.Sheets.MU
{
    public class EfficiencyCalculatorAC_Mech : EfficiencyCalculator
    {
        public override void Reset()
        {
            base.Reset();
        }

        public void SetParams()
        {
            bool single = true;
            if (CalculatorIn is Perception.Sheets.MU.ACDCCalculator)
            {
                single = (CalculatorIn as Perception.Sheets.MU.ACDCCalculator).SinglePhase;
            }
            _pin_input = CalculatorIn.P;
            _pout_input = (CalculatorOut).P;
            _Pin_rel = CalculatorIn.P_Uncertainty_Rel_Systematic;
            _Pin_random = CalculatorIn.P_Uncertainty_Rel_Stat;

            // Example: a statistical part of 0.003 becomes about 0.00173 for a multi-phase input.
            if (!single)
            {
                _Pin_random /= System.Math.Sqrt(3);
            }

            _Pout_rel = CalculatorOut.P_Uncertainty_Rel_Systematic;
            _Pout_random = CalculatorOut.P_Uncertainty_Rel_Stat;
        }
        /// <summary>
        /// No extra checks beyond the base calculation.
        /// </summary>
        public override bool Execute()
        {
            if (!base.Execute()) return false;            
            return true;
        }
    }

}
