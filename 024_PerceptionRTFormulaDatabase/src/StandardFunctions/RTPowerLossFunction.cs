using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region Function info class
    /// <summary>
    ///     This class defines a RTPowerLossFunction for the Real Time calculation.
    /// </summary>
    public sealed class RTPowerLossFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo

        /// <summary>
        ///     The name of the function.
        /// </summary>
        public static string Name
        {
            // This string is both passed to the argument check and formatted into the example
            // text, so errors and help show the same function name.
            get { return "PowerLoss"; }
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
                // The resource text must use only placeholders {0} to {2}, which take the three
                // parameter names in order. A higher placeholder index makes string.Format throw a
                // FormatException.
                return string.Format(Resources.IDSDescriptionPowerLoss, intf.ParameterNames[0], intf.ParameterNames[1],
                    intf.ParameterNames[2]);
            }
        }

        /// <summary>
        ///     Usage examples of the function.
        /// </summary>
        string IRTFunctionInfo.Example
        {
            get { return string.Format(Resources.IDSExamplePowerLoss, (object) Name); }
        }

        /// <summary>
        ///     Return the type of value acceptable as input parameter.
        /// </summary>
        RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
        {
            get
            {
                // Each operand may be a scalar or asynchronous samples. The flags are OR-ed so
                // that either kind passes the type check. A fresh array is built on every call, so
                // callers cannot alter what later calls see.
                return new[]
                {
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples,
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples,
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples
                };
            }
        }

        /// <summary>
        ///     Gets the output parameter type of this function
        /// </summary>
        RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
        {
            // The result may be asynchronous samples or a scalar.
            get { return RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar; }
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
                    Resources.IDSParamNameInput2,
                    Resources.IDSParamNamePowerLossMode
                };
            }
        }

        /// <summary>
        ///     List off all parameter descriptions.
        /// </summary>
        string[] IRTFunctionInfo.ParameterDescriptions
        {
            get { return new[] {Resources.IDSParamInput, Resources.IDSParamInput, Resources.IDSParamPowerLossMode}; }
        }

        /// <summary>
        ///     Minimum amount of parameters.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount
        {
            // This equals the length of ParameterNames, so all three operands are required and
            // none is optional.
            get { return 3; }
        }

        /// <summary>
        /// The category the function belongs to.
        /// </summary>
        string IRTFunctionInfo.Category
        {
            get { return Resources.IDSCategoryeDrive; }
        }


        /// <summary>
        ///     Create the specific <see cref="RTPowerLossFunction" /> class.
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
            // The count and the type of every operand are checked against this info object. A
            // non-null result means the channel is not created.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);

            if (errorInfo == null)
            {

                rt = new RTPowerLossFunction(mf, channel, operands, this);
            }

            // This is null whenever errorInfo is set, so callers must check errorInfo before using
            // the result.
            return rt;
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// The class only selects the operation code. The computation itself is carried out by the
    /// acquisition side.
    /// </summary>
    internal class RTPowerLossFunction : RTFunctionBase
    {
        internal RTPowerLossFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        ///     Operation code for the PowerLoss function.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.AW_EDrivePowerLossCalc;
    }
}
