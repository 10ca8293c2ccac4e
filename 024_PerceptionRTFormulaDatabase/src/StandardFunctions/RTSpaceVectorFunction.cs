/*
 * Defines two eDrive-category formula functions, a forward and an inverse space vector
 * transformation, each as an info/channel pair. Each info class declares five operands: three
 * sync-sample inputs followed by two scalars. The first four operands are required and the fifth
 * may be left out. CreateRTFunction in each info class checks the operands against these
 * declarations and builds the matching RTFunctionBase subclass only if no check fails. The two
 * channel classes differ only in the operation code they report, eSpaceVector or eSpaceVectorInv.
 * Both info classes carry the same FunctionLicense options.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>Definition of the space vector function</summary>
    [FunctionLicense(FunctionLicenseAttribute.FunctionLicenseOption.EnginePackage_Standard |
      FunctionLicenseAttribute.FunctionLicenseOption.RTFormulaDB_Standard |
      FunctionLicenseAttribute.FunctionLicenseOption.RTFormulaDB_Professional)]
    public sealed class RTSpaceVectorInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        /// <summary>See IRTFunctionInfo.Name</summary>
        public static string Name
        {
            // Static, so error messages and callers can use the name without an instance; the
            // explicit interface member forwards here.
            get { return "SpaceVectorTransformation"; }
        }

        /// <summary>See IRTFunctionInfo.Name</summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>See IRTFunctionInfo.Description</summary>
        public string Description
        {
            get { return Resources.IDSDescriptionSpaceVectorTransformation; }
        }

        /// <summary>See IRTFunctionInfo.ParameterTypes</summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Position matters: indices 0 to 2 must be sync samples and indices 3 and 4
                // scalars. CreateRTFunction reads this array by the same index as ParameterNames,
                // so the two arrays must stay the same length and in the same order.
                return new RTFunctionInputParameterType[]
                {
                  RTFunctionInputParameterType.SyncSamples,
                  RTFunctionInputParameterType.SyncSamples,
                  RTFunctionInputParameterType.SyncSamples,
                  RTFunctionInputParameterType.Scalar,
                  RTFunctionInputParameterType.Scalar
                };
            }
        }

        /// <summary>See IRTFunctionInfo.ResultValueType</summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            // Unlike the single-input math functions, the result is declared as sync samples only.
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        /// <summary>See IRTFunctionInfo.ParameterDescriptions</summary>
        public string[] ParameterDescriptions
        {
            // Five descriptions, one per position in ParameterNames and ParameterTypes.
            get { return new string[]{ Resources.IDSParamPhase1Input, Resources.IDSParamPhase2Input,
                                        Resources.IDSParamPhase3Input, Resources.IDSParamNameComponent_SpaceVector,
                                        Resources.IDSParamNameTransformation_SpaceVector}; }

        }

        /// <summary>
        /// Four required operands out of five; the fifth may be omitted or passed as null.
        /// </summary>
        public int MinimumParameterCount => 4;

        /// <summary>See IRTFunctionInfo.CreateRTFunction</summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // The checks run in this order: null array, fewer than four operands, more than five
            // operands, then each operand against its declared type. The first error ends
            // validation and the method returns null with errorInfo set.
            RTFDBChannelBase                newFunction = null;

            errorInfo = null;

            if (operands == null)
            {
                // A null operand array is reported as an argument-count error with zero operands
                // supplied.
                string                      sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1/*MinimumParameterCount*/, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    string                  sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                }
                else
                {
                    // The upper bound comes from the length of ParameterNames, which is five, so
                    // six operands produce the too-many message with 5 and 6.
                    if (operands.Length > ParameterNames.Length)
                    {
                        string                  sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                        errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                    }
                    else
                    {
                        for (int index = 0; index < operands.Length; index++)
                        {
                            // Only position 4 can be skipped, because index + 1 > 4 holds only for
                            // index 4. For example, five operands whose last is null skip the
                            // check at index 4, while a null at index 2 (index + 1 = 3) is still
                            // passed to CheckParameter.
                            if (index + 1 > MinimumParameterCount && operands[index] == null)
                            {
                                continue;
                            }
                            
                            // Checks the operand against the flags at the same index; for example,
                            // index 3 must match Scalar and is reported under the fourth parameter
                            // name.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                // Breaking keeps the first error; without it a later passing check
                                // would reset errorInfo to null and the function would still be
                                // built.
                                break;
                            }
                        }
                    }
                }
            }
            
            if (errorInfo == null)
            {
                // Reached only when validation left errorInfo null; the original operands array,
                // possibly with a null fifth entry, goes to the channel unchanged.
                newFunction = new RTSpaceVector(mf, channel, operands, this);
            }

            return newFunction;
        }

        /// <summary>See IRTFunctionInfo.Category. eDrive is localized</summary>
        public string Category
        {
            get { return Resources.IDSCategoryeDrive; }
        }

        /// <summary>See IRTFunctionInfo.Example</summary>
        public string Example
        {
            // Fills the localized example with the function name and the fifth parameter name in
            // lower case. ToLower uses the current culture, and the null-conditional operator
            // yields null for a null name instead of throwing.
            get { return string.Format(Resources.IDSExampleSpaceVector, Name, ParameterNames[4]?.ToLower()); }
        }

        #endregion IRTFunctionInfo Members

        #region IInternalParameterInfo Members

        /// <summary>See IInternalParameterInfo.ParameterNames</summary>
        public string[] ParameterNames
        {
            // Length five sets the upper operand count; index 4 is also read by Example.
            get { return new string[]{ Resources.IDSParamNameInput1, Resources.IDSParamNameInput2,
                                        Resources.IDSParamNameInput3, Resources.IDSParamNameComponent,
                                        Resources.IDSParamNameTransformation};}
        }

        #endregion IInternalParameterInfo Members
    }

    /// <summary>
    /// Channel for the forward transformation; it adds no state and only reports its operation code
    /// through the override below.
    /// </summary>
    public class RTSpaceVector : RTFunctionBase
    {
        internal RTSpaceVector(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
              : base(mf, channel, operands, functionInfo)
        {
        }

        #region Overrides

        /// <summary>See RTFunctionBase.Operation</summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Distinguishes this channel from RTSpaceVectorInv, which is otherwise identical.
            get { return CtrlRTFormulaDBOperation.eSpaceVector; }
        }

        #endregion Overrides
    }

    /// <summary>Definition of the space vector Inverse function</summary>
    [FunctionLicense(FunctionLicenseAttribute.FunctionLicenseOption.EnginePackage_Standard |
      FunctionLicenseAttribute.FunctionLicenseOption.RTFormulaDB_Standard |
      FunctionLicenseAttribute.FunctionLicenseOption.RTFormulaDB_Professional)]
    public sealed class RTSpaceVectorInfoInv : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        /// <summary>See IRTFunctionInfo.Name</summary>
        public static string Name
        {
            // Distinct from the forward transformation's name, so the two functions can be told
            // apart.
            get { return "SpaceVectorInverseTransformation"; }
        }

        /// <summary>See IRTFunctionInfo.Name</summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>See IRTFunctionInfo.Description</summary>
        public string Description
        {
            get { return Resources.IDSDescriptionSpaceVectorInvTransformation; }
        }

        /// <summary>See IRTFunctionInfo.ParameterTypes</summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Same layout as the forward transformation: three sync-sample inputs, then two
                // scalars, read by index during validation.
                return new RTFunctionInputParameterType[]
                {
                  RTFunctionInputParameterType.SyncSamples,
                  RTFunctionInputParameterType.SyncSamples,
                  RTFunctionInputParameterType.SyncSamples,
                  RTFunctionInputParameterType.Scalar,
                  RTFunctionInputParameterType.Scalar
                };
            }
        }

        /// <summary>See IRTFunctionInfo.ResultValueType</summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        /// <summary>See IRTFunctionInfo.ParameterDescriptions</summary>
        public string[] ParameterDescriptions
        {
            // The first three descriptions differ from the forward transformation; the last two
            // positions use a different component text and the same transformation text.
            get { return new string[]{ Resources.IDSParamAlphaInput, Resources.IDSParamBetaInput,
                                        Resources.IDSParamZeroInput, Resources.IDSParamNameComponent_SpaceVectorInverse,
                                        Resources.IDSParamNameTransformation_SpaceVector}; }

        }

        /// <summary>
        /// As in the forward transformation, four operands are required and the fifth may be
        /// omitted.
        /// </summary>
        public int MinimumParameterCount => 4;


        /// <summary>See IRTFunctionInfo.CreateRTFunction</summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Same validation sequence as RTSpaceVectorInfo.CreateRTFunction; the only difference
            // is the channel type built on success.
            RTFDBChannelBase newFunction = null;

            errorInfo = null;

            if (operands == null)
            {
                string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1/*MinimumParameterCount*/, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                }
                else
                {
                    // Five names set the maximum, so six or more operands fail here before any
                    // type check runs.
                    if (operands.Length > ParameterNames.Length)
                    {
                        string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                        errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                    }
                    else
                    {
                        for (int index = 0; index < operands.Length; index++)
                        {
                            // Only index 4 can be skipped when null, because it is the only
                            // position past the four required operands.
                            if (index + 1 > MinimumParameterCount && operands[index] == null)
                            {
                                continue;
                            }
                            
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                // The first failing operand's error is kept and the rest are not
                                // checked.
                                break;
                            }
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Built only when errorInfo is still null after all checks.
                newFunction = new RTSpaceVectorInv(mf, channel, operands, this);
            }

            return newFunction;
        }

        /// <summary>See IRTFunctionInfo.Category. eDrive is localized</summary>
        public string Category
        {
            get { return Resources.IDSCategoryeDrive; }
        }

        /// <summary>See IRTFunctionInfo.Example</summary>
        public string Example
        {
            // Uses the fifth parameter name in lower case, like the forward transformation's
            // example, but fills a different localized template.
            get { return string.Format(Resources.IDSExampleSpaceVectorInv, Name, ParameterNames[4]?.ToLower()); }
        }

        #endregion IRTFunctionInfo Members

        #region IInternalParameterInfo Members

        /// <summary>See IInternalParameterInfo.ParameterNames</summary>
        public string[] ParameterNames
        {
            // The last two names are the same resources as in the forward transformation; only the
            // first three differ.
            get { return new string[]{ Resources.IDSParamNameAlpha, Resources.IDSParamNameBeta, Resources.IDSParamNameZeroSystem,
                                        Resources.IDSParamNameComponent, Resources.IDSParamNameTransformation}; }
        }

        #endregion IInternalParameterInfo Members
    }

    /// <summary>
    /// Channel for the inverse transformation; it differs from RTSpaceVector only in the operation
    /// code it reports.
    /// </summary>
    public class RTSpaceVectorInv : RTFunctionBase
    {
        internal RTSpaceVectorInv(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
              : base(mf, channel, operands, functionInfo)
        {
        }

        #region Overrides

        /// <summary>See RTFunctionBase.Operation</summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Selects the inverse operation code.
            get { return CtrlRTFormulaDBOperation.eSpaceVectorInv; }
        }

        #endregion Overrides
    }
}
