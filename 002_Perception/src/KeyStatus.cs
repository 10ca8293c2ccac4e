/*
 * Lists key status codes: zero is success, and every license code sets bit 0x40000000, which
 * Successful, StationCountExceeded and DefectKey leave clear.
 */
namespace Perception
{
    /// <summary>
    /// An enumeration of all possible States
    /// </summary>
    enum KeyStatus
    {
        Successful = 0x00000000,
        StationCountExceeded = 0x00000085,
        DefectKey = 0x0000270F,

        NoLicense = 0x40000000,
        /// <summary>
        /// RPC codes count up from this base, 0x40002001 to 0x40002006.
        /// </summary>
        LicenseRpcBase = 0x40002000,
        LicenseRpcCompose = 0x40002001,
        LicenseRpcBindFromString = 0x40002002,
        LicenseRpcBindingResolve = 0x40002003,
        LicenseRpcNoServer = 0x40002004,
        LicenseRpcException = 0x40002005,
        LicenseRpcCallFailed = 0x40002006,

        /// <summary>
        /// XML codes follow the same pattern from this base.
        /// </summary>
        LicenseXmlBase = 0x40003000,
        LicenseXmlDoc = 0x40003001,
        LicenseTampered = 0x40003002,
        LicenseNoSignature = 0x40003003,
        LicenseInvalidXml = 0x40003004,
        LicenseInvalidSystem = 0x40003005,
    }
}
