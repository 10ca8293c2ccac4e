/*
 * Describes the NotEqual formula function and builds its runtime channel. The descriptive
 * properties provide the name, localized texts, accepted input kinds and result kinds.
 * CreateRTFunction checks the parsed operands against MinimumParameterCount, ParameterNames and
 * ParameterTypes. When every check passes, it creates an RTNotEqualFunction that holds this info
 * object. On any failure it returns null and sets errorInfo.
 */
using Perception.Common;
using Perception.RTFormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Defines the info for the method NotEqual . For more detailed comments for each variable, 
    /// or method of this class, see the classes which this class is derived from.
    /// </summary>
    public sealed class RTNotEqualFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Static, so the name is available without an instance; the explicit interface member
        /// forwards here.
        /// </summary>
        public static string Name
        {
            get
            {
                return "NotEqual";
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
                // Both parameter names are substituted into the localized description.
                return string.Format(
                          Resources.IDSDescriptionNotEqual,
                          ParameterNames[0], ParameterNames[1]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Entries are flag sets indexed by operand position. Each operand accepts a scalar
                // or sync, async or CAN samples. A fresh array is created on each access.
                return new RTFunctionInputParameterType[]
                      {
                          RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | 
                          RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                          RTFunctionInputParameterType.Scalar  | RTFunctionInputParameterType.SyncSamples | 
                          RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
                      };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // Result kinds: a scalar, or a synchronous or asynchronous boolean.
                return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // The array length, 2, is the upper operand limit used in CreateRTFunction.
                return new string[]
                   {
                      Resources.IDSParamNameInput1,
                      Resources.IDSParamNameInput2
                   };
            }
        }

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

        public int MinimumParameterCount
        {
            get
            {
               // Same as ParameterNames.Length, so exactly two operands are accepted.
               return 2;
            }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name,
                                            RTParseStackItem[] operands, out Perception.FormulaDatabase.Support.ErrorInfo errorInfo)
        {
           var function = (RTFDBChannelBase)null;
           errorInfo = null;
           // The first failing check decides the error, in the order null array, too few, too
           // many, then operand kinds. A null array is reported as 0 received against 2 expected.
           if (null == operands)
           {

              var errorMsg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 2, 0);
              errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, errorMsg);
           }
           else if (operands.Length < this.MinimumParameterCount)
           {

             // Example: one operand gives the too-few error, citing 2 expected and 1 received.
             var errorMsg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
             errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, errorMsg);
           }
           else if (operands.Length > this.ParameterNames.Length)
           {

             // Example: three operands give the too-many error, citing 2 allowed and 3 received.
             var errorMsg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
             errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, errorMsg);
           }
           else
           {
              // Null operands past the minimum count are skipped. Every other operand is checked
              // against the type flags and name at its own position.
              for (var i = 0; i < operands.Length; ++i)
              {
                 if (i + 1 > MinimumParameterCount && null == operands[i])
                 {
                    continue;
                 }

                 errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i],
                                                     this.ParameterNames[i], Name);

                 // Stops at the first invalid operand so its error is returned and no function is
                 // built.
                 if (null != errorInfo)
                 {
                    break;
                 }
              }
           }

           if (null == errorInfo)
           {
             // Reached only with no error recorded; this object becomes the function's info.
             function = new RTNotEqualFunction(mf, channel, operands, this);
           }

           return function;
        }

        public string Category
        {
            get
            {
               // Places the function in the boolean category.
               return Resources.IDSCategoryBoolean;
            }
        }

        public string Example
        {
            get
            {
               // The localized example text is formatted with the function name.
               return string.Format(Resources.IDSExampleNotEqual, Name);
            }
        }    
    }
}
