/*
 * Describes the Butterworth band-pass formula function and builds its channel.
 * RTFilterButterworthBPInfo exposes the name, the four-operand signature, help text and category,
 * and CreateRTFunction turns the parsed operands into an RTFilterButterworthBP. That channel
 * relies on RTFunctionBase for everything except naming the FilterButterworthBP operation.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterButterworthBPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static so the name can be read without an instance, and the explicit interface
        /// member forwards to it.
        /// </summary>
        public static string Name
        {
            get { return "FilterButterworthBP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Butterworth bandpass with specified order and band"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built on each call. In the Example, Ch_A1 is the SyncSamples
            // waveform, 6 is the order, and 49 and 51 are the lower and upper Scalars.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get { return new[] { "Waveform", "Filter Order (1..10)", "Butterworth lower cutoff frequency (-3dB point)", "Butterworth upper cutoff frequency (-3dB point)" }; }
        }
        /// <summary>
        /// This equals the length of ParameterTypes, so all four operands are required.
        /// </summary>
        public int MinimumParameterCount { get { return 4; } }
        /// <summary>
        /// This always succeeds. It sets errorInfo to null, builds the channel from whatever
        /// operands arrive, and ignores lineNr and name.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterButterworthBP(mf, channel, operands, this);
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
                return @"@FilterButterworthBP(Recorder_A.Ch_A1; 6; 49; 51)";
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
    public class RTFilterButterworthBP : RTFunctionBase
    {
        internal RTFilterButterworthBP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterButterworthBP; }
        }
    }
}
