/*
 * Transfers P and both relative uncertainty parts of the input and output calculators straight
 * into the base fields, without adjustment; call SetParams with both calculators assigned, then
 * Execute.
 */
namespace Perception.Sheets.MU
{
    public class EfficiencyCalculatorDC_Mech : EfficiencyCalculator
    {
        public void SetParams()
        {
            _pin_input = CalculatorIn.P;
            _pout_input = CalculatorOut.P;
            _Pin_rel = CalculatorIn.P_Uncertainty_Rel_Systematic;
            _Pin_random = CalculatorIn.P_Uncertainty_Rel_Stat;
            _Pout_rel = CalculatorOut.P_Uncertainty_Rel_Systematic;
            _Pout_random = CalculatorOut.P_Uncertainty_Rel_Stat;
        }
    }

}
