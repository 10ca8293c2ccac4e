// Stand-in for the acquisition engine (Perception.ILO): the recorders of a mainframe or a group.
namespace Perception.ILO.Engine
{
    public class CtrlRecorders : EngineCollection<CtrlRecorder>
    {
        internal CtrlRecorders()
        {
        }
    }
}
