using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;
using System.Linq;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// This class defines the RT-Function "StartStopTriggerOnBooleanChange" This function calls the StopTrigger or 
    /// StartTrigger when the parameter state changes from 0 to not 0 or the other way round. 
    /// For example the RT-CostFormula @Distance@ is only evaluated when the vehicle speed is not 0 and the gear is in drive.
    /// @on
    /// Distance StartStopTriggerOnBooleanChange VehSpd Drive
    /// @oc
    ///In this case @StopTrigger@ is called whenever the vehicle speed become 0 or the gear is no longer in drive and 
    ///@StartTrigger@ is called whenever the vehicle speed becomes not 0 or the gear is in drive.
    /// </summary>
    public sealed class RTStartStopTriggerOnBooleanChangeFunctionInfo : IRTFunctionInfo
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
                return "StartStopTriggerOnBooleanChange";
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
                return RTStartStopTriggerOnBooleanChangeFunctionInfo.Name;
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
                return String.Format(Resources.IDSDescriptionStartStopTriggerOnBooleanChange, this.ParameterNames[0]
                    , this.ParameterNames[1]);
            }
        }
        #endregion

        #region ParameterTypes

        /// <summary>
        /// Stores the types of parameters this class can handle
        /// </summary>
        /// <value>The type of parameters</value>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Only an asynchronous boolean is accepted as the first input; synchronous
                // booleans are rejected, unlike NOT and OR.
                return new RTFunctionInputParameterType[] {RTFunctionInputParameterType.AsyncBool,
                    RTFunctionInputParameterType.Scalar};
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
                // Produces no value; the effect is starting or stopping evaluation in the engine.
                return RTFunctionOutputParameterType.VoidAsync;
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
                                           Resources.IDSParamNameInput2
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
                return new string[]
                           {
                                Resources.IDSParamStartStopTriggerOnBooleanChangeInput1,
                                Resources.IDSParamStartStopTriggerOnBooleanChangeInput2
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
            // Stays null on any validation error, so the caller gets a function or an error, not
            // both.
            RTFDBChannelBase function = null;

            errorInfo = null;

            // A null operand array is reported as zero operands given.
            if (operands == null)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTStartStopTriggerOnBooleanChangeFunctionInfo.Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTStartStopTriggerOnBooleanChangeFunctionInfo.Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    RTStartStopTriggerOnBooleanChangeFunctionInfo.Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Every operand is a required one here, so all are checked, including nulls.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        // Operand 0 must be an asynchronous boolean and operand 1 a scalar;
                        // swapping them fails the check at index 0.
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], RTStartStopTriggerOnBooleanChangeFunctionInfo.Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // The engine function is created only when both operands passed.
            if (errorInfo == null)
                function = new RTStartStopTriggerOnBooleanChangeFunction(mf, channel, operands, this);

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
                return string.Format(Resources.IDSExampleStartStopTriggerOnBooleanChange, Name);
            } 
        }
	    #endregion
    }

    /// <summary>
    /// Only selects the engine operation that starts or stops evaluation on a boolean change.
    /// </summary>
    public class RTStartStopTriggerOnBooleanChangeFunction : RTFunctionBase
    {
        internal RTStartStopTriggerOnBooleanChangeFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            { return CtrlRTFormulaDBOperation.RT_START_STOP_TRIGGER_CHANGE_OP; }
        }
    }
}
