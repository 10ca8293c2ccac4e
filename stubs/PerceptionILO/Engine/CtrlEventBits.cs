// Stand-in for the acquisition engine (Perception.ILO): the bits of an event channel.
namespace Perception.ILO.Engine
{
    public class CtrlEventBits : EngineCollection<CtrlEventBit>
    {
        internal CtrlEventBits()
        {
        }
    }
}
