/*
 * Registers the Minus formula function. RTMinusFunctionInfo gives the function's name, its single
 * operand, the input kinds that operand may have, the result kinds and the text shown to users.
 * Its CreateRTFunction checks the parsed operands before it builds an RTMinusFunction, in this
 * order: a null operand array, too few operands, too many, then each operand's kind, stopping at
 * the first failure. RTMinusFunction adds nothing to RTFunctionBase except the subtraction
 * operation code.
 */
using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// A 'right-to-left' Minus function.
    /// </summary>
    public sealed class RTMinusFunctionInfo : IRTFunctionInfo
    {
        #region Protected Members

        #region Functions & Methods

        #endregion
        #region Properties

        #endregion

        #endregion

        #region Public Members

        #region Functions & Methods
        #endregion
        #region Properties

        /// <summary>
        /// Static, so callers can read the name without an instance. The explicit interface member
        /// below returns this same value, and the error and example messages embed it.
        /// </summary>
        public static string Name
        {
            get
            {
                return "Minus";
            }
        }

        string IRTFunctionInfo.Name
        {
            get
            {
                return Name;
            }
        }

        public string Description
        {
            get
            {
                // ParameterNames builds a new array on each call. Its first entry is the only
                // format argument passed to the resource text.
                return String.Format(Resources.IDSDescriptionMinus,
                    ParameterNames[0]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // There is one slot, and its flags let the operand be a scalar or a sync, async or
                // CAN sample stream. The slot positions must stay in step with ParameterNames,
                // because CreateRTFunction indexes both arrays with the same operand index.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // CAN samples are accepted as input but are not among the result kinds.
                return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples
                    | RTFunctionOutputParameterType.Scalar;
            }
        }

        public String[] ParameterNames
        {
            get
            {
                return new String[] { Resources.IDSParamNameInput1 };
            }
        }

        public String[] ParameterDescriptions
        {
            get
            {
                return new String[] { Resources.IDSParamInput };
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // This equals ParameterNames.Length, so exactly one operand passes the count
                // checks in CreateRTFunction.
                return 1;
            }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            int lineNr, String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // The returned value stays null on every failure path, so callers must read errorInfo
            // to learn the reason.
            RTFDBChannelBase function = null;
            errorInfo = null;

            if (operands == null)
            {
                // A null operand array is reported as zero arguments against an expected count of
                // 1. The 1 is written here directly rather than read from MinimumParameterCount.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Reached when more operands arrive than there are named parameters; for example,
                // two operands give the message arguments Name, 1, 2.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int opIdx = 0; opIdx < operands.Length; opIdx++)
                {
                    // Null operands are skipped only in optional slots past the minimum. With one
                    // slot and a minimum of one this never happens here, so a null first operand
                    // still goes to CheckParameter.
                    if (opIdx + 1 > MinimumParameterCount && operands[opIdx] == null)
                    {
                        continue;
                    }
                    // Checks each operand against the kind flags of the same slot. The first slot
                    // that fails ends the loop, and its error is the one returned.
                    errorInfo = InputParameterHelper.CheckParameter(operands[opIdx], ParameterTypes[opIdx],
                        ParameterNames[opIdx], Name);

                    if (errorInfo != null)
                    {
                        break;
                    }
                }
            }

            if (errorInfo == null)
            {
                // Built only when every check has passed. The operands and this info object are
                // handed to the new function.
                function = new RTMinusFunction(mf, channel, operands, this);

            }
            return function;
        }

        public string Category
        {
            get
            {
                return Resources.IDSCategoryMath;
            }
        }

        public string Example
        {
            get
            {
                return String.Format(Resources.IDSExampleMinus, Name);
            }
        }
        #endregion Properties
        #endregion Public Members
    }

    /// <summary>
    /// This class defines a function to perform Minus operation on reals.
    /// </summary>
    public class RTMinusFunction : RTFunctionBase
    {
        #region Public Members
        #region Functions & Methods
        #endregion Functions & Methods
        #region Properties
        #endregion Properties
        #endregion Public Members

        #region Private Members
        #region Functions & Methods

        #region Constructor
        internal RTMinusFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
            IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
            //All done!
        }

        #endregion Constructor

        #endregion Functions & Methods

        #region Properties

        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            {
                // The only behaviour this class adds: it selects the subtraction operation,
                // applied to the single operand validated above.
                return CtrlRTFormulaDBOperation.subtraction;
            }
        }
        #endregion Properties
        #endregion Private Members
    }
}
