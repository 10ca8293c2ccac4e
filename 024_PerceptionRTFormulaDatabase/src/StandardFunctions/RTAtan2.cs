namespace Perception.RTFormulaDatabase.StandardFunctions
{
  using ILO.Engine;
  using Perception.RTFormulaDatabase.Functions;
  using Perception.RTFormulaDatabase.ParseStackItems;
  using Perception.FormulaDatabase.Support;

  /// <summary>
  /// Class to return information about the ATan2 function.
  /// </summary>
  public sealed class RTAtan2FunctionInfo : IRTFunctionInfo
  {

    #region Properties

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    /// <returns>Function name.</returns>
    public static string Name
    {
      get
      {
        return "ATan2";
      }
    }

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    string IRTFunctionInfo.Name
    {
      get
      {
        return RTAtan2FunctionInfo.Name;
      }
    }

    /// <summary>
    /// Description of the function.
    /// </summary>
    /// <returns>Description of the function.</returns>
    public string Description
    {
      get
      {
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionAtan2,
                             this.ParameterNames[0],
                             this.ParameterNames[1]);
      }
    }
     
    /// <summary>
    /// Gets the type of first and second parameters respectively.
    /// </summary>
    public RTFunctionInputParameterType[] ParameterTypes
    {
      get 
      { 
        // Both entries accept the same input kinds, and the index of each entry must match the
        // operand position checked in CreateRTFunction.
        return new RTFunctionInputParameterType[] 
                 {
                   RTFunctionInputParameterType.Scalar
                   | RTFunctionInputParameterType.SyncSamples 
                   | RTFunctionInputParameterType.AsyncSamples 
                   | RTFunctionInputParameterType.CANSamples, 
                   RTFunctionInputParameterType.Scalar
                   | RTFunctionInputParameterType.SyncSamples 
                   | RTFunctionInputParameterType.AsyncSamples 
                   | RTFunctionInputParameterType.CANSamples
                 };
      }
    }

    /// <summary>
    /// Gets the type of result value.
    /// </summary>
    public RTFunctionOutputParameterType ResultValueType
    {
      get
      {
        // CAN samples are accepted as input but are not listed as a result type.
        return RTFunctionOutputParameterType.SyncSamples 
               | RTFunctionOutputParameterType.AsyncSamples 
               | RTFunctionOutputParameterType.Scalar;
      }
    }

    /// <summary>
    /// Gets the description strings of parameters.
    /// </summary>
    public string[] ParameterDescriptions
    {
      get
      {
        return new string[]
          {
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamFirstInput,
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamSecondInput
          };
      }
    }

    /// <summary>
    /// Gets the minimum number of required parameter.
    /// </summary>
    public int MinimumParameterCount
    {
      get
      {
        return 2;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Create Real Time function object for the supported function.
    /// </summary>
    /// <returns>Instance of Real Time function object.</returns>
    public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                             RTFormulaChannel channel,
                                             int lineNr,
                                             string name,
                                             RTParseStackItem[] operands,
                                             out ErrorInfo errorInfo)
    {
      RTFDBChannelBase set = null;

      errorInfo = null;

      // A null operand array is reported as a count error with zero arguments given, so callers
      // get the same message shape as for a short list.
      if (operands == null)
      {
        string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                       RTAtan2FunctionInfo.Name,
                                       2,
                                       0);
        errorInfo = new ErrorInfo(ErrorStatus.Error,
                                  ErrorType.WrongArgument,
                                  summary);
      }
      else
      {
        // Two operands are required; a call with one reports the expected count of 2 against the
        // count actually given.
        if (operands.Length < this.MinimumParameterCount)
        {
          string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                         RTAtan2FunctionInfo.Name,
                                         this.MinimumParameterCount,
                                         operands.Length);
          errorInfo = new ErrorInfo(ErrorStatus.Error,
                                    ErrorType.WrongArgument,
                                    summary);
        }
        else
        {
          // The upper bound is the length of ParameterNames, so the names array, the types array
          // and the descriptions array must keep the same length or the loop below indexes past
          // one of them.
          if (operands.Length > this.ParameterNames.Length)
          {
            string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                                           RTAtan2FunctionInfo.Name,
                                           this.ParameterNames.Length,
                                           operands.Length);
            errorInfo = new ErrorInfo(ErrorStatus.Error,
                                      ErrorType.WrongArgument,
                                      summary);
          }
          else
          {
            // Operands are checked in order and the first failure stops the loop, so only one
            // error is reported per call.
            for (int index = 0; index < operands.Length; ++index)
            {
              /* Skip checking for fixed parameters. */
              if ((index + 1 > this.MinimumParameterCount)
                  &&
                  (operands[index] == null))
              {
                continue; /* No more checks. */
              }

              errorInfo = InputParameterHelper.CheckParameter(operands[index],
                                                              this.ParameterTypes[index],
                                                              this.ParameterNames[index],
                                                              RTAtan2FunctionInfo.Name);

              if (errorInfo != null)
              {
                break;
              }
            }
          }
        }
      }

      // A channel is built only when no check failed; on any error the method returns null with
      // errorInfo set.
      if (errorInfo == null)
      {
        set = new RTAtan2Function(mf,
                                  channel,
                                  operands,
                                  this);
      }

      return set;
    }


    #endregion

    public string Category
    {
      get
      {
        return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath;
      }
    }

    public string Example
    {
      get
      {
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleAtan2,
                             RTAtan2FunctionInfo.Name);
      }
    }

    public string[] ParameterNames
    {
      get
      {
        // Element order fixes which operand each name labels in error messages and in the
        // description text, which reads indices 0 and 1.
        return new string[] 
                 {
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput2,
                 };
      }
    }
  } /* end of class RTAtan2FunctionInfo */

  /// <summary>
  /// Real Time Atan2 Function class
  /// </summary>
  public class RTAtan2Function : RTFunctionBase
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RTAtan2Function"/> class.
    /// </summary>
    /// <param name="mf">Instance of formula module object.</param>
    /// <param name="channel">FDB real time formula channel details.</param>
    /// <param name="operands">Operators list.</param>
    /// <param name="functionInfo">Instance of function information object.</param>
    internal RTAtan2Function(IRTFormulaDBWrapper mf,
                             RTFormulaChannel channel,
                             RTParseStackItem[] operands,
                             IRTFunctionInfo functionInfo)
      : base(mf,
             channel,
             operands,
             functionInfo)
    {
    }

    #endregion

    #region Attributes

    /// <summary>
    /// Gets a integer value, which represents internal engine id for the operation
    /// </summary>
    protected override CtrlRTFormulaDBOperation Operation
    {
      get
      {
        // This value selects the engine operation; every other part of the channel behaviour comes
        // from RTFunctionBase.
        return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpAtan2;
      }
    }


    #endregion

  } /* end of class RTAtan2Function */
} /* end of namespace */
