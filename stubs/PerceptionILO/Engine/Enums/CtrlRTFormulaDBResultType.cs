// Stand-in for the acquisition engine (Perception.ILO): enum of the result types of real-time formula nodes.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBResultType
    {
        RTFormulaDBResultType_Unknown,
        RTFormulaDBResultType_InstantaneousFloatingPointValue,
        RTFormulaDBResultType_AccumulatedFloatingPointValue,
        RTFormulaDBResultType_IntegrableFloatingPointValue,
        RTFormulaDBResultType_DifferentiableFloatingPointValue,
        RTFormulaDBResultType_MaximumFloatingPointValue,
        RTFormulaDBResultType_MinimumFloatingPointValue,
        RTFormulaDBResultType_ConstantFloatingPointScalar,
        RTFormulaDBResultType_InstantaneousBooleanValue,
        RTFormulaDBResultType_IntegrableBooleanValue,
        RTFormulaDBResultType_BooleanTimeOut,
        RTFormulaDBResultType_ConstantLogicScalar,
        RTFormulaDBResultType_AccumulatedIntegerValue,
        RTFormulaDBResultType_IntegrableIntegerValue,
        RTFormulaDBResultType_DifferentiableIntegerValue,
        RTFormulaDBResultType_MaximumIntegerValue,
        RTFormulaDBResultType_MinimumIntegerValue,
        RTFormulaDBResultType_IntegerLookup,
        RTFormulaDBResultType_ConstantIntegerScalar,
        String,
        XValueString
    }
}
