/*
 * Describes the three-operand InsideBand formula function and builds its runtime channel. The
 * descriptive properties supply the name, localized texts, accepted input kinds and result kinds.
 * CreateRTFunction validates the parsed operands against MinimumParameterCount, ParameterNames and
 * ParameterTypes. When all checks pass, it returns an RTInsideBandFunction bound to this info
 * object. Otherwise it returns null and reports the first problem through errorInfo.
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
    /// Defines the info for the Method InsideBand. For more detailed comments for each variable, 
    /// or method of this class, see the classes which this class is derived from.
    /// </summary>
    public sealed class RTInsideBandFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Static, so the name is usable without an instance; the explicit interface member
        /// forwards to it.
        /// </summary>
        public static string Name
        {
            get
            {
                return "InsideBand";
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
                // Inserts all three parameter names into the localized description, so the
                // description must expect three placeholders.
                return string.Format(
                          Resources.IDSDescriptionInsideBand,
                          ParameterNames[0], ParameterNames[1], ParameterNames[2]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Entries are flag sets indexed by operand position. The first operand must be
                // sample data of a sync, async or CAN kind and may not be a scalar. The second and
                // third also accept scalars. A new array is built on each access.
                return new RTFunctionInputParameterType[]
                      {
                          RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,                         
                          RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,                         
                          RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
                      };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // Unlike the two-operand comparisons, a plain scalar result is not among the
                // result kinds, only synchronous or asynchronous booleans.
                return  RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // The length of this array, 3, is the upper bound on operand count in
                // CreateRTFunction.
                return new string[]
                   {
                      Resources.IDSParamNameInput1,
                      Resources.IDSParamNameInput2,
                      Resources.IDSParamNameInput3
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
                         Resources.IDSParamInput,
                         Resources.IDSParamInput
                      };
            }
        }

        public int MinimumParameterCount
        {
            get
            {
               // Equal to ParameterNames.Length, so exactly three operands are accepted.
               return 3;
            }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name,
                                            RTParseStackItem[] operands, out Perception.FormulaDatabase.Support.ErrorInfo errorInfo)
        {
           var function = (RTFDBChannelBase)null;
           errorInfo = null;
           // Checks run in order, and the first failure decides the error. A null array is
           // reported as 0 operands received against MinimumParameterCount, which is 3.
           if (null == operands)
           {

              var errorMsg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, 0);
              errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, errorMsg);
           }
           else if (operands.Length < this.MinimumParameterCount)
           {

             // Example: two operands give the too-few error, citing 3 expected and 2 received.
             var errorMsg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
             errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, errorMsg);
           }
           else if (operands.Length > this.ParameterNames.Length)
           {

             // Example: four operands give the too-many error, citing 3 allowed and 4 received.
             var errorMsg = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
             errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, errorMsg);
           }
           else
           {
              // Null operands past the minimum count are skipped. Each other operand is checked
              // against the type flags and name at its own index, so a scalar in position 0 fails
              // here.
              for (var i = 0; i < operands.Length; ++i)
              {
                 if (i + 1 > MinimumParameterCount && null == operands[i])
                 {
                    continue;
                 }

                 errorInfo = InputParameterHelper.CheckParameter(operands[i], this.ParameterTypes[i],
                                                     this.ParameterNames[i], Name);

                 // Breaking keeps the first failing operand's error as the result and leaves
                 // function null.
                 if (null != errorInfo)
                 {
                    break;
                 }
              }
           }

           if (null == errorInfo)
           {
             // Built only when no error was recorded; this object becomes the function's info.
             function = new RTInsideBandFunction(mf, channel, operands, this);
           }

           return function;
        }

        public string Category
        {
            get
            {
               // Lists the function under the boolean category, like the other comparison
               // functions here.
               return Resources.IDSCategoryBoolean;
            }
        }

        public string Example
        {
            get
            {
               // The localized example text is formatted with the function name.
               return string.Format(Resources.IDSExampleInsideBand, Name);
            }
        }    
    }
}
