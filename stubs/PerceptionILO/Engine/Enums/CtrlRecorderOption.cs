// Stand-in for the acquisition engine (Perception.ILO): enum of the installable options of a recorder (icrcoWmt: the power-measurement option).

namespace Perception.ILO.Engine
{
    public enum CtrlRecorderOption
    {
        icrcoWmt
    }
}
