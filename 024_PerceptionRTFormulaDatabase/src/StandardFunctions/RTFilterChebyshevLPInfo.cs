/*
 * Describes the Chebyshev low-pass formula function and builds its channel.
 * RTFilterChebyshevLPInfo gives the name, the signature (a waveform, then order and cutoff
 * scalars), help text and category, and CreateRTFunction hands the parsed operands to a new
 * RTFilterChebyshevLP. That channel only selects the FilterChebyshevLP operation on top of
 * RTFunctionBase.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterChebyshevLPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static for lookup without an instance, and the interface member forwards to it.
        /// </summary>
        public static string Name
        {
            get { return "FilterChebyshevLP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Chebyshev low pass with specified order and cutoff frequency"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built per call. The positions are waveform, order and cutoff, in the
            // same order as ParameterDescriptions and ParameterNames.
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
        /// This equals the three ParameterTypes entries, so all operands are required.
        /// </summary>
        public int MinimumParameterCount { get { return 3; } }
        /// <summary>
        /// There is no error path. errorInfo is always null, and lineNr and name go unused.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterChebyshevLP(mf, channel, operands, this);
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
                return @"";
            }
        }

        public string[] ParameterNames
        {
            get
            {
                return new[] { "Waveform", "Filter Order", "Cutoff" };
            }
        }
    }
    public class RTFilterChebyshevLP : RTFunctionBase
    {
        internal RTFilterChebyshevLP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterChebyshevLP; }
        }
    }
}
