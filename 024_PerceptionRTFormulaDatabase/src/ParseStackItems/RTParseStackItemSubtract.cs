/*
 * Binary subtraction node: operand wiring, error merging and deployment come from
 * RTParseStackItemBasicOperation, and this class only supplies the subtraction operation code sent
 * to the mainframe.
 */
using Perception.Core.FormulaParser;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemSubtract : RTParseStackItemBasicOperation
    {
        public RTParseStackItemSubtract(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem LeftOperand, IParseStackItem RightOperand)
            : base(mf, sources, channel, LeftOperand, RightOperand)
        {
        }
        protected override CtrlRTFormulaDBOperation BinaryOper
        {
            get { return CtrlRTFormulaDBOperation.subtraction; }
        }
    }
}
