using System;

using Perception.FormulaDatabase.Support;

using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Class providing information about the Min function.
    /// </summary>
    public sealed class RTMinFunctionInfo : IRTFunctionInfo
    {
        #region Constructor

        #endregion Constructor

        #region Public Constants

        /// <summary>
        /// The name of the function (without any brackets ).
        /// </summary>
        public static string Name
        {
            // This is the name used in formulas and in error messages. Changing it changes the
            // formula syntax.
            get { return "Min"; }
        }
        
        #endregion Public Constants
        
        #region Public Properties

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.Name"/>
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return RTMinFunctionInfo.Name; }
        }

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.Description"/>
        /// </summary>
        public string Description
        {
            get { return string.Format(Resources.IDSDescriptionMin, ParameterNames[0], ParameterNames[1]); }
        }
        
        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.ParameterTypes"/>
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both inputs accept the same kinds, so either may be a scalar or a sample stream.
                return
                    new RTFunctionInputParameterType[]
				{ RTFunctionInputParameterType.Scalar 
				  | RTFunctionInputParameterType.SyncSamples
				  | RTFunctionInputParameterType.AsyncSamples
				  | RTFunctionInputParameterType.CANSamples,
				  RTFunctionInputParameterType.Scalar 
				  | RTFunctionInputParameterType.SyncSamples
				  | RTFunctionInputParameterType.AsyncSamples
				  | RTFunctionInputParameterType.CANSamples,
				};
            }
        }

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.ResultValueType"/>
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // The result may be sync, async or scalar, depending on the inputs.
                return RTFunctionOutputParameterType.SyncSamples 
                       | RTFunctionOutputParameterType.AsyncSamples
                       | RTFunctionOutputParameterType.Scalar;
        }
        }

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.ParameterDescriptions"/>
        /// </summary>
        public string[] ParameterDescriptions
        {
            get
			{ return new string[] 
				{ Resources.IDSParamFirstInput, 
				  Resources.IDSParamSecondInput,
				};
			}
        }

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.MinimumParameterCount"/>
        /// </summary>
        public int MinimumParameterCount
        {
            // Both inputs are required, and there are only two, so exactly two operands are
            // accepted.
            get { return 2; }
        }
        
        /// <summary>
        /// Create the actual function class that implements the Property.
        /// </summary>
        /// <param name="mf">The interface to the MainFrame.</param>
        /// <param name="channel">The RT Channel containing this function.</param>
        /// <param name="lineNr">The line number (not used).</param>
        /// <param name="name">The name of the Property.</param>
        /// <param name="operands">The parameters to pass.</param>
        /// <param name="errorInfo">If creation of the class failed, contains the information 
        /// about why the construction failed.</param>
        /// <returns>A new RT function with the given name and parameters, or <c>null</c> if the
        /// parameters were incorrect.</returns>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out Perception.FormulaDatabase.Support.ErrorInfo errorInfo)
        {
            // On success errorInfo stays null and a function is returned. On failure the result is
            // null and errorInfo holds the reason.
            RTFDBChannelBase result = null;
            errorInfo = null;
            if (operands == null)
            {
                string msg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2, 0);
                errorInfo = new Perception.FormulaDatabase.Support.ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
            }
            else if (operands.Length < this.MinimumParameterCount)
             {
            string msg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, this.MinimumParameterCount, operands.Length);
             errorInfo = new Perception.FormulaDatabase.Support.ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
             }
             else if (operands.Length > this.ParameterNames.Length)
             {
             // There are too many operands.
             string msg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, this.ParameterNames.Length, operands.Length);
             errorInfo = new Perception.FormulaDatabase.Support.ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, msg);
             }
             else
            {
                // An optional parameter can also be filled in. So only check for operands that are actually filled in. 
                for (int i = 0; i < operands.Length; i++)
                {
                    // This is never true here, because the minimum equals the maximum of 2.
                    if ((i + 1 > this.MinimumParameterCount) && (null == operands[i] )) 
                    {
	                    // Optional parameter and not filled in.
                        continue;
                    }
                    // Only the first failing operand is reported, because the loop stops on the
                    // first error.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i], this.ParameterNames[i], Name);

                    // Do not continue when the input is incorrect.
                    if (null != errorInfo)
                    {
                        break;
                    }

                }
            }

            if (null == errorInfo)
            {
                // The info object is passed in, so the function can check the minimum count again
                // when it is deployed.
                result = new RTMinFunction(mf, channel, operands, this);
            }
            return result;
        }


        #endregion Public Properties

        #region Public Methods

        #region Overrides of Object

        #endregion Overrides of Object

        #endregion Public Methods


        #region Implementation of IRTFunctionInfo
        #region Representation/Display

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.Category"/>
        /// </summary>
        public string Category
        {
            get { return Resources.IDSCategoryMath; }
        }

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.Example"/>
        /// </summary>
        public string Example
        {
            get
            {
                return string.Format(Resources.IDSExampleMin, Name);
            }
        }

        /// <summary>
        /// Gets the <see cref="IRTFunctionInfo.ParameterNames"/>
        /// </summary>
        public string[] ParameterNames
        {
            get
			{ return new string[] 
				{ Resources.IDSParamNameInput1, 
				  Resources.IDSParamNameInput2,
				};
			}
        }
        #endregion Representation/Display
        #endregion Implementation of IRTFunctionInfo
    }
    /// <summary>
    /// Class implementing the Min 'function'.
    /// </summary>
    public class RTMinFunction : RTFunctionBase
    {
        #region Public Methods

        /// <summary> Constructs the Min 'function'. Exactly 2 operands required. 
        /// </summary>
        /// <param name="channel">The RT Channel containing the function.</param>
        /// <param name="functionInfo">The function's information.</param>
        /// <param name="operands">The operands to supply to the function.</param>
        /// <param name="mf">The interface to the MainFrame.</param>
        internal RTMinFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #endregion Public Methods

      
        #region Protected Properties

        /// <summary>
        /// Should return the <see cref="CtrlRTFormulaDBOperation"/> that 
        /// represents the operation implemented by this class.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // The min node is created by the mainframe from this operation code and the two
            // operand node ids.
            get { return CtrlRTFormulaDBOperation.Min;  }
        }

        #endregion Protected Properties
    }
}
