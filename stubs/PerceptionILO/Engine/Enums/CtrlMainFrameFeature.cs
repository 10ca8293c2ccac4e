// Stand-in for the acquisition engine (Perception.ILO): enum of the optional features of a mainframe.

namespace Perception.ILO.Engine
{
    public enum CtrlMainFrameFeature
    {
        GENDAQAPI,
        XCPonEthernet
    }
}
