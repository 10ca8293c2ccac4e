/*
 * Numerical constant that reuses another numerical item's token but reports its value negated; for
 * example, a token of 2.5 gives -2.5. Inherited deployment adds that negated value as the scalar
 * node.
 */
using Perception.ILO.Engine;
using Perception.Core.FormulaParser;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemNegativeNumerical : RTParseStackItemNumerical
    {
        IParseStackItem left;
        public RTParseStackItemNegativeNumerical(RTParseStackItemNumerical left, IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel)
            : base(mf, sources, channel, left.Token)
        {
            this.left = left;
        }
        public override double Value
        {
            get
            {
                return base.Value * -1.0;
            }
        }
    }
}
