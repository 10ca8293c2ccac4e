/*
 * Represents a function call in a parsed formula. It holds the function-name item and an optional
 * argument list, and at construction looks up the function by name and asks its info to create the
 * concrete function object. Deployment, node lookup and parameter checks are delegated to that
 * created object, which shares this item's node id. The errors this item shows combine creation
 * errors with those of every non-null argument, and are rebuilt whenever any argument's errors
 * change.
 */
using System;
using System.Linq;
using Perception.FormulaDatabase.Tokenizer;
using Perception.ILO.Engine;
using System.Diagnostics;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.Interfaces.RTFormulas;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemFunction : RTParseStackItem
    {
        private RTParseStackItemFunctionName m_FunctionName;
        private RTParseStackItemArguments m_Arguments;
        private RTFDBChannelBase m_Function;
        /// <summary>
        /// Errors found while creating the function, kept so they can be merged again each time
        /// argument errors change.
        /// </summary>
        private ErrorInfos m_CreateFunctionErrorInfos;
        public RTParseStackItemFunction(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem FunctionName)
            : this(mf, sources, channel, FunctionName, null)
        {
        }

        public RTParseStackItemFunction(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem FunctionName, IParseStackItem Arguments)
            : base(mf, sources, channel, null)
        {
            m_FunctionName = FunctionName as RTParseStackItemFunctionName;
            m_Arguments = Arguments as RTParseStackItemArguments;
            if (m_Arguments != null)
            {
                m_Arguments.SourceChanged += FunctionSourceChanged;
                foreach (RTParseStackItem item in m_Arguments.Arguments)
                {
                    if (item != null)
                    {
                        item.ErrorInfos.ErrorInfosChanged += ArgumentsErrorStatusChanged;
                    }
                }
            }
            // CreateFunction must run before ArgumentsErrorStatusChanged, which reads the creation
            // errors stored here.
            m_CreateFunctionErrorInfos = CreateFunction();
            ArgumentsErrorStatusChanged();
        }

        internal override string NodeName
        {
            get
            {
                return m_FunctionName.FunctionName;
            }
        }

        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            // This item is checked before its arguments, so a matching own node id wins.
            RTParseStackItem res = base.ParseItemFromNode(nodeId);
            if (res == null)
            {
                res = m_Arguments;
                if (res != null)
                    res = res.ParseItemFromNode(nodeId);
            }
            return res;
        }

        public override void AssignID(int id)
        {
            base.AssignID(id);
            // Keeps the created function's id in step with this item's id.
            if (m_Function != null)
                m_Function.AssignID(id);
        }

        public override bool CanDeployToMainframe()
        {
            // A call whose function could not be created never deploys.
            if (m_Function == null)
                return false;

            return m_Function.CanDeployToMainframe();
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            CtrlRTFormulaDBResult result = CtrlRTFormulaDBResult.ok;
            // With no created function nothing is added, yet ok is returned; CanDeployToMainframe
            // reports false for that case.
            if (m_Function != null)
                result = m_Function.AddNodesToMainframe(topOfStack);
            return result;
        }
        public override ErrorInfos CheckFunctionParameterDeployment()
        {
            // An empty ErrorInfos is returned when there is no created function.
            ErrorInfos errInfos = new ErrorInfos();
            if (m_Function != null)
                errInfos = m_Function.CheckFunctionParameterDeployment();
            return errInfos;
        }

        public override bool ContainsNode(int nodeId)
        {
            return m_Function != null && (m_Function.NodeId == nodeId || m_Function.ContainsNode(nodeId));
        }

        private void ArgumentsErrorStatusChanged()
        {
            // Rebuilds errors from the creation errors plus each non-null argument's errors,
            // merging without events, then raises a single change event at the end.
            this.ErrorInfos.ClearErrors();
            this.ErrorInfos.SetErrorsNoEvent(m_CreateFunctionErrorInfos, true);

            if (m_Arguments != null)
            {
                foreach (RTParseStackItem item in m_Arguments.Arguments)
                {
                    if (item != null)
                        this.ErrorInfos.SetErrorsNoEvent(item.ErrorInfos, true);
                }
            }
            this.ErrorInfos.FireErrorInfosChanged();
        }

        private void FunctionSourceChanged()
        {
            FireSourceChanged();
        }

        public override void Dispose()
        {
            // Unhooks the same events the constructor hooked, then disposes and clears the
            // arguments and the created function, so a second call does nothing further.
            if (m_Arguments != null)
            {
                m_Arguments.SourceChanged -= FunctionSourceChanged;
                foreach (RTParseStackItem item in m_Arguments.Arguments)
                {
                    if (item != null)
                    {
                        item.ErrorInfos.ErrorInfosChanged -= ArgumentsErrorStatusChanged;
                    }
                }
                m_Arguments.Dispose();
                m_Arguments = null;
            }
            if (m_Function != null)
            {
                m_Function.Dispose();
                m_Function = null;
            }
        }
        private void LogException(string Function, Exception ex)
        {
            // Writes the step name, the function-name item, the exception message and its stack
            // trace to trace output on separate lines.
            Trace.WriteLine(string.Format("RTFDB: {1} of function {2}{0}{3}{0}{4}",
                Environment.NewLine,
                Function,
                m_FunctionName,
                ex.Message,
                ex.StackTrace));
        }

        internal override RTParseStackItem GetArgument(int nIndex)
        {
            RTParseStackItemArguments args = m_Arguments;
            if (args == null)
                return null;
            // Out-of-range indices, including negatives, return null; in-range slots may also be
            // null for empty arguments.
            if (nIndex < 0 || nIndex >= args.Arguments.Count)
                return null;
            return args.Arguments[nIndex];
        }

        private ErrorInfos CreateFunction()
        {
            ErrorInfos errInfos = new ErrorInfos();
            int nActualArgs = 0;
            int nMinSize = 0;

            try
            {
                // Only creates the function once; if one already exists, an empty error set is
                // returned.
                if (m_Function == null)
                {
                    RTParseStackItem[] Arguments = null;
                    if (m_Arguments != null)
                    {
                        // The argument array keeps null slots, so empty arguments count toward
                        // nActualArgs: f(,x) gives two.
                        Arguments = m_Arguments.Arguments.ToArray();
                        nActualArgs = Arguments.Length;
                    }

                    IRTFunctionInfo rftInfo = RTFunctionInfos.Instance[m_FunctionName.FunctionName];
                    // An unknown name yields an UnknownFunction error and leaves m_Function null.
                    if (rftInfo == null)
                    {
                        string s = String.Format(Resources.IDS_ERR_FUNCTION_DOESNT_EXIST, m_FunctionName.FunctionName, Name, Expression);
                        errInfos.SetError(ErrorStatus.Error, ErrorType.UnknownFunction, s);
                    }
                    else
                    {
                        ErrorInfo errInfo = null;
                        m_Function = rftInfo.CreateRTFunction(MainFrame, FormulaChannel, LineNumber, Name, Arguments, out errInfo);
                        nMinSize = rftInfo.MinimumParameterCount;
                        // The created function takes this item's node id.
                        if (m_Function != null)
                            m_Function.AssignID(NodeId);
                        // An error reported by creation takes precedence, and the argument-count
                        // check only runs when there is none. Example: a function with
                        // MinimumParameterCount 2 called with one argument gives a WrongArgument
                        // error.
                        if (errInfo != null)
                        {
                            errInfos.SetError(errInfo.ErrorStatus, errInfo.ErrorType, errInfo.ErrorMessage);
                        }
                        else if (nActualArgs < nMinSize)
                        {
                            string s = String.Format(Resources.IDS_ERR_FUNCTION_ARGUMENT_COUNT, nActualArgs, m_FunctionName.FunctionName, nMinSize);
                            errInfos.SetError(ErrorStatus.Error, ErrorType.WrongArgument, s);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are asserted and traced, then the errors gathered so far are
                // returned; m_Function may still be null.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                LogException("CreateFunction", ex);
            }
            return errInfos;
        }

    }
}
