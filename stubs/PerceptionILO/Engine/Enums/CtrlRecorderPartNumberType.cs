// Stand-in for the acquisition engine (Perception.ILO): enum of the part numbers of recorders.

namespace Perception.ILO.Engine
{
    public enum CtrlRecorderPartNumberType
    {
        icNPN_Unknown,
        icNPN_A2001,
        icNPN_A2009,
        icNPN_Piston300,
        MX1601,
        MX1601Isol,
        MX1604,
        Part_V1_I1_H1,
        Part_V1_I1_H1_R2,
        Part_3_Phase_V1_I1_H1
    }
}
