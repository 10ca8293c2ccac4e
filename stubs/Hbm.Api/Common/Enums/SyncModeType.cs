// Stand-in for the Hbm.Api device library (simulated QuantumX system): synchronisation role of a device; numbered like ESyncModeType (cast by number).
namespace Hbm.Api.Common.Enums
{
    public enum SyncModeType
    {
        Standalone = 0,
        Slave = 1,
        Master = 2,
        MultiDeviceSync = 3
    }
}
