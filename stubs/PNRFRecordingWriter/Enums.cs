// Stand-in for the enums of the native recording-writer type library (PNRFRecordingWriter).
// One spelling per member; the callers are pointed at it.
namespace PNRFRecordingWriter
{
    /// <summary>How a channel's samples are recorded: equidistant, time-stamped, or digital.</summary>
    public enum RWChannelType
    {
        rtAnalog = 0,
        rtPeakValley = 1,
        Digital = 2,
    }

    public enum RWSyncStatus
    {
        rwEcrpSyncStatusOK = 0,
        rwEcrpSyncStatusUnsynced = 1,
    }
}
