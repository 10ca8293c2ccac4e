// Stand-in for the acquisition engine (Perception.ILO): the analog channels of a recorder.
namespace Perception.ILO.Engine
{
    public class CtrlChannels : EngineCollection<CtrlChannel>
    {
        internal CtrlChannels()
        {
        }
    }
}
