using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// This class defines the RT-Function "SetAlarm" This function sets an alarm, either for current event or event zero.
    /// You need to specify the name of the formula you want to alert and you can choose if the alarm must be set for this 
    /// event or for the event zero
    /// </summary>
    public sealed class RTSetAlarmFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Interface Members

        #region Name

        /// <summary>
        /// Gets the name of the class
        /// </summary>
        /// <value>The name of the class</value>
        public static string Name
        {
            get
            {
                return "SetAlarm";
            }
        }

        /// <summary>
        /// Gets the name of the class
        /// </summary>
        /// <value>The name of the class</value>
        string IRTFunctionInfo.Name
        {
            get
            {
                return RTSetAlarmFunctionInfo.Name;
            }
        }

        #endregion

        #region Description
        /// <summary>
        /// Gets the description string 
        /// </summary>
        /// <value>The description string</value>
        public string Description
        {
            get
            {
                return String.Format(Resources.IDSDescriptionSetAlarm, this.ParameterNames[0]
                    , this.ParameterNames[1], this.ParameterNames[2]);
            }
        }
        #endregion

        #region ParameterTypes

        /// <summary>
        /// Stores the types of parameters this class can handle. Only parameter 1 will accept syncronous and 
        /// asyncronous boolean values, whereas all other parameters can only handle scalar
        /// </summary>
        /// <value>The type of parameters</value>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The second entry ORs Scalar with itself, so it is the same flag as the third
                // entry: scalar only.
                return new RTFunctionInputParameterType[] {RTFunctionInputParameterType.SyncBool |
                    RTFunctionInputParameterType.AsyncBool, RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar };
            }
        }

        #endregion

        #region ResultValueType
        /// <summary>
        /// Gets the data type of the result
        /// </summary>
        /// <value>The data type of the result</value>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // Produces no value, so this function can't feed another expression.
                return RTFunctionOutputParameterType.VoidSync;
            }
        }
        #endregion

        #region ParameterNames

        /// <summary>
        /// Gets the parameter names
        /// </summary>
        /// <value>The names of the parameters</value>
        public string[] ParameterNames
        {
            get
            {
                return new string[]
                                         {
                                              Resources.IDSParamNameInput1,
                                              Resources.IDSParamNameInput2,
                                              Resources.IDSParamNameInput3
                                         };
            }
        }
        #endregion

        #region ParameterDescriptions

        /// <summary>
        /// Gets the parameter description
        /// </summary>
        /// <value>The names of the parameters</value>
        public string[] ParameterDescriptions
        {
            get
            {
                // These descriptions differ from the names: the inputs are the alarm signal, alarm
                // type and event-zero choice.
                return new string[]
                           {
                                Resources.IDSParamAlarmInput,
                                Resources.IDSParamSetAlarmTypeInput,
                                Resources.IDSParamEventZeroAlarm
                           };
            }
        }
        #endregion

        #region MinimumParameterCount

        /// <summary>
        /// Gets the minimum number of expected parameters
        /// </summary>
        /// <value>The number of expected parameters</value>
        public int MinimumParameterCount
        {
            get
            {
                return 2;
            }
        }
        #endregion

        #region Create Function
        /// <summary>
        /// Creates a new instance of the function with the specified parameters
        /// </summary>
        /// <param name="lineNr">The current formula line number</param>
        /// <param name="name">the name of the function</param>
        /// <param name="operands">Operands of the function</param>
        /// <param name="errorInfo">error infos</param>
        /// <returns>An instance which supports IRTFunction</returns>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel
            , int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Null until every check passes; callers must test errorInfo or a null result.
            RTFDBChannelBase function = null;

            errorInfo = null;

            // A null operand array counts as zero operands and yields the too-few error.
            if (operands == null)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTSetAlarmFunctionInfo.Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTSetAlarmFunctionInfo.Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    RTSetAlarmFunctionInfo.Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // The first two operands are always checked; the optional third is checked
                    // only when not null, so a null third operand is accepted.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        // Checks by position: index 0 against the boolean types and the others
                        // against scalar only.
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], RTSetAlarmFunctionInfo.Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // The engine function is only built when no operand raised an error.
            if (errorInfo == null)
                function = new RTSetAlarmFunction(mf, channel, operands, this);

            return function;
        }
        #endregion

        /// <summary>
        /// Gets the category of the RT-Function. This information is to used to sort the dialogs
        /// </summary>
        /// <value>The category</value>
        public string Category
        {
            get
            {
                return Resources.IDSCategoryBoolean;
            }
        }

        /// <summary>
        /// Gets the example string for the function (description and context).
        /// </summary>
        public string Example
        {
            get
            {
                return string.Format(Resources.IDSExampleSetAlarm, Name);
            }
        }

	    #endregion
    }

    /// <summary>
    /// Only maps the function to the engine alarm operation.
    /// </summary>
    public class RTSetAlarmFunction : RTFunctionBase
    {
        internal RTSetAlarmFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            { return CtrlRTFormulaDBOperation.RT_SET_ALARM_OP; }
        }
    }
}
