using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// This class defines the RT-Function "OR" It performs a bit-by-bit OR operation on a list of input boolean signals.
    /// </summary>
    public sealed class RTOrFunctionInfo : IRTFunctionInfo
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
                return "Or";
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
                return RTOrFunctionInfo.Name;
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
                return String.Format(Resources.IDSDescriptionOr, this.ParameterNames[0], this.ParameterNames[1]);
            }
        }
        #endregion

        #region ParameterTypes

        /// <summary>
        /// Stores the types of parameters this class can handle. Accepts syncronous and asyncronous boolean values 
        /// as well as scalar
        /// </summary>
        /// <value>The type of parameters</value>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Two identical entries, one for each input; either input may be scalar,
                // synchronous or asynchronous boolean.
                return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool,
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool };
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
                return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool;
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
            // Stays null unless every check passes, so a caller sees either a function or an
            // error.
            RTFDBChannelBase function = null;

            errorInfo = null;

            // A null operand array is treated as zero operands and reported as a count error.
            if (operands == null)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTOrFunctionInfo.Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                    RTOrFunctionInfo.Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string text = String.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                    RTOrFunctionInfo.Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, text);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Both operands are required, so every index passes this test and null
                    // operands go to CheckParameter as well.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        // Operand i is checked against entry i of ParameterTypes and
                        // ParameterNames; adding a third input means extending all of these arrays
                        // together.
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], RTOrFunctionInfo.Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // The engine function is created only when no operand produced an error.
            if (errorInfo == null)
                function = new RTOrFunction(mf, channel, operands, this);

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
                return string.Format(Resources.IDSExampleOr, Name);
            } 
        }

	    #endregion
    }

    /// <summary>
    /// Only maps the function onto the engine OR operation; evaluation happens in the engine.
    /// </summary>
    public class RTOrFunction : RTFunctionBase
    {
        internal RTOrFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            { return CtrlRTFormulaDBOperation.RT_OR_OP; }
        }
    }
}
