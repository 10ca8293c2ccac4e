/*
 * Aliases its first input. The expression is that input's name, so at least one input is required.
 * Update forwards a value to that input when it accepts updates, then writes it into the database
 * formula named Name.
 */
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.TALBEVIO
{
    internal class RTFDBAlias : RTFDBDataProviderItem, IPWUpdateValue
    {
        public RTFDBAlias(GHSRTFDBFormulaFactory parent, Interfaces.IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
        }

        internal override string Expression
        {
            get
            {
                return GetInputName(Inputs[0]);
            }
        }

        void IPWUpdateValue.Update(double value)
        {
            var self = Inputs[0] as IPWUpdateValue;
            self?.Update(value);
            Parent?.Database?.UpdateValue(Name, value);
        }
    }
}
