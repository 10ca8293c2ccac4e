/*
 * Describes a fieldbus-category formula function that takes two scalars, a fieldbus index and an
 * initial value, and produces a scalar. The properties supply the name, the localized texts and
 * the expected parameter kinds. CreateRTFunction uses the counts and kinds to validate the parsed
 * operands, and only when no check fails does it build an RTSetScalarFromFieldbusFunction that
 * receives this info object. Any failure is returned through errorInfo together with a null
 * result, so callers must read errorInfo before using the returned channel.
 */
using Perception.FormulaDatabase;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Functions;
using RTFDB = Perception.RTFormulaDatabase;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <sum>
    /// Function information for the SetScalarFromFieldbus function.
    /// </sum>
    public sealed class RTSetScalarFromFieldbusFunctionInfo : IRTFunctionInfo
    {
        /// <doc:FS name="RTSetScalarFromFieldbusFunctionInfo.Name">
        /// The name of this function.
        /// </doc:FS>
        public static string Name
        {
            get { return "SetScalarFromFieldbus"; }
        }

        /// <summary>
        /// A static property cannot implement the interface's instance member, so this explicit
        /// implementation forwards to the static Name, and both routes yield the same string.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <sum>
        /// Returns the description.
        /// </sum>
        public string Description
        {
            // The resource text is formatted with the two parameter names as {0} and {1}; a
            // placeholder beyond {1} in the resource would make string.Format throw
            // FormatException.
            get { return string.Format(RTFDB.Properties.Resources.IDSDescriptionSetScalarFromFieldbus, ParameterNames[0], ParameterNames[1]); }
        }

        /// <sum>
        /// Returns which input parameters are available.
        /// </sum>
        public RTFDB.Functions.RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Each call builds a new array, so a caller changing it affects no later call. The
                // order matches ParameterNames, with index 0 for the fieldbus index and index 1
                // for the initial value.
                return new RTFDB.Functions.RTFunctionInputParameterType[] {
                    RTFDB.Functions.RTFunctionInputParameterType.Scalar,
                    RTFDB.Functions.RTFunctionInputParameterType.Scalar
                };
            }
        }

        /// <sum>
        /// Returns which output parameter is available.
        /// </sum>
        public RTFDB.Functions.RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFDB.Functions.RTFunctionOutputParameterType.Scalar; }
        }

        /// <sum>
        /// The names of the parameters used in the function.
        /// </sum>
        public string[] ParameterNames
        {
            get { return new string[] { RTFDB.Properties.Resources.IDSParamNameFieldbusIndex, RTFDB.Properties.Resources.IDSParamNameInitialValue }; }
        }

        /// <sum>
        /// The description of each of the parameters used in this function.
        /// </sum>
        public string[] ParameterDescriptions
        {
            get { return new string[] { RTFDB.Properties.Resources.IDSParamFieldbusIndex, RTFDB.Properties.Resources.IDSParamInitialValue }; }
        }

        /// <sum>
        /// Minimal number of parameters.
        /// </sum>
        public int MinimumParameterCount
        {
            get { return 2; }
        }

        /// <sum>
        /// Creates an object of type IRTFormulaDBChannel, which is the representation of a formula channel in RTFormulaDB.
        /// </sum>
        public RTFDB.RTFDBChannelBase CreateRTFunction(ILO.Engine.IRTFormulaDBWrapper mf,
            RTFDB.RTFormulaChannel channel, int lineNr, string name,
            RTFDB.ParseStackItems.RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Stays null unless every check passes, and that null is what a caller gets on error.
            RTFDB.RTFDBChannelBase function = null;
            errorInfo = null;

            // A null array counts as zero operands against the required 2.
            if (operands == null)
            {
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, Name,
                    MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string errorMessage = string.Format(
                    RTFDB.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, Name,
                    ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.SyntaxError, errorMessage);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Positions up to MinimumParameterCount are always checked, even if null, and
                    // later positions only when present. Here the minimum and the name count are
                    // both 2, and the length checks above leave exactly two operands, so i=0
                    // (1<=2) and i=1 (2<=2) are both checked.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);

                        if (errorInfo != null)
                        {
                            // The first failing parameter's error is kept, and later operands are
                            // not examined.
                            break;
                        }
                    }
                }
            }

            if (errorInfo == null)
            {
                // Built only when errorInfo is still null. The new function receives the wrapper,
                // the channel, the operands as given and this info object.
                function = new RTSetScalarFromFieldbusFunction(mf, channel, operands, this);
            }

            return function;
        }
        /// <sum>
        /// Category of the function.
        /// </sum>
        public string Category
        {
            get { return RTFDB.Properties.Resources.IDSCategoryFieldbus; }
        }

        /// <sum>
        /// Returns an example.
        /// </sum>
        public string Example
        {
            get { return string.Format(RTFDB.Properties.Resources.IDSExampleSetScalarFromFieldbus, Name); }
        }
    }
}
