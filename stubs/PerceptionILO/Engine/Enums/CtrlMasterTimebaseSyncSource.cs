// Stand-in for the acquisition engine (Perception.ILO): enum of the synchronisation source of a master timebase.

namespace Perception.ILO.Engine
{
    public enum CtrlMasterTimebaseSyncSource
    {
        perfCtrlMasterTimebaseSyncSourceNone,
        perfCtrlMasterTimebaseSyncSourceMasterSlave,
        perfCtrlMasterTimebaseSyncSourceGps,
        perfCtrlMasterTimebaseSyncSourceGpsRtc,
        perfCtrlMasterTimebaseSyncSourceIeee1344,
        perfCtrlMasterTimebaseSyncSourceIrig00,
        perfCtrlMasterTimebaseSyncSourceIrig03,
        perfCtrlMasterTimebaseSyncSourceIrig06,
        perfCtrlMasterTimebaseSyncSourceIrig0H,
        perfCtrlMasterTimebaseSyncSourceIrig3H,
        perfCtrlMasterTimebaseSyncSourcePtp,
        perfCtrlMasterTimebaseSyncSourceGpsPtp,
        perfCtrlMasterTimebaseSyncSourcePtpGps,
        perfCtrlMasterTimebaseSyncSourcePtpGpsRtc,
        perfCtrlMasterTimebaseSyncSourcePtpIrig,
        perfCtrlMasterTimebaseSyncSourcePtpIrigRtc,
        perfCtrlMasterTimebaseSyncSourceEtherCAT
    }
}
