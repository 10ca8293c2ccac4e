// Stand-in for the acquisition engine (Perception.ILO): enum of the master/slave mode of a mainframe timebase.

namespace Perception.ILO.Engine
{
    public enum CtrlMasterSlaveMode
    {
        perfCtrlMasterSlaveModeDisable,
        perfCtrlMasterSlaveModeMaster,
        perfCtrlMasterSlaveModeSlave
    }
}
