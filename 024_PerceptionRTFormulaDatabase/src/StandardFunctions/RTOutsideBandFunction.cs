using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// This class defines the RT-Function "OutsideBand" This function creates a boolean output, depending on whether 
    /// the samples of one or several signals are going out of min / max limit. It can be used e.g. to monitor the sanity 
    /// of an engine speed or the temperature of the motor coolant. The function has two operating modes, either ANY sample 
    /// out of range or ALL samples out of range will result in the configured boolean output
    /// </summary>
    public sealed class RTOutsideBandFunctionInfo : IRTFunctionInfo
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
                return "OutsideBand";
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
                return RTOutsideBandFunctionInfo.Name;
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
                return String.Format(Resources.IDSDescriptionOutsideBand, this.ParameterNames[0]
                    , this.ParameterNames[1], this.ParameterNames[2]);
            }
        }
        #endregion

        #region ParameterTypes

        /// <summary>
        /// Stores the types of parameters this class can handle. Parameter 1 accepts syncronous, asyncronous and 
        /// CAN sample values, whereas all other parameters additionally accept scalar
        /// </summary>
        /// <value>The type of parameters</value>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The first input must be a sample signal; the other two may also be scalar. Order
                // matters because operands are checked by position.
                return new RTFunctionInputParameterType[] {RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples, RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples, RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples };
    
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
                // Result is always boolean, synchronous or asynchronous, never scalar, unlike the
                // inputs.
                return RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool;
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
                return new string[]
                           {
                                Resources.IDSParamInput,
                                Resources.IDSParamInput,
                                Resources.IDSParamInput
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
                return 3;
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
            // Null until validation succeeds; on any error the method returns null with errorInfo
            // set.
            RTFDBChannelBase function = null;

            errorInfo = null;

            // A null operand array is reported as zero operands supplied instead of failing
            // further down.
            if (operands == null)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTOutsideBandFunctionInfo.Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTOutsideBandFunctionInfo.Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    RTOutsideBandFunctionInfo.Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // As every parameter is required, each operand is checked, including null
                    // ones.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        // Checking stops at the first bad operand, so only one error is reported
                        // even when several are wrong.
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], RTOutsideBandFunctionInfo.Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // Creates the engine function only after all three operands have passed.
            if (errorInfo == null)
                function = new RTOutsideBandFunction(mf, channel, operands, this);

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
                return string.Format(Resources.IDSExampleOutsideBand, Name);
            }
        }
	    #endregion
    }

    /// <summary>
    /// Only selects the engine operation for the band check; the comparison itself is not done
    /// here.
    /// </summary>
    public class RTOutsideBandFunction : RTFunctionBase
    {
        internal RTOutsideBandFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            { return CtrlRTFormulaDBOperation.RT_OUTSIDE_BANDOP; }
        }
    }
}
