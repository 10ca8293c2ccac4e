namespace Perception
{
    /// <summary>
    /// The status of a licence key. The licence failures lie at 0x40000000 and above (server errors from
    /// 0x40002000, licence-file errors from 0x40003000); StationCountExceeded and DefectKey lie below.
    /// </summary>
    public enum KeyStatus
    {
        Successful = 0,
        StationCountExceeded = 133,
        DefectKey = 9999,
        NoLicense = 0x40000000,
        LicenseRpcBase = NoLicense + 0x2000,
        LicenseRpcCompose = LicenseRpcBase + 1,
        LicenseRpcBindFromString = LicenseRpcBase + 2,
        LicenseRpcBindingResolve = LicenseRpcBase + 3,
        LicenseRpcNoServer = LicenseRpcBase + 4,
        LicenseRpcException = LicenseRpcBase + 5,
        LicenseRpcCallFailed = LicenseRpcBase + 6,
        LicenseXmlBase = NoLicense + 0x3000,
        LicenseXmlDoc = LicenseXmlBase + 1,
        LicenseTampered = LicenseXmlBase + 2,
        LicenseNoSignature = LicenseXmlBase + 3,
        LicenseInvalidXml = LicenseXmlBase + 4,
        LicenseInvalidSystem = LicenseXmlBase + 5
    }
}
