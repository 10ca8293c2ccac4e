/*
 * Describes the Sine formula function to the real-time formula database and builds its channel
 * object. RTSinFunctionInfo supplies the metadata a caller reads: the name, localized texts,
 * accepted input kinds, result kinds and parameter names. Through CreateRTFunction it checks
 * parsed operands against that metadata before constructing an RTSinFunction. RTSinFunction adds
 * no logic of its own; it hands its arguments to RTFunctionBase and reports the eSin operation
 * code.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>Definition of the sin function</summary>
    public sealed class RTSinFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        /// <summary>See IRTFunctionInfo.Name</summary>
        public static string Name
        {
            // Static, so callers and the error messages below can use the name without an
            // instance; the explicit interface member forwards here.
            get { return "Sine"; }
        }

        /// <summary>See IRTFunctionInfo.Name</summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>See IRTFunctionInfo.Description</summary>
        public string Description
        {
            // The placeholder in the localized description receives the first and only parameter
            // name.
            get { return string.Format(Resources.IDSDescriptionSin, ParameterNames[0]); }
        }


        /// <summary>See IRTFunctionInfo.ParameterTypes</summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // One entry because the function takes a single operand. The flags are OR-ed, so
                // that operand may be a scalar or sync, async or CAN samples. A new array is built
                // on every access, so changing a returned array affects no later call.
                return new RTFunctionInputParameterType[]
                {
                  RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples
               };
            }
        }

        /// <summary>See IRTFunctionInfo.ResultValueType</summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
            // CANSamples is accepted as input but is not among the result kinds.
            return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar;
            }
        }

        /// <summary>See IRTFunctionInfo.ParameterDescriptions</summary>
        public string[] ParameterDescriptions
        {
            get { return new string[]{ Resources.IDSParamInput}; }
        }

        /// <summary>See IRTFunctionInfo.MinimumParameterCount</summary>
        public int MinimumParameterCount
        {
            get { return 1; }
        }

        /// <summary>See IRTFunctionInfo.CreateRTFunction</summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Checks run in a fixed order: null array, too few operands, too many operands, then
            // each operand's kind. The first failure sets errorInfo and the method returns null.
            // Minimum and maximum are both 1 here, so Sine(x) with operands.Length 1 reaches the
            // per-operand check, while two operands fail with the too-many message reporting 1
            // allowed and 2 given.
            RTFDBChannelBase newFunction = null;

            errorInfo = null;

            // A null array is reported as an argument-count error with zero operands supplied.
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
                    if (operands.Length > ParameterNames.Length)
                    {
                        string sError = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name, ParameterNames.Length, operands.Length);
                        errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgument, sError);
                    }
                    else
                    {
                        for (int index = 0; index < operands.Length; index++)
                        {
                            // Skips null operands only when they lie past the minimum count.
                            // Because the minimum equals the parameter count, this never fires
                            // here, and a null first operand still goes to CheckParameter.
                            if (index + 1 > MinimumParameterCount && operands[index] == null)
                            {
                                continue;
                            }

                            // ParameterTypes and ParameterNames are indexed by operand position,
                            // so both need an entry for every operand that ParameterNames.Length
                            // allows.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                // Stops at the first failure. Continuing would let a later passing
                                // operand overwrite errorInfo with null, and the function would
                                // then be built despite the error.
                                break;
                            }
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Reached only when every check left errorInfo null; this info object is handed on
                // together with the operands.
                newFunction = new RTSinFunction(mf, channel, operands, this);
            }

            return newFunction;
        }

        /// <summary>See IRTFunctionInfo.Category. Math is localized</summary>
        public string Category
        {
            get { return Resources.IDSCategoryMath; }
        }

        /// <summary>See IRTFunctionInfo.Example</summary>
        public string Example
        {
            get { return string.Format(Resources.IDSExampleSin, Name); }
        }

        #endregion IRTFunctionInfo Members

        #region IInternalParameterInfo Members

        /// <summary>See IInternalParameterInfo.ParameterNames</summary>
        public string[] ParameterNames
        {
            get { return new string[] { Resources.IDSParamNameInput1 }; }
        }

        #endregion IInternalParameterInfo Members
    }

    /// <summary>Implements the sin function</summary>
    public class RTSinFunction : RTFunctionBase
    {
        internal RTSinFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Overrides

        /// <summary>See RTFunctionBase.Operation</summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Supplies eSin as this channel's operation; the constructor only forwards its
            // arguments to RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.eSin; }
        }

        #endregion Overrides
    }
}
