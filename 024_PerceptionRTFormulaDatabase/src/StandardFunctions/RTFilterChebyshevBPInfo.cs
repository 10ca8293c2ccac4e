/*
 * Describes the Chebyshev band-pass formula function and builds its channel.
 * RTFilterChebyshevBPInfo publishes the name, the four-operand signature, help text and category,
 * and CreateRTFunction builds an RTFilterChebyshevBP from the parsed operands. That channel passes
 * its arguments to RTFunctionBase and only names the FilterChebyshevBP operation.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterChebyshevBPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static so the name can be read without an instance, and the interface member
        /// forwards to it.
        /// </summary>
        public static string Name
        {
            get { return "FilterChebyshevBP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Chebyshev bandpass with specified order and band"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built per call. In the Example, Ch_A1 fills the SyncSamples slot, and
            // 6, 49 and 51 are the order, lower and upper Scalars.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get { return new[] { "Waveform", "Filter Order (1..10)", "Chebyshev lower cutoff frequency (-3dB point)", "Chebyshev upper cutoff frequency (-3dB point)" }; }
        }
        /// <summary>
        /// This equals the length of ParameterTypes, so all four operands are required.
        /// </summary>
        public int MinimumParameterCount { get { return 4; } }
        /// <summary>
        /// No error is ever reported. errorInfo is null, the operands are used as given, and lineNr
        /// and name are not used.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterChebyshevBP(mf, channel, operands, this);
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
                return @"@FilterChebyshevBP(Recorder_A.Ch_A1; 6; 49; 51)";
            }
        }

        public string[] ParameterNames
        {
            get
            {
                return new[] { "Waveform", "Filter Order", "Lower", "Upper" };
            }
        }
    }
    public class RTFilterChebyshevBP : RTFunctionBase
    {
        internal RTFilterChebyshevBP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterChebyshevBP; }
        }
    }
}
