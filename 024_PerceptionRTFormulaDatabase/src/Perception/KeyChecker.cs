/*
 * Declares the licensing enumerations: program identifiers, key function and info selectors,
 * expiration flags, status codes, key types and error kinds. It also declares the
 * PerceptionOptions bit set, whose package members are unions of the single option bits.
 */
using System;

namespace Perception
{
    /// <summary>
    /// Perception program enumeration
    /// </summary>
    enum Prog
    {
        // Core programs
        Perception = 1,
        /// <summary>
        /// The program values are all odd, running from 1 to 21 in steps of two.
        /// </summary>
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

    enum KeyFunc
    {
        Init = 1,
        Exit = 2,
        Data = 3,
        Network = 4,
        UpdateKey = 5,
        ShutDown = 6,
        WriteData = 7,
        ReadData = 8
    }

    enum KeyInfo
    {
        Status = 1,
        Id = 2,
        UserId = 3,
        Expiration = 4,
        ProgramData = 5,
        UserCount = 6,
        StationCount = 7,
        EngineeringKey = 8,
        KeyID = 9,
        Registered = 10,
        Request = 11,
        FileID = 12,
        KeyType = 13
    }

    /// <summary>
    /// Flags: several expiration conditions can be combined, and None (0) means that none is set.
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
    /// Successful is 0. The license failure codes share the 0x4000 high part, with RPC codes in the
    /// 0x40002xxx range and XML codes in the 0x40003xxx range.
    /// </summary>
    enum KeyStatus
    {
        Successful = 0,
        NoLicense = 0x40000000,
        LicenseRpcBase = 0x40002000,
        LicenseRpcCompose = 0x40002001,
        LicenseRpcBindFromString = 0x40002002,
        LicenseRpcBindingResolve = 0x40002003,
        LicenseRpcNoServer = 0x40002004,
        LicenseRpcException = 0x40002005,
        LicenseRpcCallFailed = 0x40002006,
        LicenseXmlBase = 0x40003000,
        LicenseXmlDoc = 0x40003001,
        LicenseTampered = 0x40003002,
        LicenseNoSignature = 0x40003003,
        LicenseInvalidXml = 0x40003004,
        LicenseInvalidSystem = 0x40003005,
        StationCountExceeded = 0x00000085,
        DefectKey = 0x0000270F
    }

    /// <summary>
    /// Undefined is -1, so it stays distinct from Hasp_Local, which is 0.
    /// </summary>
    enum KeyType
    {
        Undefined = -1,
        Hasp_Local = 0,
        Hasp_10 = 10,
        Hasp_50 = 10,
        Hasp_Unlimited = 250,
        File = 0x00001000,
        Integrated = 0x00001001,
        Free = 0x00001002,
        Offline = 0x00001003
    }

    enum KeyError
    {
        NoError = 0,
        Status = 1,
        Expired = 2
    }

    /// <summary>
    /// Read the package members as unions. PackageStandard = SingleMainframe | X64 = 0x00080002,
    /// and PackageAdvanced adds MultiWorkbook, Analysis, Reporting, VideoPlayback and Info to that.
    /// PackageFreeViewer is 0, so HasFlag(PackageFreeViewer) returns true for any value.
    /// </summary>
    [Flags]
    internal enum PerceptionOptions
    {
        // Package options
        PackageFreeViewer       = 0, //placeholder for free viewer 

        // 1. PackageViewerEnterprise = Multi-Workbook (Enterprise-Level DataViewer).  
        PackageViewerEnterprise = MultiWorkbook | Analysis | Reporting | BasicFFT | VideoPlayback | Info | X64,

        // 2. PackageStandard
        PackageStandard = SingleMainframe | X64,

        // 3. PackageAdvanced
        PackageAdvanced = PackageStandard | MultiWorkbook | Analysis | Reporting | VideoPlayback | Info,

        // 4. PackageEnterprise
        PackageEnterprise = PackageAdvanced | MultiMainframe | BasicFFT,

        // Perception Options
        MultiWorkbook = 0x00000001,
        SingleMainframe = 0x00000002,
        MultiMainframe = 0x00000004,
        Analysis = 0x00000008,
        Reporting = 0x00000010,
        BasicFFT = 0x00000020,
        RemoteControl = 0x00000040,
        VideoPlayback = 0x00000080,
        CSIRuntime = 0x00000100,
        STL = 0x00000200,
        Info = 0x00000400,
        HighPowerHighVoltage = 0x00000800,

        // Production Options
        Demo = 0x00004000,
        Team = 0x00010000,
        Sequencer = 0x00020000,
        HighVoltageImpulseAnalysis = 0x00040000,
        X64 = 0x00080000,
        CsiDemo = 0x00400000,
        eDrive = 0x00800000,
        Beckhoff = 0x01000000,

        /// <summary>
        /// Options is a multi-bit constant, so it overlaps several of the single option bits above.
        /// </summary>
        Options = 0x000004FD
    }
}
