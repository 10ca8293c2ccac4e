namespace Perception.RTFormulaDatabase.StandardFunctions
{
  using ILO.Engine;
  using Perception.RTFormulaDatabase.Functions;
  using Perception.RTFormulaDatabase.ParseStackItems;
  using Perception.FormulaDatabase.Support;

  /// <summary>
  /// Class to return information about the DegreesToRadians function.
  /// </summary>
  public sealed class RTDegreesToRadiansFunctionInfo : IRTFunctionInfo
  {
    /// <summary>
    /// All members are explicit interface implementations, so they are reachable only through an
    /// IRTFunctionInfo reference.
    /// </summary>
    string IRTFunctionInfo.Category
    {
      get
      {
        return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath;
      }
    }

    string IRTFunctionInfo.Description
    {
      get
      {
        // The interface-typed local is needed because the explicit ParameterNames member cannot be
        // called through this directly.
        IRTFunctionInfo This = this;

        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionDegreesToRadians,
                             This.ParameterNames[0]);
      }
    }

    string IRTFunctionInfo.Example
    {
      get
      {
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleDegreesToRadians,
                             this.Name);
      }
    }

    /// <summary>
    /// Gets minimum number of parameters required for the function
    /// </summary>
    int IRTFunctionInfo.MinimumParameterCount
    {
      get
      {
        return 1;
      }
    }

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    /// <returns>Function name.</returns>
    private string Name
    {
      // Kept private so the explicit interface Name and the error messages share one string.
      get
      {
        return "DegreesToRadians";
      }
    }

     string IRTFunctionInfo.Name
    {
      get
      {
        return this.Name;
      }
    }

    /// <summary>
    /// Gets texts to describe each parameters of this function
    /// </summary>
    string[] IRTFunctionInfo.ParameterDescriptions
    {
      get
      {
        return new string[] 
          {
            Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput
          };
      }
    }

    string[] IRTFunctionInfo.ParameterNames
    {
      get
      {
        return new string[]
               {
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1
               };
      }
    }

    RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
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

    RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
    {
      get
      {
        return RTFunctionOutputParameterType.SyncSamples
               | RTFunctionOutputParameterType.AsyncSamples
               | RTFunctionOutputParameterType.Scalar;
      }
    }

    /// <summary>
    /// Create Real Time function object for the supported function.
    /// </summary>
    /// <returns>Instance of Real Time function object.</returns>
    RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf,
                                                      RTFormulaChannel channel,
                                                      int lineNr,
                                                      string name,
                                                      RTParseStackItem[] operands,
                                                      out ErrorInfo errorInfo)
    {
      RTFDBChannelBase set = null;

      // Count and type checks are delegated to the shared helper, which receives this object and
      // reads its limits and parameter types through the interface.
      errorInfo = InputParameterHelper.CheckFixedArguments(this,
                                                           this.Name,
                                                           operands);

      if (errorInfo == null)
      {
        // A channel is created only when the helper reported no error; otherwise null is returned
        // with errorInfo set.
        set = new RTDegreesToRadians(mf,
                                     channel,
                                     operands,
                                     this);
      }

      return set;
    }

  } /* end of class RTDegreesToRadiansFunctionInfo */

  /// <summary>
  /// Real Time DegreesToRadians Function class
  /// </summary>
  internal class RTDegreesToRadians : RTFunctionBase
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RTDegreesToRadians"/> class.
    /// </summary>
    /// <param name="mf">Instance of formula module object.</param>
    /// <param name="channel">FDB real time formula channel details.</param>
    /// <param name="operands">Operators list.</param>
    /// <param name="functionInfo">Instance of function information object.</param>
    internal RTDegreesToRadians(IRTFormulaDBWrapper mf,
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
        return CtrlRTFormulaDBOperation.CtrlRTFormulaDBOpDegreesToRadians;
      }
    }

    #endregion

  } /* end of class RTDegreesToRadians */
} /* end of namespace */
