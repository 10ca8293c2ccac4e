// Stand-in for the acquisition engine (Perception.ILO): the CAN channels of a recorder (the simulated recorders have none).
namespace Perception.ILO.Engine
{
    public class CtrlCANChannels : EngineCollection<CtrlCANChannel>
    {
        internal CtrlCANChannels()
        {
        }
    }
}
