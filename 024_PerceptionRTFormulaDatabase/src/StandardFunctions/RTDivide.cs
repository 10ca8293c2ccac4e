namespace Perception.RTFormulaDatabase.StandardFunctions
{
  using ILO.Engine;
  using Perception.RTFormulaDatabase.Functions;
  using Perception.RTFormulaDatabase.ParseStackItems;
  using Perception.FormulaDatabase.Support;

  /// <summary>
  /// Class to return information about the Divide function.
  /// </summary>
  public sealed class RTDivideFunctionInfo : IRTFunctionInfo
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
        return "Divide";
      }
    }

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    string IRTFunctionInfo.Name
    {
      get
      {
        return RTDivideFunctionInfo.Name;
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
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionDivide,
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
        // Both positions accept the same input kinds, so a scalar may be divided by a sample
        // channel and the reverse.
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
        return RTFunctionOutputParameterType.SyncSamples 
               | RTFunctionOutputParameterType.AsyncSamples 
               | RTFunctionOutputParameterType.Scalar;
      }
    }

    /// <summary>
    /// Gets the names of parameters.
    /// </summary>
    public string[] ParameterNames
    {
      get
      {
        // Index 0 is the dividend and index 1 the divisor; swapping them changes which operand
        // each error message and the description name.
        return new string[] 
          {
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameDividend,
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameDivisor
          };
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
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamDividend,
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamDivisor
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

      // A null operand array is reported as a count error with 2 expected and 0 given.
      if (operands == null)
      {
        string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                       RTDivideFunctionInfo.Name,
                                       2,
                                       0);
        errorInfo = new ErrorInfo(ErrorStatus.Error,
                                  ErrorType.WrongArgument,
                                  summary);
      }
      else
      {
        if (operands.Length < this.MinimumParameterCount)
        {
          string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                         RTDivideFunctionInfo.Name,
                                         this.MinimumParameterCount,
                                         operands.Length);
          errorInfo = new ErrorInfo(ErrorStatus.Error,
                                    ErrorType.WrongArgument,
                                    summary);
        }
        else
        {
          // ParameterNames has two entries, so a third operand is rejected before per-operand
          // checks.
          if (operands.Length > this.ParameterNames.Length)
          {
            string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                                           RTDivideFunctionInfo.Name,
                                           this.ParameterNames.Length,
                                           operands.Length);
            errorInfo = new ErrorInfo(ErrorStatus.Error,
                                      ErrorType.WrongArgument,
                                      summary);
          }
          else
          {
            // Both operands are required, so neither can be skipped as null; the first failing
            // check stops the loop.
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
                                                              RTDivideFunctionInfo.Name);

              if (errorInfo != null)
              {
                break;
              }
            }
          }
        }
      }

      // On any failed check the method returns null and errorInfo carries the reason.
      if (errorInfo == null)
      {
        set = new RTDivideFunction(mf,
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
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleDivide,
                             RTDivideFunctionInfo.Name);
      }
    }

  } /* end of class RTDivideFunctionInfo */

  /// <summary>
  /// Real Time Divide Function class
  /// </summary>
  public class RTDivideFunction : RTFunctionBase
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RTDivideFunction"/> class.
    /// </summary>
    /// <param name="mf">Instance of formula module object.</param>
    /// <param name="channel">FDB real time formula channel details.</param>
    /// <param name="operands">Operators list.</param>
    /// <param name="functionInfo">Instance of function information object.</param>
    internal RTDivideFunction(IRTFormulaDBWrapper mf,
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
        // This value selects the engine operation; the rest of the channel behaviour comes from
        // RTFunctionBase.
        return CtrlRTFormulaDBOperation.division;
      }
    }


    #endregion

  } /* end of class RTDivideFunction */
} /* end of namespace */
