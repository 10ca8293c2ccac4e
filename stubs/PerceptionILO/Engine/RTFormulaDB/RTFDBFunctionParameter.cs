// Stand-in for the acquisition engine (Perception.ILO): a parameter of a real-time formula function node as the
// engine checked it: the value asked for, the value used, and whether the engine adjusted it.
namespace Perception.ILO.Engine
{
    public class RTFDBFunctionParameter
    {
        internal RTFDBFunctionParameter(double requested, double actual)
        {
            RequestedValue = requested;
            ActualValue = actual;
            Status = requested.Equals(actual) ? CtrlRTFormulaDBParamStatus.OK : CtrlRTFormulaDBParamStatus.ADJUSTED;
        }

        public CtrlRTFormulaDBParamStatus Status { get; }
        public double RequestedValue { get; }
        public double ActualValue { get; }
    }
}
