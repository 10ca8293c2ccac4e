/*
 * Describes the Bessel band-pass formula function and builds the channel that runs it.
 * RTFilterBesselBPInfo publishes the name, signature, help text and category, and its
 * CreateRTFunction builds an RTFilterBesselBP from the parsed operands. That channel passes
 * everything to RTFunctionBase and only names the FilterBesselBP operation, so no filtering code
 * lives in these classes.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterBesselBPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static so the name can be read without an instance, and the explicit interface
        /// member below forwards to it.
        /// </summary>
        public static string Name
        {
            get { return "FilterBesselBP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Bessel bandpass with specified order and band"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built on each call. In the Example, Ch_A1 fills the SyncSamples slot,
            // and 6, 49 and 51 fill the order, lower and upper Scalars in that order.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get { return new[] { "Waveform", "Filter Order (1..10)", "Bessel lower cutoff frequency (-3dB point)", "Bessel upper cutoff frequency (-3dB point)" }; }
        }
        /// <summary>
        /// This equals the length of ParameterTypes, so all four operands are required.
        /// </summary>
        public int MinimumParameterCount { get { return 4; } }
        /// <summary>
        /// This never reports an error. It sets errorInfo to null and builds a channel whatever the
        /// operands are, and it ignores lineNr and name.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterBesselBP(mf, channel, operands, this);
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
                return @"@FilterBesselBP(Recorder_A.Ch_A1; 6; 49; 51)";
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
    public class RTFilterBesselBP : RTFunctionBase
    {
        internal RTFilterBesselBP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterBesselBP; }
        }
    }
}
