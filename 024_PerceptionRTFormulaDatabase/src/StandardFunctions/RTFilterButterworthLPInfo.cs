/*
 * Describes the Butterworth low-pass formula function and builds its channel.
 * RTFilterButterworthLPInfo gives the name, the signature (a waveform, then order and cutoff
 * scalars), help text and category, and CreateRTFunction passes the parsed operands to a new
 * RTFilterButterworthLP. That channel adds only the FilterButterworthLP operation code to
 * RTFunctionBase.
 */
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTFilterButterworthLPInfo : IRTFunctionInfo
    {
        /// <summary>
        /// This is static for lookup without an instance, and the explicit interface member
        /// forwards to it.
        /// </summary>
        public static string Name
        {
            get { return "FilterButterworthLP"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format("Filters the input signal according to Butterworth low pass with specified order and cutoff frequency"); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // A new array is built on each call. The positions are waveform, order and cutoff,
            // matching ParameterDescriptions and ParameterNames.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.SyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get { return new[] { "Waveform", "Filter Order (1..10)", "Butterworth cutoff frequency (-3dB point)" }; }
        }
        /// <summary>
        /// This equals the three ParameterTypes entries, so every operand must be given.
        /// </summary>
        public int MinimumParameterCount { get { return 3; } }
        /// <summary>
        /// This never fails. errorInfo is set to null, and lineNr and name are ignored.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            {
                errorInfo = null;
                return new RTFilterButterworthLP(mf, channel, operands, this);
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
    public class RTFilterButterworthLP : RTFunctionBase
    {
        internal RTFilterButterworthLP(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FilterButterworthLP; }
        }
    }
}
