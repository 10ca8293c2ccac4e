/*
 * Describes the two-operand Subtract formula function and builds its channel object.
 * RTSubtractFunctionInfo exposes the name, localized texts, the accepted kinds for each of the two
 * operands, and the result kinds. CreateRTFunction checks both operands against those kinds before
 * creating an RTSubtractFunction. The channel class carries no logic beyond passing its arguments
 * to RTFunctionBase and reporting the subtraction operation code.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>Definition of the subtract function</summary>
    public sealed class RTSubtractFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        /// <summary>See IRTFunctionInfo.Name</summary>
        public static string Name
        {
            // Static, so CreateRTFunction can put it in error messages without an instance; the
            // interface member forwards here.
            get { return "Subtract"; }
        }

        /// <summary>See IRTFunctionInfo.Name</summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>See IRTFunctionInfo.Description</summary>
        public string Description
        {
            // Fills two placeholders: the first parameter name (minuend) and the second
            // (subtrahend), in that order.
            get { return string.Format(Resources.IDSDescriptionSubtract, ParameterNames[0], ParameterNames[1]); }
        }

        /// <summary>See IRTFunctionInfo.ParameterTypes</summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Two positions with identical OR-ed flags, so each operand may independently be a
                // scalar or sync, async or CAN samples. A fresh array is built on each access.
                return new RTFunctionInputParameterType[]
                {
                RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples ,
                RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
                };
            }
        }

        /// <summary>See IRTFunctionInfo.ResultValueType</summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
            // Result kinds do not include CANSamples, although both inputs accept it.
            return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples |RTFunctionOutputParameterType.Scalar;
            }
        }

        /// <summary>See IInternalParameterInfo.ParameterNames</summary>
        public string[] ParameterNames
        {
            // Order defines operand meaning: index 0 is named as the minuend and index 1 as the
            // subtrahend. Its length, two, is also the maximum operand count.
            get { return new string[] { Resources.IDSParamNameMinuend, Resources.IDSParamNameSubtrahend }; }
        }

        /// <summary>
        /// Descriptions line up by index with ParameterNames, minuend first.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get
            {
                return new string[] { Resources.IDSParamMinuend, Resources.IDSParamSubtrahend };
            }
        }
        /// <summary>
        /// Equal to the parameter count, so both operands are required and none is optional.
        /// </summary>
        public int MinimumParameterCount
        {
            get { return 2; }
        }

        /// <summary>See IRTFunctionInfo.CreateRTFunction</summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Validation order: null array, fewer than two operands, more than two, then each
            // operand's kind. Any failure returns null with errorInfo set. For example,
            // Subtract(a) fails the minimum check with 2 expected and 1 given, and Subtract(a, b,
            // c) fails the maximum check with 2 allowed and 3 given.
            RTFDBChannelBase newFunction = null;

            errorInfo = null;

            if (operands == null)
            {
                // A null array is reported as a count error with 2 required and 0 supplied.
                string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2/*MinimumParameterCount*/, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                }
                else
                {
                    if (operands.Length > ParameterNames.Length)
                    {
                        string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                        errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                    }
                    else
                    {
                        for (int index = 0; index < operands.Length; index++)
                        {
                            // With two required operands out of two, index + 1 > 2 never holds for
                            // index 0 or 1, so no operand is skipped and a null operand goes to
                            // CheckParameter.
                            if (index + 1 > MinimumParameterCount && operands[index] == null)
                            {
                                continue;
                            }

                            // Index 0 is checked first, so when both operands are invalid the
                            // reported error concerns the minuend.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                // Keeps the first error; continuing would let the second operand's
                                // passing check overwrite errorInfo with null.
                                break;
                            }
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Reached only with errorInfo still null; both validated operands are passed on in
                // their original order.
                newFunction = new RTSubtractFunction(mf, channel, operands, this);
            }

            return newFunction;
        }

        /// <summary>See IRTFunctionInfo.Category. Math is localized</summary>
        public string Category
        {
            get { return Resources.IDSCategoryMath; }
        }

        /// <summary>See IRTFunctionInfo.Example</summary>
        public string Example
        {
            // The localized example receives the function name only.
            get { return string.Format(Resources.IDSExampleSubtract, Name); }
        }

        #endregion IRTFunctionInfo Members
    }

    /// <summary>Implements the subtract function</summary>
    public class RTSubtractFunction : RTFunctionBase
    {
        internal RTSubtractFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Overrides

        /// <summary>See RTFunctionBase.Operation</summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Supplies the subtraction operation code; this override is the only behavior the
            // class adds to RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.subtraction; }
        }

        #endregion Overrides
    }
}
