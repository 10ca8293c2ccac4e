namespace Perception.RTFormulaDatabase.StandardFunctions
{
  using ILO.Engine;
  using Perception.RTFormulaDatabase.Functions;
  using Perception.RTFormulaDatabase.ParseStackItems;
  using Perception.FormulaDatabase.Support;

  /// <summary>
  /// Class to return information about the ATan function.
  /// </summary>
  public sealed class RTAtanFunctionInfo : IRTFunctionInfo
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
        return "ATan"; /* Arc tangent */
      }
    }

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    string IRTFunctionInfo.Name
    {
      get
      {
        return RTAtanFunctionInfo.Name;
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
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionAtan,
                             this.ParameterNames[0]);
      }
    }
     
    /// <summary>
    /// Gets the type of parameters.
    /// </summary>
    public RTFunctionInputParameterType[] ParameterTypes
    {
      get 
      { 
        // The single entry here must stay aligned with the single name in ParameterNames, since
        // the check loop indexes both by operand position.
        return new RTFunctionInputParameterType[] 
                 {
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
    /// Gets the description strings of parameters.
    /// </summary>
    public string[] ParameterDescriptions
    {
      get
      {
        return new string[] 
          {
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput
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
        return 1;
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

      // A null operand array is reported as a count error with 1 expected and 0 given.
      if (operands == null)
      {
        string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                       RTAtanFunctionInfo.Name,
                                       1,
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
                                         RTAtanFunctionInfo.Name,
                                         this.MinimumParameterCount,
                                         operands.Length);
          errorInfo = new ErrorInfo(ErrorStatus.Error,
                                    ErrorType.WrongArgument,
                                    summary);
        }
        else
        {
          // ParameterNames has one entry, so any second operand is rejected here before
          // per-operand checks run.
          if (operands.Length > this.ParameterNames.Length)
          {
            string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                                           RTAtanFunctionInfo.Name,
                                           this.ParameterNames.Length,
                                           operands.Length);
            errorInfo = new ErrorInfo(ErrorStatus.Error,
                                      ErrorType.WrongArgument,
                                      summary);
          }
          else
          {
            // With a minimum of 1 and one name, the loop runs exactly once and the null skip never
            // applies.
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
                                                              RTAtanFunctionInfo.Name);

              if (errorInfo != null)
              {
                break;
              }
            }
          }
        }
      }

      // On any failed check the method returns null and leaves errorInfo set for the caller.
      if (errorInfo == null)
      {
        set = new RTAtanFunction(mf,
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
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleAtan,
                             RTAtanFunctionInfo.Name);
      }
    }

    public string[] ParameterNames
    {
      get
      {
        return new string[] 
                 {
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1
                 };
      }
    }
  } /* end of class RTAtanFunctionInfo */

  /// <summary>
  /// Real Time Atan Function class
  /// </summary>
  public class RTAtanFunction : RTFunctionBase
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RTAtanFunction"/> class.
    /// </summary>
    /// <param name="mf">Instance of formula module object.</param>
    /// <param name="channel">FDB real time formula channel details.</param>
    /// <param name="operands">Operators list.</param>
    /// <param name="functionInfo">Instance of function information object.</param>
    internal RTAtanFunction(IRTFormulaDBWrapper mf,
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
        return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpAtan;
      }
    }


    #endregion

  } /* end of class RTAtanFunction */
} /* end of namespace */
