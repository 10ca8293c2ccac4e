/*
 * Describes and builds formula functions that evaluate a signal over detected cycles: a per-cycle
 * standard deviation, a per-cycle THD, an external cycle event source and an IEC 61000 harmonics
 * spectrum. Each Info class gives the formula parser the function's name, localized description
 * and example, parameter names, descriptions and types, result type and minimum argument count.
 * Where it is shown, CreateRTFunction validates the parsed operands before it builds the runtime
 * object. Each runtime class derives from RTFunctionBase and only selects the
 * CtrlRTFormulaDBOperation code it maps to. ExternalCycleEvent returns Cycles, which is the type
 * the other functions expect as their second operand.
 */
using System;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTCycleStdDev

    /// <summary>
    /// Function to calculate standard deviation for one cycle.
    /// </summary>
    public sealed class RTCycleStdDevInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// Overrides the base factory to build an RTCycleStdDev and passes this info object on as
        /// functionInfo. No operand checks are made in this method.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands)
        {
            return new RTCycleStdDev(mf, channel, operands, this);
        }

        /// <summary>
        /// Hides the static Name of RTCycleParamBaseInfo with new. FunctionName below returns it,
        /// so code that goes through the base type still gets CycleStdDev.
        /// </summary>
        public static new string Name
        {
            get { return "CycleStdDev"; }
        }

        internal override string FunctionName
        {
            get { return Name; }
        }

        /// <summary>
        /// Description text about this function.
        /// </summary>
        public override string Description
        {
            // The format fills {0} and {1} with the input and cycle source names. The third
            // parameter name is not passed to the resource text.
            get { return String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionCycleStdDev, ParameterNames[0], ParameterNames[1]); }
        }

        /// <summary>
        /// Example for using function.
        /// </summary>
        public override string Example
        {
            get { return String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleCycleStdDev, Name); }
        }

        /// <summary>
        /// Help description for the function parameters.
        /// </summary>
        public override string[] ParameterDescriptions
        {
            get { return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput, Perception.RTFormulaDatabase.Properties.Resources.IDSParamCycleSource, Perception.RTFormulaDatabase.Properties.Resources.IDSParamBesselCompensation }; }
        }


        /// <summary>
        /// Names of the function parameters.
        /// </summary>
        public override string[] ParameterNames
        {
            get { return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1, Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameCycleDetectSignal, Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameBesselCompensation }; }
        }


        /// <summary>
        /// Type of the Parameters- Scalar, Samples or both.
        /// </summary>
        public override Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            // Index-aligned with ParameterNames and ParameterDescriptions: the synchronous samples
            // to analyse, the cycle source, and a scalar Bessel compensation setting. A new array
            // is built on each read.
            get { return new Functions.RTFunctionInputParameterType[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Cycles, RTFunctionInputParameterType.Scalar }; }
        }
    }


    /// <summary>
    /// Runtime counterpart of CycleStdDev. Evaluation is inherited from RTFunctionBase, and this
    /// class only chooses the engine operation.
    /// </summary>
    public class RTCycleStdDev : RTFunctionBase
    {
        internal RTCycleStdDev(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.eFDB_CycleStdDevAsync; }
        }
    }
    #endregion

    #region RTCycleTHD
    /// <summary>
    /// Implements IRTFunctionInfo directly rather than through RTCycleParamBaseInfo, so it does its
    /// own operand validation in CreateRTFunction. CycleTHD takes the samples, the cycle source and
    /// a minimum cycle frequency.
    /// </summary>
    public sealed class RTCycleTHDInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "CycleTHD"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return RTCycleTHDInfo.Name; }
        }

        /// <summary>
        /// Description text about this function.
        /// </summary>
        public string Description
        {
            get { return String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionCycleTHD, ParameterNames[0], ParameterNames[1]); }
        }

        /// <summary>
        /// Type of the Parameters- Scalar, Samples or both.
        /// </summary>
        public Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            // Parallel to ParameterNames by index. CreateRTFunction checks operand idx against
            // entry idx, so the order here must stay in step with the names and descriptions.
            get { return new Functions.RTFunctionInputParameterType[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Cycles, RTFunctionInputParameterType.Scalar }; }
        }

        /// <summary>
        /// Type of Return Value Scalar- or other Type.
        /// </summary>
        public Functions.RTFunctionOutputParameterType ResultValueType
        {
            // The result is AsyncSamples, not the SyncSamples type of the first input.
            get { return RTFunctionOutputParameterType.AsyncSamples; }
        }

        /// <summary>
        /// Help description for the function parameters.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get { return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput, Perception.RTFormulaDatabase.Properties.Resources.IDSParamCycleSource, Perception.RTFormulaDatabase.Properties.Resources.IDSParamMinCycleFrequency }; }
        }

        /// <summary>
        /// Get the Minimum Parameter Count for the Function.
        /// </summary>
        public int MinimumParameterCount
        {
            // Equals the length of ParameterNames, so CycleTHD accepts exactly three operands: two
            // operands give a count error and four give a too-many error.
            get { return 3; }
        }

        /// <summary>
        /// Checks the operands and creates the function.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retVal = null;
            errorInfo = null;


            // Checks run in this order and stop at the first failure: null array, too few, too
            // many, then each operand's type. Whichever check sets errorInfo leaves retVal null. A
            // null array is reported as a count error with 0 arguments given.
            if (operands == null)
            {
                string msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                // Example: CycleTHD(a, b) has Length 2, which is less than 3, so the message
                // reports 3 expected and 2 given.
                string msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else
            {
                // Walks the operands in order and breaks at the first one whose kind does not
                // match ParameterTypes[idx], so at most one type error is reported.
                for (int idx = 0; idx < operands.Length; idx++)
                {
                    // Operands past the minimum count may be null as omitted optional arguments
                    // and are skipped. Required positions are always passed to CheckParameter,
                    // even when null.
                    if (idx + 1 > MinimumParameterCount && operands[idx] == null)
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[idx], ParameterTypes[idx], ParameterNames[idx], Name);

                    if (errorInfo != null)
                        break;
                }
            }

            // The function object is built only when every check passed. Callers therefore get
            // either a function with null errorInfo, or null with an error.
            if (errorInfo == null)
            {
                retVal = new RTCycleTHD(mf, channel, operands, this);
            }

            return retVal;
        }


        /// <summary>
        /// Get the category for the IRTFunctionInfo
        /// </summary>
        public string Category
        {
            get 
            {
                return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryCycle;
            }
        }

        /// <summary>
        /// Example Text- shows how to use the Function.
        /// </summary>
        public string Example
        {
            get { return String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleCycleTHD, Name, ParameterNames[1]?.ToLower()); }
        }


        /// <summary>
        /// Get the Parameter Names
        /// </summary>
        public string[] ParameterNames
        {
            get { return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1, Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameCycleDetectSignal, Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameMinCycleFrequency }; }
        }
    }


    public class RTCycleTHD : RTFunctionBase
    {
        internal RTCycleTHD(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.eFDB_CycleTHDAsync; }
        }
    }
    #endregion

    #region RTCycleDetect

    /// <summary>
    /// Defines ExternalCycleEvent, which produces a Cycles result from up to four scalar settings:
    /// number of cycles, hold-off time, direction and timeout. Only the first setting is required.
    /// </summary>
    public sealed class RTExternalCycleEventInfo : IRTFunctionInfo
    {
        public static String Name
        {
            get { return "ExternalCycleEvent"; }
        }

        String IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// Description text about this function.
        /// </summary>
        public string Description
        {
            // Environment.NewLine fills {0} so the resource text can break lines. {1} to {3} take
            // the first three parameter names, and the timeout name is not passed.
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionExternalCycleEvent, 
                                    Environment.NewLine, this.ParameterNames[0], this.ParameterNames[1], this.ParameterNames[2]); }
        }

        /// <summary>
        /// Type of the Parameters- Scalar, Samples or both.
        /// </summary>
        public Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // All four operands must be scalars. Unlike the other cycle functions, there is no
                // sample input.
                return new Functions.RTFunctionInputParameterType[] {
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar,
                };
            }
        }

        /// <summary>
        /// Type of Return Value Scalar- or other Type.
        /// </summary>
        public Functions.RTFunctionOutputParameterType ResultValueType
        {
            // Cycles is the type that CycleStdDev, CycleTHD and HarmonicsIEC61000 require for
            // their second operand, so this function's result fits that position.
            get { return RTFunctionOutputParameterType.Cycles; }
        }

        /// <summary>
        /// Help description for the function parameters.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get { return new string[] { 
                        Perception.RTFormulaDatabase.Properties.Resources.IDSParamCycleDetectNumberOfCycles,
                        Perception.RTFormulaDatabase.Properties.Resources.IDSParamCycleDetectHoldOff,
                        Perception.RTFormulaDatabase.Properties.Resources.IDSParamDirection,
                        Perception.RTFormulaDatabase.Properties.Resources.IDSParamTimeout
                        }; }
        }

        /// <summary>
        /// Get the Minimum Parameter Count for the Function.
        /// </summary>
        public int MinimumParameterCount
        {
            // With four parameter names and a minimum of one, from one to four operands are
            // accepted, and positions two to four may be null.
            get { return 1; }
        }

        /// <summary>
        /// Checks the operands and creates the function.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retVal = null;
            errorInfo = null;


            if (operands == null)
            {
                // Same validation sequence as CycleTHDInfo; only the counts used in the messages
                // differ.
                String msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                String msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                String msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else
            {
                for (int idx = 0; idx < operands.Length; idx++)
                {
                    // Example: for operands {n, null, d}, Length is 3. At idx 1 the operand is
                    // null and 2 > 1, so it is skipped, while idx 0 and idx 2 go through
                    // CheckParameter.
                    if (idx + 1 > MinimumParameterCount && operands[idx] == null)
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[idx] ,ParameterTypes[idx], ParameterNames[idx], Name);

                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                retVal = new RTExternalCycleEvent(mf, channel, operands, this);
            }

            return retVal;
        }


        /// <summary>
        /// Get the category for the IRTFunctionInfo
        /// </summary>
        public string Category
        {
            get 
            {
                return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryCycle;
            }
        }

        /// <summary>
        /// Example Text- shows how to use the Function.
        /// </summary>
        public string Example
        {
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleExternalCycleEvent, Name); }
        }


        /// <summary>
        /// Get the Parameter Names
        /// </summary>
        public string[] ParameterNames
        {
            get 
            { 
                return new string[] { 
                       Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameNumberOfCycles,           
                       Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameHoldOffTime,
                       Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameDirection,
                       Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameTimeout,
                }; 
            }
        }
    }

    public class RTExternalCycleEvent : RTFunctionBase
    {
        internal RTExternalCycleEvent(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { 
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.eFDB_ExternalCycleEvent; }
        }
    }
    #endregion

    #region RTHarmonicsIEC61000 and RTPureDFT

    /// <summary>
    /// Defines HarmonicsIEC61000, which returns a Spectrum from synchronous samples and a cycle
    /// source, with an optional rated fundamental frequency as the third operand.
    /// </summary>
    public sealed class RTHarmonicsIEC61000Info : IRTFunctionInfo
    {
        public static String Name
        {
            get { return "HarmonicsIEC61000"; }
        }

        String IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// Description text about this function.
        /// </summary>
        public string Description
        {
            // Only the input parameter name is put into the description text.
            get { return String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSDescriptionHarmonicsIEC61000, ParameterNames[0]); }
        }

        /// <summary>
        /// Type of the Parameters- Scalar, Samples or both.
        /// </summary>
        public Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            get { return new Functions.RTFunctionInputParameterType[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Cycles, RTFunctionInputParameterType.Scalar }; }
        }

        /// <summary>
        /// Type of Return Value Scalar- or other Type.
        /// </summary>
        public Functions.RTFunctionOutputParameterType ResultValueType
        {
            // Spectrum output, unlike the AsyncSamples result of CycleTHD.
            get { return RTFunctionOutputParameterType.Spectrum; }
        }

        /// <summary>
        /// Help description for the function parameters.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get { return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput, Perception.RTFormulaDatabase.Properties.Resources.IDSParamCycleSourceInput, Perception.RTFormulaDatabase.Properties.Resources.IDSParamRatedFundamentalFrequency }; }
        }

        /// <summary>
        /// Get the Minimum Parameter Count for the Function.
        /// </summary>
        public int MinimumParameterCount
        {
            // Two of the three parameters are required, so two or three operands are accepted. A
            // null third operand is skipped by the loop in CreateRTFunction.
            get { return 2; }
        }

        /// <summary>
        /// Checks the operands and creates the function.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr,
            String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retVal = null;
            errorInfo = null;


            if (operands == null)
            {
                String msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                String msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                String msg = String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Fatal, ErrorType.SyntaxError, msg);
            }
            else
            {
                for (int idx = 0; idx < operands.Length; idx++)
                {
                    // Example: with operands {x, c, null}, idx 2 gives 3 > 2 and a null operand,
                    // so the rated frequency check is skipped. The function is then built with
                    // that null left in the operands array.
                    if (idx + 1 > MinimumParameterCount && operands[idx] == null)
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[idx] ,ParameterTypes[idx], ParameterNames[idx], Name);

                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                retVal = new RTHarmonicsIEC61000(mf, channel, operands, this);
            }

            return retVal;

        }


        /// <summary>
        /// Get the category for the IRTFunctionInfo
        /// </summary>
        public string Category
        {
            get 
            {
                return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryCycle;
            }
        }

        /// <summary>
        /// Example Text- shows how to use the Function.
        /// </summary>
        public string Example
        {
            // Each parameter name is lowercased for the example. The ?. operator turns a null
            // resource string into null, which String.Format writes as empty text.
            get { return String.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleHarmonicsIEC61000, Name, ParameterNames[0]?.ToLower(),ParameterNames[1]?.ToLower(), ParameterNames[2]?.ToLower()); }
        }


        /// <summary>
        /// Get the Parameter Names
        /// </summary>
        public string[] ParameterNames
        {
            get { return new string[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1, Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameCycleDetectSignal, Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameRatedFundamentalFrequency }; }
        }
    }

    public class RTHarmonicsIEC61000 : RTFunctionBase
    {
        internal RTHarmonicsIEC61000(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.eFDB_HarmonicsIEC61000; }
        }
    }

    /// <summary>
    /// Runtime function for the eFDB_PureDFT engine operation, built from the same four arguments
    /// as the other runtime classes. Its internal constructor limits construction to this assembly.
    /// </summary>
    public class RTPureDFT : RTFunctionBase
    {
        internal RTPureDFT(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.eFDB_PureDFT; }
        }
    }
    #endregion
}
