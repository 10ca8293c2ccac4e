// Stand-in for the acquisition engine (Perception.ILO): the event channels of a recorder.
namespace Perception.ILO.Engine
{
    public class CtrlEventChannels : EngineCollection<CtrlEventChannel>
    {
        internal CtrlEventChannels()
        {
        }
    }
}
