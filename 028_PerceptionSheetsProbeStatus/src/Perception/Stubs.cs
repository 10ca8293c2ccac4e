/*
 * Defines license and program enumerations: programs, key types, key function and info codes, key
 * status results, expiration flags and feature option bits. The flag enums combine by bitwise OR.
 * The package members of PerceptionOptions are precomputed masks of single option bits that
 * callers can test against.
 */
namespace Perception
{
    using System;

    /// <summary>
    /// Program identifiers use odd values from 1 to 21.
    /// </summary>
    internal enum Prog
    {
        Perception = 1,
        PerceptionExports = 3,
        TeamProView = 5,
        DataViewer = 7,
        DemoProgrammer = 9,
        VisionNet = 11,
        PerceptionExtended = 13,
        GEN3t = 15,
        DSPAcquisitionBoard = 17,
        EngineeringTooling = 19,
        Calibration = 21
    }

    enum KeyType
    {
        Undefined = -1,
        Hasp_Local = 0,
        Hasp_10 = 10,
        Hasp_50 = 10,
        Hasp_Unlimited = 250,
        File = 4096,
        Integrated = 4097,
        /// <summary>
        /// Offline evaluates to 1024 * 4 + 3 = 4099, the value right after Free.
        /// </summary>
        Free = 4098, Offline=1024 * 4 + 3
    }
    enum KeyError
    {
        NoError = 0,
        Status = 1,
        Expired = 2
    }
    enum KeyInfo
    {
        Status = 1, Id = 2, UserId = 3, Expiration = 4, ProgramData = 5, UserCount = 6, StationCount = 7, EngineeringKey = 8, KeyID = 9, Registered = 10, Request = 11, FileID = 12, KeyType = 13
    }
    enum KeyFunc
    {
        Init = 1, Exit = 2, Data = 3, Network = 4, UpdateKey = 5, ShutDown = 6, WriteData = 7, ReadData = 8
    }

    /// <summary>
    /// The license RPC codes count up by one from LicenseRpcBase, and the XML codes do the same
    /// from LicenseXmlBase.
    /// </summary>
    enum KeyStatus
    {
        Successful = 0,
        StationCountExceeded = 133,
        DefectKey = 9999,
        NoLicense = 1073741824,
        LicenseRpcBase = 1073750016,
        LicenseRpcCompose = 1073750017,
        LicenseRpcBindFromString = 1073750018,
        LicenseRpcBindingResolve = 1073750019,
        LicenseRpcNoServer = 1073750020,
        LicenseRpcException = 1073750021,
        LicenseRpcCallFailed = 1073750022,
        LicenseXmlBase = 1073754112,
        LicenseXmlDoc = 1073754113,
        LicenseTampered = 1073754114,
        LicenseNoSignature = 1073754115,
        LicenseInvalidXml = 1073754116,
        LicenseInvalidSystem = 1073754117
    }

    /// <summary>
    /// Each expiration bit can be set on its own; None means no bit is set.
    /// </summary>
    [Flags]
    enum KeyExpiration
    {
        None = 0,
        Maintenance = 1,
        BetaExpired = 2,
        Demo = 4,
        BetaRequired = 8,
        PrivateExpired = 16
    }



    /// <summary>
    /// Single options are distinct powers of two so they can be ORed together; the members from
    /// Options onward are composite masks.
    /// </summary>
    [Flags]
    enum PerceptionOptions
    {
        MultiWorkbook = 1,
        SingleMainframe = 2,
        MultiMainframe = 4,
        Analysis = 8,
        Reporting = 16,
        BasicFFT = 32,
        RemoteControl = 64,
        VideoPlayback = 128,
        CSIRuntime = 256,
        STL = 512,
        Info = 1024,
        HighPowerHighVoltage = 2048,
        Demo = 16384,
        Team = 65536,
        Sequencer = 131072,
        HighVoltageImpulseAnalysis = 262144,
        X64 = 524288,
        CsiDemo = 4194304,
        eDrive = 8388608,
        Beckhoff = 16777216,
        /// <summary>
        /// Options includes MultiMainframe but not SingleMainframe.
        /// </summary>
        Options = MultiWorkbook | MultiMainframe | Analysis | Reporting | BasicFFT | RemoteControl | VideoPlayback | Info,
        /// <summary>
        /// A value of zero holds no option bits at all.
        /// </summary>
        PackageFreeViewer = 0, 
        PackageViewerEnterprise = MultiWorkbook | Analysis | Reporting | BasicFFT | VideoPlayback | Info | X64,
        /// <summary>
        /// For example, SingleMainframe | X64 is 2 + 524288 = 524290.
        /// </summary>
        PackageStandard = SingleMainframe | X64,
        PackageAdvanced = MultiWorkbook | SingleMainframe | Analysis | Reporting | VideoPlayback | Info | X64, 
        PackageEnterprise = MultiWorkbook | SingleMainframe | MultiMainframe | Analysis | Reporting | BasicFFT | VideoPlayback | Info | X64,
    }
}
