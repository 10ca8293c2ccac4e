/*
 * Describes the TimedMean function, which takes an asynchronous sample input and two scalars, and
 * builds its channel once InputParameterHelper.CheckFixedArguments accepts the operands. Every
 * member is an explicit interface implementation, so callers reach it only through
 * IRTFunctionInfo.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTTimedMeanFunctionInfo : IRTFunctionInfo
    {
        public static string Name => "TimedMean";
        string IRTFunctionInfo.Name => Name;

        /// <summary>
        /// The casts to the interface are needed because ParameterNames is implemented explicitly.
        /// Environment.NewLine is passed as the fourth format argument for the resource text.
        /// </summary>
        string IRTFunctionInfo.Description => string.Format(Resources.IDSDescriptionTimedMean,
            ((IRTFunctionInfo)this).ParameterNames[0],
            ((IRTFunctionInfo)this).ParameterNames[1],
            ((IRTFunctionInfo)this).ParameterNames[2], Environment.NewLine);

        RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes => new RTFunctionInputParameterType[]
        {
            RTFunctionInputParameterType.AsyncSamples,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar
        };

        /// <summary>
        /// The result type is NonReusableAsyncSamplesAsyncSamples, unlike the plain sample result
        /// kinds that Tan declares.
        /// </summary>
        RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType => RTFunctionOutputParameterType.NonReusableAsyncSamplesAsyncSamples;

        string[] IRTFunctionInfo.ParameterDescriptions => new string[]
        {
            Resources.IDSParamInput,
            Resources.IDSParamTimedTime,
            Resources.IDSParamSkipFirstSamples
        };
        /// <summary>
        /// Two of the three parameters are the declared minimum, so the skip-first-samples scalar
        /// comes after the required ones.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount => 2;

        RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rtBase = null;

            // Argument checking is delegated to the helper; the channel is created only when the
            // helper returns a null errorInfo.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            if (errorInfo == null)
                rtBase = new RTTimedMeanFunction(mf, channel, operands, this);

            return rtBase;
        }
        string IRTFunctionInfo.Category => Resources.IDSCategoryMath;

        string IRTFunctionInfo.Example => string.Format(Resources.IDSExampleTimedMean, Name);

        string[] IRTFunctionInfo.ParameterNames => new string[]
        {
            Resources.IDSParamNameInput1,
            Resources.IDSParamNameTimedTime,
            Resources.IDSParamNameSkipFirstSamples
        };
    }

    /// <summary>
    /// This internal class only supplies the TimedMean operation code to RTFunctionBase.
    /// </summary>
    class RTTimedMeanFunction : RTFunctionBase
    {
        internal RTTimedMeanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
        : base(mf, channel, operands, functionInfo)
        {
        }
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.CTRL_RTF_Operation_TimedMean;
    }
}
