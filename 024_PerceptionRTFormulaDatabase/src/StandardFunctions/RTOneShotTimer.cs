/*
 * Registers the OneShotTimer formula function, which takes a start event and a period and produces
 * a sync boolean stream. RTOneShotTimerInfo holds the name, the text shown to users and the
 * accepted kinds. Its CreateRTFunction checks the operand array for null, too few operands, too
 * many and then each operand's kind, stopping at the first failure. Only when all checks pass does
 * it build an RTOneShotTimer, which hands the ONE_SHOT_TIMER operation code to RTFunctionBase.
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
    /// A 'right-to-left' One Shot Timer function.
    /// </summary>
    public sealed class RTOneShotTimerInfo : IRTFunctionInfo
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
                return "OneShotTimer";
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
                // Four format arguments are passed: both parameter names, a line break from
                // Environment.NewLine and the function name, so the description text may span
                // lines.
                return String.Format(Resources.IDSDescriptionOneShotTimer,
                    ParameterNames[0], ParameterNames[1], System.Environment.NewLine, Name);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The start event may be a scalar or a sync boolean stream. The period must be a
                // scalar, so a sample stream given as the period fails the kind check.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncBool, RTFunctionInputParameterType.Scalar };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // A single result kind, unlike the arithmetic functions, which can return sync
                // samples, async samples or a scalar.
                return RTFunctionOutputParameterType.SyncBool;
            }
        }

        public String[] ParameterDescriptions
        {
            get
            {
                return new String[] { Resources.IDSParamOneShotTimerStartEvent,
                    Resources.IDSParamOneShotTimerPeriod };
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // This matches the two ParameterNames entries, so both operands are mandatory.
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
                // Unlike the arithmetic functions, the null case reads MinimumParameterCount, so
                // the expected count in the message follows that property.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // For example, three operands produce the message arguments Name, 2, 3.
                String msg = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else
            {
                for (int opIdx = 0; opIdx < operands.Length; opIdx++)
                {
                    // Never true here, because indices 0 and 1 both fall within the minimum of
                    // two.
                    if (opIdx + 1 > MinimumParameterCount && operands[opIdx] == null)
                    {
                        continue;
                    }
                    // Slot 0 is checked against the start-event kinds, and slot 1 against scalar
                    // only.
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
                // Created only with operands that passed every check. On failure the method
                // returns null together with the error.
                function = new RTOneShotTimer(mf, channel, operands, this);

            }
            return function;
        }

        public string Category
        {
            get
            {
                // Listed under the boolean category, which fits its sync boolean result.
                return Resources.IDSCategoryBoolean;
            }
        }

        public string Example
        {
            get
            {
                // The example text also receives a line break as its second format argument.
                return String.Format(Resources.IDSExampleOneShotTimer, Name,
                    System.Environment.NewLine);
            }
        }

        public String[] ParameterNames
        {
            get
            {
                // The slot order here, start event then period, fixes the positions that
                // ParameterTypes and the operand loop rely on.
                return new String[] { Resources.IDSParamNameOneShotTimerStartEvent,
                Resources.IDSParamNameOneShotTimerPeriod};
            }
        }
        #endregion Properties
        #endregion Public Members
    }

    /// <summary>
    /// This class defines a function to perform One Shot Timer operation on doubles.
    /// </summary>
    public class RTOneShotTimer : RTFunctionBase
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
        internal RTOneShotTimer(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
            IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
            //All done!
        }

        #endregion Constructor

        #endregion Functions & Methods

        #region Properties

        //The operation that will be performed.
        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            {
                // Apart from this operation code, all behaviour comes from RTFunctionBase.
                return CtrlRTFormulaDBOperation.ONE_SHOT_TIMER;
            }
        }
        #endregion Properties
        #endregion Private Members
    }
}
