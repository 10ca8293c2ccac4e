using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// PTP synchronisation quality, filled by IDevice.getPtpTimeSourceQuality; values are strings
    /// as reported by the device.
    /// </summary>
    public interface IPtpTimeSourceQuality
    {
        /// <summary>Master Clock Info.</summary>
        string GrandmasterID { get; }
        /// <summary>Sync Mode of the Device.</summary>
        EPtpSyncModeType PtpSyncMode { get; }

        /// <summary>
        /// Time scale flags of the grandmaster as reported.
        /// </summary>
        string TimeScaleFlags { get; }
        /// <summary>UTC Offset of the GrandMasterClock.</summary>
        string UtcOffset { get; }
        /// <summary>UTC Offset used for the calculated Time</summary>
        string UtcOffsetUsed { get; }

        /// <summary>
        /// Offset from the master clock as reported by the device.
        /// </summary>
        string MasterOffset { get; }
    }
}
