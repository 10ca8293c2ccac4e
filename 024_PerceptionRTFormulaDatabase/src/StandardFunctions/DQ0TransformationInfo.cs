/*
 * Describes the DQ0Transformation formula function to the real-time formula database and builds
 * its runtime object after checking the call's operands. ParameterTypes, ParameterNames and
 * ParameterDescriptions are parallel seven-entry arrays, and each getter returns a new array on
 * every call. CreateRTFunction checks the operands in order: a null array, then too few operands
 * (under five), then too many (over seven). It then checks each operand's type through
 * InputParameterHelper. It constructs a DQ0TransformationFunction only when none of these checks
 * produced an error.
 */
namespace Perception.RTFormulaDatabase.StandardFunctions
{
  using System;
  using Perception.Common;
  using ILO.Engine;
  using Perception.RTFormulaDatabase.Functions;
  using Perception.RTFormulaDatabase.ParseStackItems;
  using Perception.FormulaDatabase.Support;
  using Perception.FormulaDatabase.Functions;

  /// <summary>
  /// Class to return information about the DQ0 Transformation function.
  /// </summary>
  [FunctionLicense(FunctionLicenseAttribute.FunctionLicenseOption.GLOBALSTANDARDENGLISH
                   | FunctionLicenseAttribute.FunctionLicenseOption.GERMAN
                   | FunctionLicenseAttribute.FunctionLicenseOption.ASIAN)]
  public class DQ0TransformationInfo : IRTFunctionInfo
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
        return "DQ0Transformation";
      }
    }

    /// <summary>
    /// Gets name of the function.
    /// </summary>
    string IRTFunctionInfo.Name
    {
      get
      {
        // Forwards to the static Name, so lookups through the interface and direct static access
        // yield the same string.
        return DQ0TransformationInfo.Name;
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
        // Localized text from the resource file, so the wording depends on the current UI culture.
        return Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionDQ0Transformation;
      }
    }

    /// <summary>
    /// Gets the type of parameters.
    /// </summary>
    public RTFunctionInputParameterType[] ParameterTypes
    {
      get 
      { 
        // Index-aligned with ParameterNames: CreateRTFunction reads ParameterTypes[index] for
        // every index below operands.Length, which is capped at ParameterNames.Length, so both
        // arrays must keep the same length and order. The first four inputs must be synchronous
        // sample channels and the last three scalars.
        return new RTFunctionInputParameterType[] 
                 {
                   RTFunctionInputParameterType.SyncSamples,
                   RTFunctionInputParameterType.SyncSamples,
                   RTFunctionInputParameterType.SyncSamples,
                   RTFunctionInputParameterType.SyncSamples,
                   RTFunctionInputParameterType.Scalar,
                   RTFunctionInputParameterType.Scalar,
                   RTFunctionInputParameterType.Scalar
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
        // The result is always a synchronous sample channel, matching the four synchronous sample
        // inputs.
        return RTFunctionOutputParameterType.SyncSamples;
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
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamPhase1Input,
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamPhase2Input,
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamPhase3Input,
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamDQ0ReferenceAngle,
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamDQ0Component,
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamSpaceVectorTransformation,
                 Perception.RTFormulaDatabase.Properties.Resources.IDSParamOrientationRule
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
        // The first five operands are mandatory and the last two optional, so a valid call has
        // five to seven operands.
        return 5;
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

      // Null here means success; every failing branch below replaces it with an ErrorInfo.
      errorInfo = null;

      if (operands == null)
      {
        // A null operand array is reported as zero supplied operands against the minimum of five.
        string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                       DQ0TransformationInfo.Name,
                                       this.MinimumParameterCount,
                                       0);
        errorInfo = new ErrorInfo(ErrorStatus.Error,
                                  ErrorType.WrongArgument,
                                  summary);
      }
      else
      {
        // With three operands, for example, the message reports five required and three given.
        if (operands.Length < this.MinimumParameterCount)
        {
          string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT,
                                         DQ0TransformationInfo.Name,
                                         this.MinimumParameterCount,
                                         operands.Length);
          errorInfo = new ErrorInfo(ErrorStatus.Error,
                                    ErrorType.WrongArgument,
                                    summary);
        }
        else
        {
          // The upper bound comes from the ParameterNames length, seven; a call with eight
          // operands is reported as seven allowed and eight given.
          if (operands.Length > this.ParameterNames.Length)
          {
            string summary = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH,
                                           DQ0TransformationInfo.Name,
                                           this.ParameterNames.Length,
                                           operands.Length);
            errorInfo = new ErrorInfo(ErrorStatus.Error,
                                      ErrorType.WrongArgument,
                                      summary);
          }
          else
          {
            // Indices 5 and 6 are the optional parameters: with six operands where operands[5] is
            // null, 5 + 1 > 5 holds and the entry is skipped. A null at indices 0 to 4 is still
            // passed to CheckParameter.
            for (int index = 0; index < operands.Length; ++index)
            {
              /* Skip checking for fixed parameters. */
              if ((index + 1 > this.MinimumParameterCount)
                  &&
                  (operands[index] == null))
              {
                continue; /* No more checks. */
              }

              // Validates the operand against the allowed type and uses the parameter's display
              // name in any error message.
              errorInfo = InputParameterHelper.CheckParameter(operands[index],
                                                              this.ParameterTypes[index],
                                                              this.ParameterNames[index],
                                                              DQ0TransformationInfo.Name);

              if (errorInfo != null)
              {
                // Stops at the first failing operand, so errorInfo holds only that error.
                break;
              }
            }
          }
        }
      }

      // On any error, set stays null, and the caller receives null together with the filled
      // errorInfo.
      if (errorInfo == null)
      {
        // The operand array is passed on as received, including any null optional entries that the
        // loop skipped.
        set = new DQ0TransformationFunction(mf,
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
        // Places the function in the eDrive category instead of the math category used by the
        // other standard functions.
        return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryeDrive;
      }
    }

    public string Example
    {
      get
      {
        // Fills the localized example template with the function name and the lowercased names of
        // the reference angle (index 3), transformation (index 5) and orientation rule (index 6).
        // The ?. operator hands a null name to Format instead of throwing.
        return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleDQ0Transformation,
                             DQ0TransformationInfo.Name,
                             this.ParameterNames[3]?.ToLower(),
                             this.ParameterNames[5]?.ToLower(),
                             this.ParameterNames[6]?.ToLower());
      }
    }

    #region IRTFunctionInfo Members


    public string[] ParameterNames
    {
      get
      {
        // These names appear in the argument error messages and in the example text, so their
        // order must stay aligned with ParameterTypes and ParameterDescriptions.
        return new string[] 
                 {
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNamePhase1,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNamePhase2,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNamePhase3,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameReferenceAngle,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameComponent,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameTransformation,
                   Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameOrientationRule
                 };
      }
    }

    #endregion
  } /* end of class DQ0TransformationInfo */
} /* end of namespace */
