/*
 * Collects the argument items of a function call in order, forwards each argument's source-change
 * event as its own, and searches the arguments for a node id. Empty arguments become null slots.
 * Empty arguments that arrive before any real argument are only counted, and are written out as
 * nulls when the first real argument arrives.
 */
using Perception.Core.FormulaParser;

using Perception.ILO.Engine;
using System.Collections.Generic;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemArguments : RTParseStackItem, IParseStackItemArguments
    {
        private List<RTParseStackItem> m_Arguments;
        private int m_nEmptyArgumentsToAdd;
        public RTParseStackItemArguments(IRTFormulaDBWrapper mf, RTFormulaChannel channel, IParseStackItem Arguments)
            : base(mf, null, channel, null)
        {
            m_Arguments = new List<RTParseStackItem>();
            this.Add(Arguments as RTParseStackItem);
        }

        public List<RTParseStackItem> Arguments { get { return m_Arguments; } }

        public override void Dispose()
        {
            // Unhooks and disposes each real argument; null slots from empty arguments are
            // skipped.
            foreach (RTParseStackItem item in m_Arguments)
            {
                if (item != null)
                {
                    item.SourceChanged -= FireSourceChanged;
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Example: adding empty, empty, x yields [null, null, x]; adding x then empty yields [x,
        /// null]; if only empty arguments are added, the list stays empty and the count stays
        /// pending.
        /// </summary>
        public void Add(RTParseStackItem Arguments)
        {
            if (Arguments is RTParseStackItemEmptyArgument)
            {
                if (m_Arguments.Count == 0)
                    m_nEmptyArgumentsToAdd++;
                else
                    m_Arguments.Add(null);
            }
            else
            {
                for (int i = 0; i < m_nEmptyArgumentsToAdd; i++)
                    m_Arguments.Add(null);
                m_nEmptyArgumentsToAdd = 0;

                m_Arguments.Add(Arguments);
                Arguments.SourceChanged += FireSourceChanged;
            }
        }
        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            // Returns the first match in argument order, skipping null slots; returns null when no
            // argument holds the node.
            foreach (RTParseStackItem item in m_Arguments)
            {
                if (item != null)
                {
                    RTParseStackItem res = item.ParseItemFromNode(nodeId);
                    if (res != null)
                        return res;
                }
            }
            return null;
        }
        void IParseStackItemArguments.Add(IParseStackItem item)
        {
            Add(item as RTParseStackItem);
        }
    }
}
