using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using Perception.Win32;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using System.Globalization;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// RT Input source information class
    /// </summary>
    public abstract class RTFDBChannelBase : IDisposable
    {
        #region Class Properties
        internal IRTFormulaDBWrapper MainFrame { get; private set; }
        internal RTFormulaChannel FormulaChannel { get; private set; }
        internal IRTFunctionInfo FunctionInfo { get; private set; }
        /// <summary>
        /// This and the following accessors return -1, empty or false when no formula channel is
        /// attached, instead of throwing.
        /// </summary>
        internal int FormulaID { get { if (FormulaChannel != null) return FormulaChannel.FormulaID; return -1; } }
        internal int LineNumber { get { if (FormulaChannel != null) return FormulaChannel.LineNumber; return -1; } }
        internal string Name { get { if (FormulaChannel != null) return FormulaChannel.Name; return string.Empty; } }
        internal string Expression { get { if (FormulaChannel != null) return FormulaChannel.Expression; return string.Empty; } }
        internal virtual int NodeId { get { return m_ID; } }
        internal virtual string NodeName { get { return m_ID.ToString(); } }
        internal virtual int RecorderIndex { get { return -1; } }
        internal virtual string Units { get { if (FormulaChannel != null) return FormulaChannel.Units; return string.Empty; } }
        internal bool GetPublishToEtherCAT() { return FormulaChannel != null && FormulaChannel.PublishToEtherCAT; }
        internal bool StorageEnabled { get { if (FormulaChannel != null) return FormulaChannel.StorageEnabled; return false; } }
        internal virtual Color PrimaryColor { get { if (FormulaChannel != null) return FormulaChannel.PrimaryColor; return Color.Empty; } }
        #endregion Class Properties

        #region Member variables

        private int m_ID = -1;

        private bool? m_bHasFunctionScalars = null;

        #endregion Member variables

        #region Source Changed Event
        /// <summary>
        /// the source changed event
        /// </summary>
        internal event SourceChangedDelegate SourceChanged;
        #endregion Source Changed Event

        #region Construction/Dispose
        /// <summary>
        /// construct a new RTF source info
        /// </summary>
        internal RTFDBChannelBase(IRTFormulaDBWrapper mf ,IRTFSourcesManaged sources, RTFormulaChannel formulaChannel, IRTFunctionInfo functionInfo)
        {
            // Initialize 
            MainFrame = mf;
            FormulaChannel = formulaChannel;
            FunctionInfo = functionInfo;

            // Without a sources manager the node id is -1. A derived class may override AssignID
            // to react to the id.
            AssignID((sources != null ? sources.GenerateID() : -1));

        } // The Constructor

        /// <summary>
        /// Virtual, and called from the base constructor, so an override runs before the derived
        /// constructor body has executed.
        /// </summary>
        public virtual void AssignID(int id)
        {
            m_ID = id;
        }

        /// <summary>
        /// Called when the source changes, if the source was added, this will be called after it was added, if the source
        /// was removed this will be called before the source is removed
        /// </summary>
        public void FireSourceChanged()
        {
            // Listeners need to know the ordering: after an add, but before a removal.
            SourceChanged?.Invoke();
        }

        /// <summary>
        /// dispose the object
        /// </summary>
        public virtual void Dispose()
        {
        } // The Dispose
        #endregion Construction/Dispose

        /// <summary>
        /// Check whether this channel has scalars
        /// </summary>
        private bool HasFunctionScalars()
        {
            // Cached after the first call. FunctionInfo is only set in the constructor, so the
            // cached answer stays valid for the lifetime of the channel.
            if (!m_bHasFunctionScalars.HasValue)
            {
                m_bHasFunctionScalars = HasFunctionScalarsInternal();
            }
            return m_bHasFunctionScalars.Value;
        }

        /// <summary>
        /// Perform the actual check whether this channel has scalars, called once
        /// </summary>
        private bool HasFunctionScalarsInternal()
        {
            IRTFunctionInfo functionInfo = this.FunctionInfo;
            if (functionInfo == null)
            {
                return false;
            }

            RTFunctionInputParameterType[] parameterTypes = functionInfo.ParameterTypes;
            if (parameterTypes == null || parameterTypes.Length == 0)
            {
                return false;
            }

            foreach (RTFunctionInputParameterType parameterType in parameterTypes)
            {
                // ParameterTypes is a flags value. A parameter counts as scalar if the Scalar bit
                // is set, even when other bits are set too.
                if ((parameterType & RTFunctionInputParameterType.Scalar) == RTFunctionInputParameterType.Scalar)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check whether this channel has adjusted parameters
        /// </summary>
        public virtual ErrorInfos CheckFunctionParameterDeployment()
        {
            ErrorInfos errorInfos = new ErrorInfos();
            // Only functions with scalar parameters can have values adjusted by the hardware, so
            // the mainframe query is skipped otherwise.
            if (!HasFunctionScalars())
            {
                return errorInfos;
            }
            int nodeId = this.NodeId;

            // Check if any function parameters where adjusted
            List<RTFDBFunctionParameter> functionParameters;
            // A failed query is treated like "nothing adjusted": an empty ErrorInfos is returned
            // and no error is reported.
            if (MainFrame.RTFDBGetFunctionNodeParameters(nodeId, out functionParameters) != CtrlRTFormulaDBResult.ok)
            {
                return errorInfos;
            }
            if (functionParameters == null || functionParameters.Count == 0)
            {
                return errorInfos;
            }

            // Bail out if no Function Parameters were adjusted
            bool paramsWereAdjusted = false;
            // The first pass only decides whether any warning is needed. The second pass, in
            // AddFunctionParameterAdjustmentErrorInfo, builds the messages.
            foreach (RTFDBFunctionParameter functionParameter in functionParameters)
            {
                if (functionParameter.Status == CtrlRTFormulaDBParamStatus.ADJUSTED)
                {
                    paramsWereAdjusted = true;
                    break;
                }
            }
            if (!paramsWereAdjusted)
            {
                return errorInfos;
            }

            // Add information about the adjusted Function Parameters to errorInfos
            return AddFunctionParameterAdjustmentErrorInfo(errorInfos, functionParameters);
        }

        /// <summary>
        /// Add information about the adjusted Function Parameters to errorInfos
        /// </summary>
        private ErrorInfos AddFunctionParameterAdjustmentErrorInfo(ErrorInfos errorInfos, List<RTFDBFunctionParameter> functionParameters)
        {
            IRTFunctionInfo functionInfo = this.FunctionInfo;
            if (functionInfo == null)
            {
                return errorInfos;
            }
            string[] parameterNames = functionInfo.ParameterNames;
            if (parameterNames == null || parameterNames.Length == 0)
            {
                return errorInfos;
            }
            // This guarantees parameterNames[i] is in range for every i used below. If the
            // mainframe returned more parameters than the function declares, no warnings are
            // produced.
            if (functionParameters.Count > parameterNames.Length)
            {
                return errorInfos;
            }

            List<RTParseStackItem> parseStackItems = GetFunctionOperands();
            if (parseStackItems == null)
            {
                return errorInfos;
            }

            // Parameters are matched to operands by position. Entries beyond the shorter of the
            // two lists are ignored.
            for (int i = 0, n = Math.Min(functionParameters.Count, parseStackItems.Count); i < n; ++i)
            {
                RTFDBFunctionParameter functionParameter = functionParameters[i];
                if (functionParameter.Status == CtrlRTFormulaDBParamStatus.ADJUSTED)
                {
                    // The placeholder order is: {0} lower-cased parameter name, {1} requested
                    // text, {2} function name, {3} actual value with operand units, {4} newline.
                    string parameterAdjustedMessage = string.Format(Properties.Resources.IDS_ERROR_PARAM_ADJUSTED, parameterNames[i]?.ToLower(), GetAdjustedParamText(parseStackItems[i], functionParameter.RequestedValue), functionInfo.Name, ConvertToNiceValue(functionParameter.ActualValue) + " " + parseStackItems[i].Units, Environment.NewLine);
                    errorInfos.SetErrorNoEvent(ErrorStatus.WARNING, ErrorType.FUNCTION_PARAMETER_ADJUSTED, parameterAdjustedMessage);
                }
            }
            return errorInfos;
        }



        /// <summary>
        /// Get text describing how the parameter was adjusted
        /// </summary>
        private object GetAdjustedParamText(RTParseStackItem parseStackItem, double requestedValue)
        {
            string requestedValueText = ConvertToNiceValue(requestedValue);
            // A variable operand also shows its source name and units, for example 'x' = '2.5 V'.
            // A literal only shows the value, for example '2.5'.
            if (parseStackItem is RTParseStackItemVariable)
            {
                return string.Format("'{0}' = '{1} {2}'", ((RTParseStackItemVariable)parseStackItem).SourceEntryName, requestedValueText, parseStackItem.Units);
            }
            else
            {
                return string.Format("'{0}'", requestedValueText);
            }
        }

        /// <summary>
        /// Convert the input value to something more readable than 2.40000000001 i.e. 10 decimal digits with trailing 0's removed 
        /// </summary>
        private string ConvertToNiceValue(double dValue)
        {
            // F10 always produces exactly ten decimals, so at most ten zeros, plus the separator,
            // are stripped. For example, 2.4 gives "2.4000000000", nine zeros are stripped, and
            // the result is "2.4".
            string retVal = dValue.ToString("F10");

            int numberOfTrailingZeros = 0;
            for (int ii = retVal.Length - 1; ii >= 0; ii--)
            {
                if (retVal[ii] == '0')
                {
                    numberOfTrailingZeros++;
                    continue;
                }

                // We finished removing the trailing zero's. Let's see if we still need to remove the decimal separator, but respect locales, so decimal separator is not necessarily '.'
                if (numberOfTrailingZeros == 10)
                {
                    // Uses the separator length instead of assuming one character, because some
                    // cultures use a different separator.
                    numberOfTrailingZeros += NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator.Length;
                }

                break;
            }

            if (numberOfTrailingZeros > 0)
            {
                retVal = retVal.Remove(retVal.Length - numberOfTrailingZeros);
            }

            return retVal;
        }

        /// <summary>
        /// Given a IRTFSourceBase source type, get the CtrlRTFormulaDBSourceType source type
        /// </summary>
        public virtual CtrlRTFormulaDBResult GetInputSourceInfo(out CtrlRTFormulaDBSourceType sourceTypeIn, out int recorderIdIn, out int channelIdIn, out int bitIdIn, out double constVal)
        {
            // The base class reports itself as a formula source, with no bit and no constant.
            // Derived classes override this for other source kinds.
            sourceTypeIn = CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_ANALOG;
            recorderIdIn = RecorderIndex;
            int iNodeId = NodeId;
            channelIdIn = iNodeId;
            bitIdIn = -1;
            constVal = double.NaN;

            return CtrlRTFormulaDBResult.ok;
        }

        /// <summary>
        /// Convert a RTFSourceType to a CtrlRTFormulaDBSourceType
        /// </summary>
        protected CtrlRTFormulaDBSourceType ConvertSourceTypeTypeToSourceType(RTFSourceType sourceType)
        {
            // Anything other than Serial or Scalar asserts and yields SOURCE_TYPE_INVALID.
            CtrlRTFormulaDBSourceType retVal = CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_INVALID;

            switch (sourceType)
            {
                case RTFSourceType.InstrumentChannel:
                    retVal = CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_PHYSICAL;
                    break;
                case RTFSourceType.Formula:
                    retVal = CtrlRTFormulaDBSourceType.RTFORMULADB_SOURCE_ANALOG;
                    break;
                default:
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Error: Unexpected RTF source type: {0}", sourceType));   // this is a coding error
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Check whether the channel contains a node witht the specified node Id
        /// </summary>
        public virtual bool ContainsNode(int nodeId)
        {
            List<RTParseStackItem> parseStackItems = GetFunctionOperands();
            if (parseStackItems == null)
            {
                return false;
            }
            foreach (RTParseStackItem parseStackItem in parseStackItems)
            {
                // Checks the direct operand first, then searches its subtree, so nested nodes are
                // found as well.
                if (parseStackItem.NodeId == nodeId)
                {
                    return true;
                }
                if (parseStackItem.ContainsNode(nodeId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the parse stack item with this specific node id
        /// </summary>
        internal virtual RTParseStackItem ParseItemFromNode(int nodeId)
        {
            List<RTParseStackItem> parseStackItems = GetFunctionOperands();
            if (parseStackItems == null)
            {
                return null;
            }
            foreach (RTParseStackItem parseStackItem in parseStackItems)
            {
                if (parseStackItem.NodeId == nodeId)
                {
                    return parseStackItem;
                }
                if (parseStackItem.ContainsNode(nodeId))
                {
                    // Delegates to the operand whose subtree contains the id, so the deepest
                    // matching item is returned, not the operand itself.
                    return parseStackItem.ParseItemFromNode(nodeId);
                }
            }
            return null;
        }

        /// <summary>
        /// Get a operand from the function node
        /// </summary>
        /// <param name="nIndex">index of the argument to get.It is zero based</param>
        /// <returns>the specific parm item at that location or null if invalid</returns>
        internal virtual RTParseStackItem GetArgument(int nIndex)
        {
            // The base class has no arguments. Derived classes override this to give access by
            // index.
            return null;
        }

        /// <summary>
        /// Add this node to the mainframe
        /// </summary>
        public abstract Perception.ILO.Engine.CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack);

        /// <summary>
        /// Returns whether the top of stack node in this formula channel can be added to the mainframe
        /// </summary>
        public abstract bool CanDeployToMainframe();

        /// <summary>
        /// Get the parse stack items representing the inputs of the function for this channel
        /// </summary>
        protected abstract List<RTParseStackItem> GetFunctionOperands();
    }
}
