// Stand-in for the acquisition engine (Perception.ILO): enum of the synchronisation status of a master timebase.

namespace Perception.ILO.Engine
{
    public enum CtrlMasterTimebaseSyncStatus
    {
        perfCtrlMasterTimebaseSyncStatusNone,
        perfCtrlMasterTimebaseSyncStatusSyncd,
        perfCtrlMasterTimebaseSyncStatusNotSyncd,
        perfCtrlMasterTimebaseSyncStatusSyncing,
        perfCtrlMasterTimebaseSyncStatusNoSignal,
        perfCtrlMasterTimebaseSyncStatusFreewheel,
        perfCtrlMasterTimebaseSyncStatusError
    }
}
