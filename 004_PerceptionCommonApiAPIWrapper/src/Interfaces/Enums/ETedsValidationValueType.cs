/*
 * A channel's TEDS check result, with -1 when unsupported and small codes for each detected state.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum ETedsValidationValueType
    {
        NotSupported                      = -1,
        TedsNotAvailable                  = 0,
        TedsConnected                     = 1,
        TedsValid                         = 2,
        TedsChecksumError                 = 3,
        TedsDataEmpty                     = 4,
        TedsDataNotSupportedByConnector   = 5,
        TedsDataParamBusy                 = 6,
        TedsDataNotUsed                   = 7,
        /// <summary>
        /// Set to int.MaxValue, far above the ordinary codes, so device-specific results never
        /// collide with them.
        /// </summary>
        DeviceSpecific                    = int.MaxValue
    }
}
