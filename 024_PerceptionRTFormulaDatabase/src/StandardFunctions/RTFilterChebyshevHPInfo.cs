/*
 * Describes the Chebyshev high-pass formula function and builds its channel.
 * RTFilterChebyshevHPInfo supplies the name, the three-operand signature, help text and category,
 * and CreateRTFunction wraps the parsed operands in an RTFilterChebyshevHP. That channel overrides
 * only Operation, returning FilterChebyshevHP, and leaves the rest to RTFunctionBase.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterChebyshevHPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static so the name is available without an instance, and the explicit interface
        /// property returns it.
        /// </summary>
        public static string Name
        {
            get { return "FilterChebyshevHP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Chebyshev high pass with specified order and cutoff frequency"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built on each call. For the Example, Ch_A1 is the waveform, 6 is the
            // order and 5000 is the cutoff.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get { return new[] { "Waveform", "Filter Order (1..10)", "Chebyshev cutoff frequency (-3dB point)" }; }
        }
        /// <summary>
        /// This matches the three ParameterTypes entries, so no operand may be left out.
        /// </summary>
        public int MinimumParameterCount { get { return 3; } }
        /// <summary>
        /// This always sets errorInfo to null and returns a channel, ignoring lineNr and name.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterChebyshevHP(mf, channel, operands, this);
            }
        }

        public string Category
        {
            get { return Properties.Resources.IDSCategoryFilters; }
        }

        public string Example
        {
            get
            {
                return @"@FilterChebyshevHP(Recorder_A.Ch_A1; 6; 5000)";
            }
        }

        public string[] ParameterNames
        {
            get
            {
                return new[] { "Waveform", "Filter Order", "cutoff" };
            }
        }
    }
    public class RTFilterChebyshevHP : RTFunctionBase
    {
        internal RTFilterChebyshevHP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterChebyshevHP; }
        }
    }
}
