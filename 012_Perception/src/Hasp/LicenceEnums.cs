namespace Perception
{
    #region Perception Options

    /// <summary>
    /// Each licence option is one bit, and the Options and Package members are combinations of
    /// those bits. For example PackageStandard = 0x000002 | 0x080000 = 0x080002.
    /// </summary>
    [Flags]
    enum PerceptionOptions
    {
        MultiWorkbook = 0x000001,
        SingleMainframe = 0x000002,
        MultiMainframe = 0x000004,
        Analysis = 0x000008,
        Reporting = 0x000010,
        BasicFFT = 0x000020,
        RemoteControl = 0x000040,
        VideoPlayback = 0x000080,
        CSIRuntime = 0x000100,
        STL = 0x000200,
        Info = 0x000400,
        HighPowerHighVoltage = 0x000800,
        /// <summary>
        /// Bits 0x001000, 0x002000, 0x008000, 0x100000 and 0x200000 are not assigned here.
        /// </summary>
        Demo = 0x004000,
        Team = 0x010000,
        Sequencer = 0x020000,
        HighVoltageImpulseAnalysis = 0x040000,
        X64 = 0x080000,
        CsiDemo = 0x400000,
        eDrive = 0x800000,
        Beckhoff = 0x1000000,

        /// <summary>
        /// Options leaves out SingleMainframe, STL, CSIRuntime, HighPowerHighVoltage and the later
        /// bits.
        /// </summary>
        Options = (MultiWorkbook | MultiMainframe | Analysis | Reporting | BasicFFT | RemoteControl | VideoPlayback | Info),

        /// <summary>
        /// Because this package is 0, HasFlag(PackageFreeViewer) is true for every value, so a free
        /// viewer has to be recognised by comparing for equality.
        /// </summary>
        PackageFreeViewer = (0),
        PackageViewerEnterprise = (MultiWorkbook | Analysis | Reporting | BasicFFT | VideoPlayback | Info | X64),
        PackageStandard = (SingleMainframe | X64),
        PackageAdvanced = (MultiWorkbook | SingleMainframe | Analysis | Reporting | VideoPlayback | Info | X64),
        PackageEnterprise = (MultiWorkbook | SingleMainframe | MultiMainframe | Analysis | Reporting | BasicFFT | VideoPlayback | Info | X64),
    }

    #endregion

    #region Key File Specific Information

    enum KeyType
    {
        Undefined = -1,
        Hasp_Local = 00,
        Hasp_10 = 10,
        Hasp_50 = 10,
        Hasp_Unlimited = 250,
        File = 4096,
        Integrated = 4097,
        Free = 4098,
        Offline = 4099,
    }

    /// <summary>
    /// Command codes sent to the key, numbered 1 to 8.
    /// </summary>
    enum KeyFunc
    {
        Init = 0x01,
        Exit = 0x02,
        Data = 0x03,
        Network = 0x04,
        UpdateKey = 0x05,
        ShutDown = 0x06,
        WriteData = 0x07,
        ReadData = 0x08,
    }

    /// <summary>
    /// Codes for the item of key information being asked for, numbered 1 to 13.
    /// </summary>
    enum KeyInfo
    {
        Status = 0x01,
        Id = 0x02,
        UserId = 0x03,
        Expiration = 0x04,
        ProgramData = 0x05,
        UserCount = 0x06,
        StationCount = 0x07,
        EngineeringKey = 0x08,
        KeyID = 0x09,
        Registered = 0x0A,
        Request = 0x0B,
        FileID = 0x0C,
        KeyType = 0x0D,
    }

    /// <summary>
    /// Expiration reasons are bits and can combine. BetaRequired is 0x8, written as a short hex
    /// literal.
    /// </summary>
    [Flags]
    enum KeyExpiration
    {
        None = 0x00,
        Maintenance = 0x0001,
        BetaExpired = 0x0002,
        Demo = 0x0004,
        BetaRequired = 0x8,
        PrivateExpired = 0x0010
    };

    enum KeyError
    {
        NoError = 0,
        Status,
        Expired
    }

    /// <summary>
    /// Status Errors:
    /// 
    /// These Status values will be send to the application by function *DataFunc*. This is a multi-platform-function, 
    /// that is called when and *INIT*(init_perception) or *EXIT*(after close_sophy) command is send to the *Perception Key*. 
    /// All currently defined possible status values are listed in following tabel :
    /// </summary>
    enum KeyStatus
    {
        /// <summary>
        /// The *Perception Key* function executed successfully.
        /// </summary>
        Successful = 0,

        //Music Key Specific Error Codes
        /// <summary>
        /// The number of stations on this hardware exceeds the number allowed by the hardware key.
        /// </summary>
        StationCountExceeded = 133,

        /// <summary>
        /// The *Perception Key* function executed with a DefectKey.
        /// </summary>
        DefectKey = 9999,

        /// <summary>
        /// NoLicense is 0x40000000. The RPC group starts at 0x40002000 and the XML group at
        /// 0x40003000, so each code group adds a small offset to its base.
        /// </summary>
        NoLicense = 1073741824,

        #region RPC Errors

        LicenseRpcBase = 1073750016,
        /// <summary>
        /// Unable to create RPC string binding from RpcStringBindingCompose(...).
        /// </summary>
        LicenseRpcCompose = LicenseRpcBase + 1,
        /// <summary>
        /// Unable to create RPC binding from RpcBindingFromStringBinding(...).
        /// </summary>
        LicenseRpcBindFromString = LicenseRpcBase + 2,
        /// <summary>
        /// Unable to determine RPC binding from RpcBindingInqAuthClient(...).
        /// </summary>
        LicenseRpcBindingResolve = LicenseRpcBase + 3,
        /// <summary>
        /// Unable to contact RPC server.
        /// </summary>
        LicenseRpcNoServer = LicenseRpcBase + 4,
        /// <summary>
        /// Unknown RPC exception.
        /// </summary>
        LicenseRpcException = LicenseRpcBase + 5,
        /// <summary>
        /// Unsuccessful call to RPC method.
        /// </summary>
        LicenseRpcCallFailed = LicenseRpcBase + 6,

        #endregion

        #region Licensing

        LicenseXmlBase = 1073754112,

        /// <summary>
        /// The XML licence codes run from base + 1 to base + 5, which is 1073754113 to 1073754117.
        /// </summary>
        LicenseXmlDoc = LicenseXmlBase + 1,
        LicenseTampered = LicenseXmlBase + 2,
        LicenseNoSignature = LicenseXmlBase + 3,
        LicenseInvalidXml = LicenseXmlBase + 4,
        LicenseInvalidSystem = LicenseXmlBase + 5,

        #endregion
    };

    /// <summary>
    /// Program ids are odd numbers from 1 to 21.
    /// </summary>
    enum Prog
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

    #endregion
}
