using System;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    using Perception.RTFormulaDatabase.Properties;

    #region Function info class
    /// <summary>
    ///     This class defines a RTNumSamplesStdDevFunction for the Real Time calculation.
    /// </summary>
    public sealed class RTNumSamplesStdDevFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo

        /// <summary>
        ///     The name of the function.
        /// </summary>
        public static string Name
        {
            // The argument check reports errors under this name, and the example text is formatted
            // with it.
            get { return "NumSamplesStdDev"; }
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
                return string.Format(Resources.IDSDescriptionNumSamplesStdDev, new object[]
                {
                    intf.ParameterNames[0],
                    intf.ParameterNames[1],
                    intf.ParameterNames[3],
                    Environment.NewLine
                });
            }
        }

        /// <summary>
        ///     Usage examples of the function.
        /// </summary>
        string IRTFunctionInfo.Example
        {
            get { return string.Format(Resources.IDSExampleNumSamplesStdDev, Name); }
        }

        /// <summary>
        ///     Return the type of value acceptable as input parameter.
        /// </summary>
        RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
        {
            get
            {
                // Only the first operand takes samples. The other three are scalars, matching
                // ParameterNames position by position.
                return new[]
                {
                    RTFunctionInputParameterType.AsyncSamples,
                    RTFunctionInputParameterType.Scalar,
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
                // The order here must match ParameterTypes and ParameterDescriptions, because the
                // check looks all three up by the same index.
                return new[]
                {
                    Resources.IDSParamNameInput1,
                    Resources.IDSParamNameNumSamples,
                    Resources.IDSParamNameBesselCompensation,
                    Resources.IDSParamNameSkipFirstSamples
                };
            }
        }

        /// <summary>
        ///     List off all parameter descriptions.
        /// </summary>
        string[] IRTFunctionInfo.ParameterDescriptions
        {
            get
            {
                return new[]
                {
                    Resources.IDSParamInput, Resources.IDSParamNumSamples, Resources.IDSParamBesselCompensation,
                    Resources.IDSParamSkipFirstSamples
                };
            }
        }

        /// <summary>
        ///     Minimum amount of parameters.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount
        {
            // With a minimum of 2 out of 4 names, anywhere from 2 to 4 operands pass the count
            // check.
            get { return 2; } // The skip samples parameter is optional
        }

        /// <summary>
        /// The category the function belongs to.
        /// </summary>
        string IRTFunctionInfo.Category
        {
            get { return Resources.IDSCategoryMath; }
        }


        /// <summary>
        ///     Create the specific <see cref="RTNumSamplesStdDevFunction" /> class.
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
            // If the check returns an error, no channel is built and null is returned.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            if (errorInfo == null)
            {

                rt = new RTNumSamplesStdDevFunction(mf, channel, operands, this);
            }

            return rt;
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// The standard deviation is computed under this operation code, not in managed code.
    /// </summary>
    internal class RTNumSamplesStdDevFunction : RTFunctionBase
    {
        internal RTNumSamplesStdDevFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// Operation code for the NumSamplesStdDev function.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.AW_NumSamplesStdDev;
    }
}
