/*
 * Shared base for two-operand arithmetic nodes such as add or divide, where subclasses only name
 * the operation. It owns both operands: at construction it subscribes to their source-change and
 * error-change events. It mirrors their errors into its own ErrorInfos, forwards their source
 * changes, and disposes them together with itself. Deployment is recursive: it checks that both
 * operands can deploy, adds their nodes first, then adds a function node that references the
 * operands' node ids.
 */
using System.Collections.Generic;
using Perception.ILO.Engine;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal abstract class RTParseStackItemBasicOperation : RTParseStackItem
    {
        protected RTParseStackItem m_LeftOperand;
        protected RTParseStackItem m_RightOperand;

        public RTParseStackItemBasicOperation(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem LeftOperand, IParseStackItem RightOperand)
            : base(mf, sources, channel, null)
        {
            m_LeftOperand = LeftOperand as RTParseStackItem;
            m_RightOperand = RightOperand as RTParseStackItem;

            m_LeftOperand.SourceChanged += OperandSourceChanged;
            m_RightOperand.SourceChanged += OperandSourceChanged;
            m_LeftOperand.ErrorInfos.ErrorInfosChanged += OperandErrorStatusChanged;
            m_RightOperand.ErrorInfos.ErrorInfosChanged += OperandErrorStatusChanged;
            // Seeds this item's errors from the operands right away, since the handlers only run
            // on later changes.
            OperandErrorStatusChanged();
        }

        public override void Dispose()
        {
            m_LeftOperand.SourceChanged -= OperandSourceChanged;
            m_RightOperand.SourceChanged -= OperandSourceChanged;
            m_LeftOperand.ErrorInfos.ErrorInfosChanged -= OperandErrorStatusChanged;
            m_RightOperand.ErrorInfos.ErrorInfosChanged -= OperandErrorStatusChanged;
            m_LeftOperand.Dispose();
            m_RightOperand.Dispose();
            base.Dispose();
        }

        private void OperandErrorStatusChanged()
        {
            // Rebuilds the error set from scratch on each change of either operand, merging the
            // left operand's errors with SetErrorsNoEvent and then the right's with SetErrors.
            this.ErrorInfos.ClearErrors();
            this.ErrorInfos.SetErrorsNoEvent(m_LeftOperand.ErrorInfos, true);
            this.ErrorInfos.SetErrors(m_RightOperand.ErrorInfos);
        }

        private void OperandSourceChanged()
        {
            FireSourceChanged();
        }

        public override bool CanDeployToMainframe()
        {
            bool bCanDeploy = false;
            // The right operand is only asked when the left one can deploy.
            bCanDeploy = m_LeftOperand.CanDeployToMainframe();
            if (bCanDeploy)
                bCanDeploy = m_RightOperand.CanDeployToMainframe();
            return bCanDeploy;
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            //Have to add lowest level nodes first, then work our way up
            m_LeftOperand.AddNodesToMainframe(false);
            m_RightOperand.AddNodesToMainframe(false);

            // The operands' own add results are not inspected; only this node's result is
            // returned. The function node lists its operands as left id, then right id.
            int mainframeFormulaId = FormulaID;
            int mainframeNodeId = NodeId;

            int leftNodeId = m_LeftOperand.NodeId;
            int rightNodeId = m_RightOperand.NodeId;

            return MainFrame.RTFDBAddFunctionNode(mainframeFormulaId,
                                                mainframeNodeId,
                                                BinaryOper,
                                                new List<int>() { leftNodeId, rightNodeId });
        }
        public override ErrorInfos CheckFunctionParameterDeployment()
        {
            // Reuses the ErrorInfos object returned by the left operand, merges the right
            // operand's errors into it and returns it.
            ErrorInfos errInfos = m_LeftOperand.CheckFunctionParameterDeployment();
            errInfos.SetErrors(m_RightOperand.CheckFunctionParameterDeployment());
            return errInfos;
        }

        public override bool ContainsNode(int nodeId)
        {
            // True when either operand is the node itself or contains it, checking left before
            // right.
            if (m_LeftOperand.NodeId == nodeId || m_LeftOperand.ContainsNode(nodeId))
                return true;
            return m_RightOperand.NodeId == nodeId || m_RightOperand.ContainsNode(nodeId);
        }

        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            // Search order is left subtree, right subtree, then this item, so an operand match
            // wins over this item.
            RTParseStackItem res = m_LeftOperand.ParseItemFromNode(nodeId);
            if (res == null)
                res = m_RightOperand.ParseItemFromNode(nodeId);
            if (res == null)
                res = base.ParseItemFromNode(nodeId);
            return res;
        }

        protected abstract CtrlRTFormulaDBOperation BinaryOper { get; }
        internal override RTParseStackItem GetArgument(int nIndex)
        {
            // Index 0 is the left operand and 1 the right; any other index gives null.
            if (nIndex == 0)
                return m_LeftOperand;
            if (nIndex == 1)
                return m_RightOperand;
            return null;
        }
    }
}
