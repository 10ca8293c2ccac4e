/*
 * Registers the SampleCount formula function, which takes one sync sample stream and yields a sync
 * sample stream. RTSampleCountFunctionInfo describes the name, the parameter and the text shown to
 * users. Its CreateRTFunction rejects a null operand array, a wrong operand count or an operand of
 * another kind before it builds an RTSampleCountFunction. That class only supplies the
 * SAMPLE_COUNT operation code and leaves the rest to RTFunctionBase.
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
    /// A 'left-to-right' SampleCount function.
    /// </summary>
    public sealed class RTSampleCountFunctionInfo : IRTFunctionInfo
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
                return "SampleCount";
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
                // The description is formatted with the single parameter name, which is read from
                // a freshly built array.
                return String.Format(Resources.IDSDescriptionSampleCount, ParameterNames[0]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // This is the narrowest input in these functions: only sync samples. Scalars and
                // async or CAN streams are rejected by CheckParameter.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.SyncSamples };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // The output is also sync samples only, rather than the three result kinds of the
                // arithmetic functions.
                return RTFunctionOutputParameterType.SyncSamples;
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
                // This equals ParameterNames.Length, so exactly one operand is allowed.
                return 1;
            }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel,
            int lineNr, String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase function = null;
            errorInfo = null;

            if (operands == null)
            {
                // A null array is reported as the literal expected count 1 against 0 received.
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
                // For example, two operands give the message arguments Name, 1, 2.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int opIdx = 0; opIdx < operands.Length; opIdx++)
                {
                    // Index 0 lies within the minimum, so the single operand is never skipped,
                    // even when it is null.
                    if (opIdx + 1 > MinimumParameterCount && operands[opIdx] == null)
                    {
                        continue;
                    }
                    // The operand is checked against the sync-samples flag. Any error stops the
                    // loop and is returned through errorInfo.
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
                // Built only when no error was recorded. Otherwise null is returned.
                function = new RTSampleCountFunction(mf, channel, operands, this);

            }
            return function;
        }

        public string Category
        {
            get
            {
                // Shown under the math category, the same as Minus, Modulo and Multiply.
                return Resources.IDSCategoryMath;
            }
        }

        public string Example
        {
            get
            {
                return String.Format(Resources.IDSExampleSampleCount, Name);
            }
        }

        public String[] ParameterNames
        {
            get
            {
                // The one slot uses the same name resource as the Minus input.
                return new String[] { Resources.IDSParamNameInput1 };
            }
        }
        #endregion Properties
        #endregion Public Members
    }

    /// <summary>
    /// This class defines a function to count the number of samples computed in a given window.
    /// </summary>
    public class RTSampleCountFunction : RTFunctionBase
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
        internal RTSampleCountFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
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
                // The SAMPLE_COUNT code is the only behaviour this class adds to RTFunctionBase.
                return CtrlRTFormulaDBOperation.SAMPLE_COUNT;
            }
        }
        #endregion Properties
        #endregion Private Members
    }
}
