/*
 * Describes the TimedStdDev function, which takes an asynchronous sample input and three scalars,
 * and builds its channel once InputParameterHelper.CheckFixedArguments accepts the operands. Its
 * members are explicit interface implementations reached through IRTFunctionInfo. The
 * RTTimedStdDevFunction it creates contributes only its operation code.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTTimedStdDevFunctionInfo : IRTFunctionInfo
    {
        public static string Name => "TimedStdDev";
        string IRTFunctionInfo.Name => Name;

        /// <summary>
        /// Fills the description from parameter names 0, 1 and 3 (input, time and skip first
        /// samples), with Environment.NewLine as the fourth format argument.
        /// </summary>
        string IRTFunctionInfo.Description => string.Format(Resources.IDSDescriptionTimedStdDev,
            ((IRTFunctionInfo)this).ParameterNames[0],
            ((IRTFunctionInfo)this).ParameterNames[1],
            ((IRTFunctionInfo)this).ParameterNames[3], Environment.NewLine);

        /// <summary>
        /// The four slots line up by index with ParameterNames and ParameterDescriptions: input,
        /// time, Bessel compensation and skip first samples.
        /// </summary>
        RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes => new RTFunctionInputParameterType[]
        {
            RTFunctionInputParameterType.AsyncSamples,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar

        };
        RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType => RTFunctionOutputParameterType.NonReusableAsyncSamplesAsyncSamples;

        string[] IRTFunctionInfo.ParameterDescriptions => new string[]
        {
            Resources.IDSParamInput,
            Resources.IDSParamTimedTime,
            Resources.IDSParamBesselCompensation,
            Resources.IDSParamSkipFirstSamples
        };

        /// <summary>
        /// Two of the four parameters are the declared minimum; the Bessel compensation and
        /// skip-first-samples slots come after them.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount => 2;

        RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rtBase = null;

            // The channel is created only when checking returns no error; otherwise null is
            // returned with errorInfo set.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            if (errorInfo == null)
                rtBase = new RTTimedStdDevFunction(mf, channel, operands, this);

            return rtBase;
        }

        string IRTFunctionInfo.Category => Resources.IDSCategoryMath;
        string IRTFunctionInfo.Example => string.Format(Resources.IDSExampleTimedStdDev, Name);
        string[] IRTFunctionInfo.ParameterNames => new string[]
        {
            Resources.IDSParamNameInput1,
            Resources.IDSParamNameTimedTime,
            Resources.IDSParamNameBesselCompensation,
            Resources.IDSParamNameSkipFirstSamples
        };
    }

    class RTTimedStdDevFunction : RTFunctionBase
    {
        internal RTTimedStdDevFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
        : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.CTRL_RTF_Operation_TimedStdDev;
    }
}
