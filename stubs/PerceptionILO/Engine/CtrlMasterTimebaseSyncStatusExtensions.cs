// Stand-in for the acquisition engine (Perception.ILO): how a master-timebase synchronisation status rates:
// syncing, free-wheeling or without signal is a warning; not synchronised or failed is an error.
namespace Perception.ILO.Engine
{
    public static class CtrlMasterTimebaseSyncStatusExtensions
    {
        public static bool IsWarning(this CtrlMasterTimebaseSyncStatus Status) =>
            Status == CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusSyncing
            || Status == CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusFreewheel
            || Status == CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNoSignal;

        public static bool IsError(this CtrlMasterTimebaseSyncStatus Status) =>
            Status == CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNotSyncd
            || Status == CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusError;
    }
}
