// Stand-in for the acquisition engine (Perception.ILO): enum of the kind of integrated system the acquisition system runs on.

namespace Perception.ILO.Engine
{
    public enum CtrlIntegratedSystemType
    {
        NONE,
        DaqIntegratedSystemTypeGenesis3i,
        DaqIntegratedSystemTypeGenesis7i,
        INTEGRATED_SYSTEM_TYPE_EXBOX,
        HIL,
        PLECS_HIL
    }
}
