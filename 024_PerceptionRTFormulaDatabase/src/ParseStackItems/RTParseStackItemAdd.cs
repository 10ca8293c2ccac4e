/*
 * Binary addition node: operand wiring, error merging and deployment come from
 * RTParseStackItemBasicOperation, and this class only supplies the addition operation code sent to
 * the mainframe.
 */
using Perception.Core.FormulaParser;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemAdd : RTParseStackItemBasicOperation
    {
        public RTParseStackItemAdd(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem LeftOperand, IParseStackItem RightOperand)
            : base(mf, sources, channel, LeftOperand, RightOperand)
        {
        }
        protected override CtrlRTFormulaDBOperation BinaryOper
        {
            get { return CtrlRTFormulaDBOperation.addition; }
        }
    }
}
