/*
 * Registers the Modulo formula function, which takes two operands, an input and a modulus.
 * RTModuloFunctionInfo declares the accepted kinds of each operand and the text shown to users.
 * Its CreateRTFunction checks the parsed operands before it builds an RTModuloFunction, in this
 * order: a null array, too few operands, too many, then a kind check per slot that stops at the
 * first mismatch. RTModuloFunction only supplies the MOD operation code to RTFunctionBase.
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
    /// A 'right-to-left' Modulo function.
    /// </summary>
    public sealed class RTModuloFunctionInfo : IRTFunctionInfo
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

        public static string Name
        {
            get
            {
                return "Modulo";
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
                // Both parameter names are passed as format arguments, in slot order.
                return String.Format(Resources.IDSDescriptionModulo,
                    ParameterNames[0], ParameterNames[1]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The first slot, the input, takes scalars or sync, async or CAN samples. The
                // second slot, the modulus, takes only scalars or async samples, so a sync or CAN
                // stream given as the modulus fails CheckParameter.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples, RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.AsyncSamples };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples
                    | RTFunctionOutputParameterType.Scalar;
            }
        }

        public String[] ParameterDescriptions
        {
            get
            {
                return new String[] { Resources.IDSParamInput, Resources.IDSParamModulo };
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // This equals the two entries of ParameterNames, so both operands are required and
                // no slot is optional.
                return 2;
            }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            int lineNr, String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase function = null;
            errorInfo = null;

            if (operands == null)
            {
                // A null operand array reports the expected count as the literal 2 and the
                // received count as 0.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                // Example: a single operand gives the message arguments Name, 2, 1.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Example: three operands give Name, 2, 3, because ParameterNames.Length is the
                // upper bound.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int opIdx = 0; opIdx < operands.Length; opIdx++)
                {
                    // Since the minimum equals the slot count, no index is ever past the minimum.
                    // Null operands are therefore never skipped and reach CheckParameter.
                    if (opIdx + 1 > MinimumParameterCount && operands[opIdx] == null)
                    {
                        continue;
                    }
                    // ParameterTypes and ParameterNames are built anew on every access. Both are
                    // indexed by the same slot, so their order must match.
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
                // Reached only while errorInfo is still null. Otherwise the method returns null
                // and the caller reads the error.
                function = new RTModuloFunction(mf, channel, operands, this);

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
                return String.Format(Resources.IDSExampleModulo, Name);
            }
        }

        /// <summary>
        /// Declared last in the class, but Description and CreateRTFunction above rely on it. Its
        /// order defines which position is the input and which is the modulus.
        /// </summary>
        public String[] ParameterNames
        {
            get
            {
                return new String[] { Resources.IDSParamNameInput1, Resources.IDSParamNameModulus };
            }
        }
        #endregion Properties
        #endregion Public Members
    }

    /// <summary>
    /// This class defines a function to perform Modulo operation on reals.
    /// </summary>
    public class RTModuloFunction : RTFunctionBase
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
        internal RTModuloFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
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
                // The MOD code is what distinguishes this class from the Minus and Multiply
                // functions, which are built on the same RTFunctionBase.
                return CtrlRTFormulaDBOperation.MOD;
            }
        }
        #endregion Properties
        #endregion Private Members
    }
}
