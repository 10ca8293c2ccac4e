/*
 * Defines the base parse-stack item used while a formula is parsed. Each item owns its own
 * ErrorInfos. By default an item cannot be deployed, adds nothing to the mainframe (returning
 * NotSet), has no function operands and matches only its own node id. Subclasses override these
 * defaults to build and deploy expression trees.
 */
using System.Collections.Generic;
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.Interfaces.RTFormulas;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    public partial class RTParseStackItem : RTFDBChannelBase, IParseStackItem
    {
        private ErrorInfos m_ErrorInfos;
        public RTParseStackItem(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IRTFunctionInfo functionInfo)
            : base(mf, sources, channel, functionInfo)
        {
            m_ErrorInfos = new ErrorInfos();
        }
        public ErrorInfos ErrorInfos { get { return m_ErrorInfos; } }


        public int State { get; set; }
        public override bool CanDeployToMainframe()
        {
            return false;
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            return CtrlRTFormulaDBResult.NotSet;
        }

        protected override List<RTParseStackItem> GetFunctionOperands()
        {
            return null;
        }
        /// <summary>
        /// Returns this item when its NodeId equals nodeId, else null; composite items call it to
        /// test themselves.
        /// </summary>
        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            if (this.NodeId == nodeId)
                return this;
            return null;
        }
    }
}
