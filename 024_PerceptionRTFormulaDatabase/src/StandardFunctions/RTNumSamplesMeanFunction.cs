using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region Function info class
    /// <summary>
    ///     This class defines a RTNumSamplesMeanFunction for the Real Time calculation.
    /// </summary>
    public sealed class RTNumSamplesMeanFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo

        /// <summary>
        ///     The name of the function.
        /// </summary>
        public static string Name
        {
            // The argument check reports errors under this name, and the example text is formatted
            // with it.
            get { return "NumSamplesMean"; }
        }

        /// <summary>
        ///     The name of the function.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>
        ///     A description of the function.
        /// </summary>
        string IRTFunctionInfo.Description
        {
            get
            {
                IRTFunctionInfo intf = this;
                // Environment.NewLine is passed as {3} so the resource text can break lines
                // without hard-coding a separator.
                return string.Format(Resources.IDSDescriptionNumSamplesMean, new object[]
                {
                    intf.ParameterNames[0],
                    intf.ParameterNames[1],
                    intf.ParameterNames[2],
                    Environment.NewLine
                });
            }
        }

        /// <summary>
        ///     Usage examples of the function.
        /// </summary>
        string IRTFunctionInfo.Example
        {
            get { return string.Format(Resources.IDSExampleNumSamplesMean, Name); }
        }

        /// <summary>
        ///     Return the type of value acceptable as input parameter.
        /// </summary>
        RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
        {
            get
            {
                // The first operand must be asynchronous samples. The sample count and the skip
                // count must be scalars.
                return new[]
                {
                    RTFunctionInputParameterType.AsyncSamples,
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar
                };
            }
        }

        /// <summary>
        ///     Gets the output parameter type of this function
        /// </summary>
        RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
        {
            // The result is of the non-reusable asynchronous samples kind.
            get { return RTFunctionOutputParameterType.NonReusableAsyncSamplesAsyncSamples; }
        }

        /// <summary>
        ///     List off all parameter names.
        /// </summary>
        string[] IRTFunctionInfo.ParameterNames
        {
            get
            {
                return new[]
                {
                    Resources.IDSParamNameInput1,
                    Resources.IDSParamNameNumSamples,
                    Resources.IDSParamNameSkipFirstSamples
                };
            }
        }

        /// <summary>
        ///     List off all parameter descriptions.
        /// </summary>
        string[] IRTFunctionInfo.ParameterDescriptions
        {
            get { return new[] {Resources.IDSParamInput, Resources.IDSParamNumSamples, Resources.IDSParamSkipFirstSamples}; }
        }

        /// <summary>
        ///     Minimum amount of parameters.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount
        {
            // With a minimum of 2 out of 3 names, the third operand may be left out. A call with 2
            // or 3 operands passes the count check.
            get { return 2; }  // The skip samples parameter is optional
        }

        /// <summary>
        /// The category this function belongs to.
        /// </summary>
        string IRTFunctionInfo.Category
        {
            get { return Resources.IDSCategoryMath; }
        }


        /// <summary>
        ///     Create the specific <see cref="RTNumSamplesMeanFunction" /> class.
        /// </summary>
        /// <param name="mf">A wrapper for the RealTimeFormulaDB module in MTS.</param>
        /// <param name="channel">A reference to its parent <see cref="RTFormulaChannel" />.</param>
        /// <param name="lineNr">The line number corresponding with </param>
        /// <param name="name">The name of the function.</param>
        /// <param name="operands">Contains the input parameters of the function.</param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rt = null;
            // This uses the shared fixed-argument check, so the rules come only from the counts
            // and types declared above.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            if (errorInfo == null)
            {

                rt = new RTNumSamplesMeanFunction(mf, channel, operands, this);
            }

            return rt;
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// The mean over the requested number of samples is computed under this operation code, not in
    /// managed code.
    /// </summary>
    internal class RTNumSamplesMeanFunction : RTFunctionBase
    {
        internal RTNumSamplesMeanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// Operation code for the function.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.AW_NumSamplesMean;
    }
}
