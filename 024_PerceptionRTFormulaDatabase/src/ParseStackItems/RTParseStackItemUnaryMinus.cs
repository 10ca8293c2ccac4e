/*
 * Single-operand negation node: it owns its operand, mirrors the operand's errors and source
 * changes, and disposes it together with itself. Deployment first adds the operand's nodes, then a
 * unaryMinus function node that references the operand's node id.
 */
using System.Collections.Generic;
using Perception.ILO.Engine;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemUnaryMinus : RTParseStackItem
    {
        protected RTParseStackItem m_Operand;
        IRTFSourcesManaged m_Sources;
        public RTParseStackItemUnaryMinus(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem operand)
            : base(mf, sources, channel, null)
        {
            m_Sources = sources;
            m_Operand = operand as RTParseStackItem;

            m_Operand.SourceChanged += OperandSourceChanged;
            m_Operand.ErrorInfos.ErrorInfosChanged += OperandErrorStatusChanged;
            // Copies the operand's current errors now, since the handler only runs on later
            // changes.
            OperandErrorStatusChanged();
        }

        public override void Dispose()
        {
            m_Operand.SourceChanged -= OperandSourceChanged;
            m_Operand.ErrorInfos.ErrorInfosChanged -= OperandErrorStatusChanged;
            m_Operand.Dispose();
            base.Dispose();
        }
        private void OperandErrorStatusChanged()
        {
            // Replaces this item's errors with the operand's each time they change.
            this.ErrorInfos.ClearErrors();
            this.ErrorInfos.SetErrors(m_Operand.ErrorInfos);
        }
        private void OperandSourceChanged()
        {
            FireSourceChanged();
        }
        public override bool CanDeployToMainframe()
        {
            return m_Operand.CanDeployToMainframe();
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            // The operand is added first, as a non-top node, matching the lowest-first order used
            // by the binary operations; its result is not used.
            m_Operand.AddNodesToMainframe(false);

            int mainframeFormulaId = FormulaID;
            int mainframeNodeId = NodeId;
            int operandNodeId = m_Operand.NodeId;
            return MainFrame.RTFDBAddFunctionNode(mainframeFormulaId,
                                                mainframeNodeId,
                                                CtrlRTFormulaDBOperation.unaryMinus,
                                                new List<int>() { operandNodeId });
        }
        public override ErrorInfos CheckFunctionParameterDeployment()
        {
            return m_Operand.CheckFunctionParameterDeployment();
        }

        public override bool ContainsNode(int nodeId)
        {
            // True when the operand is the node or contains it; this item's own id is not checked
            // here.
            return m_Operand.NodeId == nodeId || m_Operand.ContainsNode(nodeId);
        }

        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            // Unlike the binary operations, this item is matched before its operand.
            RTParseStackItem res = base.ParseItemFromNode(nodeId);
            if (res == null)
                res = m_Operand.ParseItemFromNode(nodeId);
            return res;
        }
        internal override RTParseStackItem GetArgument(int nIndex)
        {
            // Only index 0, the operand, exists; other indices return null.
            if (nIndex == 0)
                return m_Operand;
            return null;
        }
    }
}
