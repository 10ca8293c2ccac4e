using System.Collections.Generic;

using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Base class for an RT-Property function.
    /// </summary>
    public abstract class RTFunctionBase : RTFDBChannelBase
    {
        #region Fields

        /// <summary>
        /// The operands belonging to the function.
        /// </summary>
        private RTParseStackItem[] m_Operands;
        #endregion Fields

        #region Constructor

        /// <summary> Constructs an RT Function. 
        /// </summary>
        /// <param name="channel">The RT Channel containing the function.</param>
        /// <param name="functionInfo">Info about the function and its relation with param types.</param>
        /// <param name="operands">The operands belonging to the function.</param>
        /// <param name="mf">The interface to the MainFrame.</param>
        internal RTFunctionBase(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, null, channel, functionInfo)
        {
            // The array is kept as given and is not copied, so later changes to it by the caller
            // show up here.
            m_Operands = operands;
            if (m_Operands != null)
            {
                foreach (RTParseStackItem operand in m_Operands)
                {
                    if (operand != null)
                    {
                        // Each operand's source changes are passed on through this item, so
                        // whoever listens to the function also hears about its inputs. Dispose
                        // must remove exactly these handlers.
                        operand.SourceChanged += new SourceChangedDelegate(FireSourceChanged);
                    }
                }
            }
        }
        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Determines whether the item can be deployed to the Mainframe.
        /// </summary>
        public override bool CanDeployToMainframe()
        {
            // The minimum count comes from the function info. When there is no info, only the
            // operands themselves are checked.
            if ((null != FunctionInfo) && (m_Operands.Length < FunctionInfo.MinimumParameterCount))
            {
                return false;
            }

            foreach (RTParseStackItem operand in m_Operands)
            {
                // Null operands are skipped here, so an optional parameter that was left out does
                // not block deployment.
                if ((null != operand) && !operand.CanDeployToMainframe())
                {
                    return false;
                }
            }
            return true;
        }
        

        /// <summary>
        /// Adds all nodes belonging to the function to the mainframe.
        /// </summary>
        /// <param name="topOfStack">If true this is the last node.</param>
        /// <returns>Result of adding the node.</returns>
        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            // Nothing is sent to the mainframe unless every operand can be deployed. This avoids a
            // partly built node tree.
            if (!CanDeployToMainframe())
            {
                return CtrlRTFormulaDBResult.NODE_INCOMPLETE;
            }

            // The list is built in operand order, so input position i of the function node always
            // matches operand i.
            List<int> inputNodeIds = new List<int>();
            // First create all operands.
            foreach (RTParseStackItem operand in m_Operands)
            {
                if (operand != null)
                {
                    // Operands are added before the function node because the function node refers
                    // to their node ids. Passing false marks them as not being the last node.
                    operand.AddNodesToMainframe(false);
                    inputNodeIds.Add(operand.NodeId);
                }
                else
                {
                    // A missing operand still takes its slot, so the operands after it keep their
                    // input positions.
                    inputNodeIds.Add(899);
                }
            }

            int formulaId = this.FormulaID;
            int nodeId = this.NodeId;

            // Now add the function 
            return MainFrame.RTFDBAddFunctionNode(formulaId, nodeId, Operation, inputNodeIds);
        }
        /// <summary>
        /// Disposes of the item, releasing all resources.
        /// </summary>
        public override void Dispose()
        {
            if (m_Operands != null)
            {
                foreach (RTParseStackItem operand in m_Operands)
                {
                    if (operand != null)
                    {
                        // This removes the handlers that were added in the constructor. A new
                        // delegate with the same target and method matches the one that was added.
                        operand.SourceChanged -= new SourceChangedDelegate(FireSourceChanged);
                    }
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Gets a list of the inputs of a function.
        /// </summary>
        /// <returns>A collection of inputs with count in the range [0..].</returns>
        protected override List<RTParseStackItem> GetFunctionOperands()
        {
            List<RTParseStackItem> result = new List<RTParseStackItem>();
            // The items are copied into a new list, so callers cannot change the stored array
            // through it. Null operands are included.
            result.AddRange(m_Operands);
            return result;
        }

        #endregion Protected Methods

        #region Protected Properties

        /// <summary>
        /// Should return the <see cref="CtrlRTFormulaDBOperation"/> that 
        /// represents the operation implemented by this class.
        /// </summary>
        protected abstract CtrlRTFormulaDBOperation Operation
        {
            // Each concrete function returns the single mainframe operation code it stands for.
            get;
        }
        #endregion Protected Properties
    }
}
