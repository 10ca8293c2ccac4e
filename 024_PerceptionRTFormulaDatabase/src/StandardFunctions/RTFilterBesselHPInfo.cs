/*
 * Describes the Bessel high-pass formula function and builds its channel. RTFilterBesselHPInfo
 * supplies the name, the three-operand signature, help text and category, and CreateRTFunction
 * wraps the parsed operands in an RTFilterBesselHP. That channel forwards its constructor
 * arguments to RTFunctionBase and overrides only Operation, with the value FilterBesselHP.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterBesselHPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static so the name is available without an instance, and the explicit interface
        /// member returns the same value.
        /// </summary>
        public static string Name
        {
            get { return "FilterBesselHP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Bessel high pass with specified order and cutoff frequency"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built on each call. For the Example, Ch_A1 is the SyncSamples
            // waveform, 6 is the order and 5000 is the cutoff.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get { return new[] { "Waveform", "Filter Order (1..10)", "Bessel cutoff frequency (-3dB point)" }; }
        }
        /// <summary>
        /// This matches the three entries of ParameterTypes, so no operand is optional.
        /// </summary>
        public int MinimumParameterCount { get { return 3; } }
        /// <summary>
        /// This always sets errorInfo to null and returns a channel without inspecting operands,
        /// lineNr or name.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterBesselHP(mf, channel, operands, this);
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
                return @"@FilterBesselHP(Recorder_A.Ch_A1; 6; 5000)";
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
    public class RTFilterBesselHP : RTFunctionBase
    {
        internal RTFilterBesselHP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterBesselHP; }
        }
    }
}
