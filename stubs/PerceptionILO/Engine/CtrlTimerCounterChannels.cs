// Stand-in for the acquisition engine (Perception.ILO): the timer/counter channels of a recorder.
namespace Perception.ILO.Engine
{
    public class CtrlTimerCounterChannels : EngineCollection<CtrlTimerCounterChannel>
    {
        internal CtrlTimerCounterChannels()
        {
        }
    }
}
