// Stand-in for the acquisition engine (Perception.ILO): enum of where a mainframe or the recording setup stores data.

namespace Perception.ILO.Engine
{
    public enum CtrlDiskLocation
    {
        CtrlDiskLocationPC,
        ctrlDiskMainFrame,
        ctrlDiskHardDisk,
        rdlMainframes,
        rdlMainframesAndMaster
    }
}
