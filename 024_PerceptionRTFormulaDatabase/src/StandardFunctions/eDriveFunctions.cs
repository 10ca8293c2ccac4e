/*
 * Describes and builds two eDrive formula functions: EfficiencyMode with two operands and
 * EfficiencyValue with three, each accepting scalars or asynchronous samples. Both info classes
 * implement IRTFunctionInfo explicitly, so their metadata can only be reached through an interface
 * reference, which is why they assign this to an IRTFunctionInfo local before reading
 * ParameterNames. CreateRTFunction hands all argument checks to
 * InputParameterHelper.CheckFixedArguments and constructs the internal runtime class only when no
 * error comes back. The runtime classes just select the engine operation.
 */
using System;
using Perception.RTFormulaDatabase.Functions;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Describes EfficiencyMode. The static Name is also what the explicit IRTFunctionInfo.Name
    /// returns.
    /// </summary>
    public sealed class RTEfficiencyModeFunctionInfo : IRTFunctionInfo
    {
        static public String Name
        {
            get { return "EfficiencyMode"; }
        }


        #region IRTFunctionInfo Members

        String IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        string IRTFunctionInfo.Category
        {
            get
            {
                return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryeDrive;
            }
        }

        string IRTFunctionInfo.Description
        {
            get {
                // Description is an explicit interface member, and so is ParameterNames, which is
                // not visible on this directly. The interface-typed local gives access to it.
                IRTFunctionInfo info = this;
                return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionEfficiencyMode, info.ParameterNames[0], info.ParameterNames[1]); 
            }
        }

        string IRTFunctionInfo.Example
        {
            get
            {
                return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleEfficiencyMode, Name);
            }
        }

        /// <summary>
        /// Matches the two parameter names, so both operands are required.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount
        {
            get { return 2; }
        }

        string[] IRTFunctionInfo.ParameterDescriptions
        {
            get
            {
                return new string[] {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput, 
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput,
                };
            }
        }

        string[] IRTFunctionInfo.ParameterNames
        {
            get { return new string[] {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput2 }; 
            }
        }

        Functions.RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
        {
            get
            {
                // Each operand may be a scalar or asynchronous samples; the two kinds are combined
                // with bitwise OR.
                return new Functions.RTFunctionInputParameterType[] {
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples,
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples
                };
            }
        }

        Functions.RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
        {
            // The result type combines the same two kinds.
            get { return RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar ; }
        }

        RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retVal = null;
            // Passing this gives the helper the metadata defined above. Whatever error it returns
            // is handed back unchanged as errorInfo, and retVal stays null.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            if (errorInfo == null)
            {
                retVal = new RTEfficiencyModeFunction(mf, channel, operands, this);
            }

            return retVal;
        }

        #endregion
    }

    /// <summary>
    /// Runtime EfficiencyMode function. Evaluation is inherited from RTFunctionBase, and only the
    /// engine operation is chosen here.
    /// </summary>
    internal class RTEfficiencyModeFunction : RTFunctionBase
    {
        internal RTEfficiencyModeFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            :base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.eFDB_EfficiencyMode; }
        }
    }
    #region EfficiencyValue

    /// <summary>
    /// Describes EfficiencyValue: two inputs, each a scalar or samples, plus a third mode operand.
    /// </summary>
    public sealed class RTEfficiencyValueFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        string IRTFunctionInfo.Category
        {
            get
            {
                return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryeDrive;
            }
        }

        string IRTFunctionInfo.Description
        {
            get 
            {
                IRTFunctionInfo info = this;
                return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionEfficiencyValue,
                                    info.ParameterNames[0], info.ParameterNames[1], info.ParameterNames[2]); 
            }
        }

        string IRTFunctionInfo.Example
        {
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleEfficiencyValue, Name); }
        }

        /// <summary>
        /// All three operands are required, matching the three parameter names.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount
        {
            get { return 3; }
        }

        static public String Name
        {
            get { return "EfficiencyValue"; }
        }

        String IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        string[] IRTFunctionInfo.ParameterDescriptions
        {
            get {
                // The mode description embeds the first two parameter names, so its text refers to
                // the inputs by the names shown to the user.
                IRTFunctionInfo info = this;
                return new string[] {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput,
                    string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSParamEfficiencyValueMode, info.ParameterNames[0], info.ParameterNames[1])
                }; 
            }
        }

        string[] IRTFunctionInfo.ParameterNames
        {
            get
            {
                return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1, 
                                      Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput2, 
                                      Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameEfficiencyValueMode
                };
            }
        }

        Functions.RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
        {
            // The mode operand accepts the same kinds as the two inputs, scalar or asynchronous
            // samples.
            get { return new Functions.RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples, 
                                                                        RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples,
                                                                        RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.AsyncSamples};}
        }

        Functions.RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
        {
            get { return RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar; }
        }

        RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, 
            string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retVal = null;
            // Same flow as EfficiencyMode: helper validation first, construction only on success,
            // and null otherwise.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            if (errorInfo == null)
            {
                retVal = new RTEfficiencyValueFunction(mf, channel, operands, this);
            }

            return retVal;
        }

        #endregion
    }

    internal class RTEfficiencyValueFunction : RTFunctionBase
    {
        internal RTEfficiencyValueFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // Selects the engine's EfficiencyValue operation for this runtime function.
            get { return CtrlRTFormulaDBOperation.eFDB_EfficiencyValue; }
        }
    }
    #endregion
}
