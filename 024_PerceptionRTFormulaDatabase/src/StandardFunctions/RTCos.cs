namespace Perception.RTFormulaDatabase.StandardFunctions
{
  using ILO.Engine;
  using Perception.RTFormulaDatabase.Functions;
  using Perception.RTFormulaDatabase.ParseStackItems;
  using Perception.FormulaDatabase.Support;

  /// <summary>
  /// Class to return information about the Cosine function.
  /// </summary>
  public sealed class RTCosFunctionInfo : IRTFunctionInfo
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
        // The registered name differs from the class name, so formulas must use this string to
        // reach the function.
        return "Cosine"; /* Cos */
      }
    }

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    string IRTFunctionInfo.Name
    {
      get
      {
        return RTCosFunctionInfo.Name;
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
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionCos,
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
                                       RTCosFunctionInfo.Name,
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
                                         RTCosFunctionInfo.Name,
                                         this.MinimumParameterCount,
                                         operands.Length);
          errorInfo = new ErrorInfo(ErrorStatus.Error,
                                    ErrorType.WrongArgument,
                                    summary);
        }
        else
        {
          // ParameterNames has one entry, so a second operand is rejected before per-operand
          // checks.
          if (operands.Length > this.ParameterNames.Length)
          {
            string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                                           RTCosFunctionInfo.Name,
                                           this.ParameterNames.Length,
                                           operands.Length);
            errorInfo = new ErrorInfo(ErrorStatus.Error,
                                      ErrorType.WrongArgument,
                                      summary);
          }
          else
          {
            // Only one operand can reach this loop, and it is always checked because the null skip
            // needs an index past the minimum.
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
                                                              RTCosFunctionInfo.Name);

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
        set = new RTCosFunction(mf,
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
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleCos,
                             RTCosFunctionInfo.Name);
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
  } /* end of class RTCosFunctionInfo */

  /// <summary>
  /// Real Time Cos Function class
  /// </summary>
  public class RTCosFunction : RTFunctionBase
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RTCosFunction"/> class.
    /// </summary>
    /// <param name="mf">Instance of formula module object.</param>
    /// <param name="channel">FDB real time formula channel details.</param>
    /// <param name="operands">Operators list.</param>
    /// <param name="functionInfo">Instance of function information object.</param>
    internal RTCosFunction(IRTFormulaDBWrapper mf,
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
        return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpCos;
      }
    }


    #endregion

  } /* end of class RTCosFunction */
} /* end of namespace */
