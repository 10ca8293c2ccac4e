namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Zero is the only success; every failure is negative, so callers can test for a result below
    /// zero.
    /// </summary>
    public enum EQXUpdateResult
    {
        HBM_UPDATE_SUCCESS = 0,		//!< success
        HBM_UPDATE_ERROR = -1,		//!< undefined error
        HBM_UPDATE_GETPORT_FAILED = -2,	//!< no port of the device's update service
        /// <summary>
        /// Value -2 is unused; do not assume codes are contiguous.
        /// </summary>
        HBM_UPDATE_WRONG_ID = -3,		//!< wrong devId parameter
        HBM_UPDATE_OPEN_CONTAINER = -4,		//!< unable to open container
        HBM_UPDATE_READ_CONTAINER = -5,		//!< missing content or invalid checksum
        HBM_UPDATE_ITEM_CONTAINER = -6,		//!< no items in container
        HBM_UPDATE_MISSING_MANIFEST = -7,		//!< missing/not loaded manifest.xml
        HBM_UPDATE_LOADING_MANIFEST = -8,		//!< error during manifest loading
        HBM_UPDATE_PARSING_MANIFEST = -9,		//!< error during manifest parsing
        HBM_UPDATE_NO_MANIFEST_ID = -10,		//!< no ID element in manifest.xml
        HBM_UPDATE_NO_DEVICES_TABLE = -11,		//!< no DevicesTable element in manifest.xml
        HBM_UPDATE_MISSING_IMAGE = -12,		//!< missing/not loaded image file
        HBM_UPDATE_LOADING_IMAGE = -13,		//!< error during image loading
        HBM_UPDATE_START_FAILED = -14,		//!< unable to start update
        HBM_UPDATE_PROCESS_FAILED = -15,		//!< unable to process update
        /// <summary>
        /// Returned both for unsupported device types and for devices already up to date when
        /// downgrade is not allowed.
        /// </summary>
        HBM_UPDATE_NOT_NECESSARY = -16,		//!< device type not supported or already up to date (no downgrade allowed)
        HBM_UPDATE_NOT_AVAILABLE = -17,		//!< device not available for update
        HBM_UPDATE_TRANS_FAILED = -18,		//!< transfer error (transmission issues, no SDO upload started on client)
        HBM_UPDATE_TRANS_TIMEOUT = -19,		//!< transfer timeout (communication issues)
        HBM_UPDATE_TRANS_RESPONSE = -20,		//!< transfer timeout (client does not respond)
        HBM_UPDATE_TIMER_FAILED = -21,		//!< unable to create timer
        HBM_UPDATE_UNKNOWN_STATE = -22,		//!< unknown state
        /// <summary>
        /// Returned while the update library is unavailable; retry later rather than treating it as
        /// a hard failure.
        /// </summary>
        HBM_UPDATE_BUSY = -23			//!< DLL not available
    }
}
