// Stand-in for the acquisition engine (Perception.ILO): enum of why a real-time formula deployment ran.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBDeploymentReason
    {
        formulaChange,
        FileLoad,
        outOfSyncMode
    }
}
