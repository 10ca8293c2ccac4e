// Stand-in for the acquisition engine (Perception.ILO): enum of the user mode the program hands the acquisition system.

namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionSystemUserMode
    {
        AS_UM_VIEWER,
        AS_UM_DESIGNER
    }
}
