/*
 * Registers the Multiply formula function, which takes two operands, a multiplicand and a
 * multiplier. Each operand may be a scalar or a sync, async or CAN sample stream.
 * RTMultiplyFunctionInfo supplies the name, the descriptions, the accepted kinds and the result
 * kinds. Its CreateRTFunction checks the operand array for null, then for count, then for kind,
 * before it constructs an RTMultiplyFunction. The created function passes everything to
 * RTFunctionBase and contributes only the multiplication operation code.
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
    /// A 'right-to-left' Multiply function.
    /// </summary>
    public sealed class RTMultiplyFunctionInfo : IRTFunctionInfo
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
        /// The explicit IRTFunctionInfo.Name below returns this value, so the registered name and
        /// the name shown in messages are the same string.
        /// </summary>
        public static string Name
        {
            get
            {
                return "Multiply";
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
                // The multiplicand and multiplier names fill the first two format arguments, in
                // slot order.
                return String.Format(Resources.IDSDescriptionMultiply,
                    ParameterNames[0], ParameterNames[1]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Unlike Modulo, both slots accept the same four kinds. Any mix of scalar and
                // stream operands therefore passes the kind check.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples, RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // Output is limited to sync samples, async samples or a scalar. CAN samples appear
                // only on the input side.
                return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples
                    | RTFunctionOutputParameterType.Scalar;
            }
        }

        public String[] ParameterNames
        {
            get
            {
                return new String[] { Resources.IDSParamNameMultiplicand, Resources.IDSParamNameMultiplier };
            }
        }

        public String[] ParameterDescriptions
        {
            get
            {
                return new String[] { Resources.IDSParamMultiplicand, Resources.IDSParamMultiplier };
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // This matches the two ParameterNames entries, so exactly two operands are
                // accepted.
                return 2;
            }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            int lineNr, String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase function = null;
            // An out parameter must be assigned on every path, so errorInfo is set to null first;
            // null at the end means success.
            errorInfo = null;

            if (operands == null)
            {
                // A null operand array is treated as zero arguments against the literal expected
                // count of 2.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // More operands than the two named slots uses a separate error resource. For
                // example, four operands give Name, 2, 4.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int opIdx = 0; opIdx < operands.Length; opIdx++)
                {
                    // The skip for optional slots cannot apply here, because the minimum equals
                    // the slot count.
                    if (opIdx + 1 > MinimumParameterCount && operands[opIdx] == null)
                    {
                        continue;
                    }
                    // Each helper result replaces errorInfo. The break keeps a later slot from
                    // overwriting the first failure with null.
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
                // Constructed only after all checks pass, and the operands are handed on in their
                // parsed order.
                function = new RTMultiplyFunction(mf, channel, operands, this);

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
                return String.Format(Resources.IDSExampleMultiply, Name);
            }
        }
        #endregion Properties
        #endregion Public Members
    }

    /// <summary>
    /// This class defines a function to perform Multiplication operation on reals.
    /// </summary>
    public class RTMultiplyFunction : RTFunctionBase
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
        internal RTMultiplyFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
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
                // This operation code is the only thing the class adds to RTFunctionBase.
                return CtrlRTFormulaDBOperation.multiplication;
            }
        }
        #endregion Properties
        #endregion Private Members
    }
}
