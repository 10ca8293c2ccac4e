// Stand-in for the acquisition engine (Perception.ILO): enum of the communication status of a configured mainframe.

namespace Perception.ILO.Engine
{
    public enum CfgStatus
    {
        Available,
        Connected,
        DeleteRequest
    }
}
