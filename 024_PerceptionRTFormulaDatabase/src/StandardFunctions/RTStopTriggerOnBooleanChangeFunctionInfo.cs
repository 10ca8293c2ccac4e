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
    /// This class defines the RT-Function "StopTriggerOnBooleanChange" This function calls the StopTrigger when the parameter state changes 
    /// from 0 to not 0 (rising edge).
    /// </summary>
    public sealed class RTStopTriggerOnBooleanChangeFunctionInfo : IRTFunctionInfo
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
                return "StopTriggerOnBooleanChange";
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
                return RTStopTriggerOnBooleanChangeFunctionInfo.Name;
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
                return String.Format(Resources.IDSDescriptionStopTriggerOnBooleanChange, this.ParameterNames[0]);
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
                // Only asynchronous booleans are accepted; a synchronous or scalar input fails
                // validation.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.AsyncBool };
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
                // Returns no value, so it can't be used inside another expression.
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
                                Resources.IDSParamStopTriggerOnBooleanChangeInput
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
                return 1;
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
            // Stays null when validation fails; the method's result and errorInfo are exclusive.
            RTFDBChannelBase function = null;

            errorInfo = null;

            // A null operand array is reported as a count error with zero operands.
            if (operands == null)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTStopTriggerOnBooleanChangeFunctionInfo.Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTStopTriggerOnBooleanChangeFunctionInfo.Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    RTStopTriggerOnBooleanChangeFunctionInfo.Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // The only operand is required, so it is always checked, even when null.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        // The operand must be an asynchronous boolean; any other kind yields the
                        // error returned here.
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], RTStopTriggerOnBooleanChangeFunctionInfo.Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // Uses a type not declared among these files; only a validated operand list is passed
            // on.
            if (errorInfo == null)
                function = new RTStopTriggerOnBooleanChangeFunction(mf, channel, operands, this);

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
                return string.Format(Resources.IDSExampleStopTriggerOnBooleanChange, Name);
            } 
        }
	    #endregion
    }
}
