using Perception.Exports;
using Perception.Scripting;
using Perception.Status.Enumerations;
using System;
using System.Drawing;
namespace Perception
{
    #region CSS Page Types

    enum SheetConfigAction
    {
        Default = 0,
        AutoConfig
    }

    #endregion

    #region Executable Functions

    /// <summary>
    /// Command ids are grouped by thousands: 1xxx file, 2xxx edit, 3xxx control and zero balance,
    /// 4xxx automation and log, 5xxx windows, 8xxx definer mode. Each value is an explicit number,
    /// so a new entry needs an unused one.
    /// </summary>
    enum ExecutableFunction
    {
        FileNew = 1001,
        FileOpen = 1002,
        FileWorkbookNew = 1011,
        FileWorkbookDuplicate = 1012,
        FileWorkbookDelete = 1013,
        FileLoadRecording = 1021,
        FileExportRecording = 1022,
        FileLoadExperiment = 1023,
        FileSaveExperiment = 1024,
        FileSaveExperimentAs = 1025,
        FileCloseExperiment = 1026,
        FilePrintPreview = 1032,
        FilePrint = 1033,
        FileSelectUserMode = 1035,
        FileSaveOffline = 1063,
        FileDefinerMode = 1070,
        FileLastUsedExperiments = 1100,
        FileLastUsedWorkbenches = 1200,
        EditCut = 2001,
        EditCopy = 2002,
        EditPaste = 2003,
        EditPasteSpecial = 2004,
        EditDelete = 2011,
        EditCopyToFile = 2012,
        EditPasteFromFile = 2013,
        Control = 3000,
        ControlConfigureHardware = 3001,
        ControlRun = 3011,
        ControlStop = 3012,
        ControlSingleShot = 3013,
        ControlPause = 3014,
        ControlTrigger = 3015,
        ControlVoiceMark = 3016,
        ControlPreview = 3017,
        ControlResume = 3018,
        ControlCSS = 3021,
        ControlSystemDiagnostics = 3031,
        ZeroBalanceBalance = 3050,
        ZeroBalanceUndoBalance = 3051,
        ZeroBalanceVerifyBalance = 3052,
        AutomationDisplay = 4001,
        AutomationFiles = 4002,
        AutomationAcquisition = 4003,
        LogManualEnable = 4004,
        LogConfigure = 4006,
        LogAppend = 4007,
        LogClear = 4008,
        LogOpenInExcel = 4009,
        WindowTreeHardware = 5001,
        WindowStatus = 5005,
        WindowAutomationProgress = 5011,
        WindowAcqControls = 5020,
        WindowBatControls = 5040,
        DefinerModeSetPassword = 8005,
        DefinerModeChangePassword = 8006,
        DefinerModeClearPassword = 8007,
    }

    #endregion

    #region Busy Reasons & Acquisition Key Actions

    /// <summary>
    /// Reasons combine as bits, for example RecordingActive | Paused = 5. Unknown is 0, meaning no
    /// bit is set.
    /// </summary>
    [Flags]
    enum BusyReason
    {
        Unknown = 0,
        RecordingActive = 1,
        StorageActive = 2,
        Paused = 4
    }

    enum AcuisitionKeyAction
    {
        Run = 0,
        Stop,
        Pause,
        Trigger,
        TriggerArm,
    }

    #endregion

    namespace AutoMerge
    {
        #region Copy Status

        enum CopyStatus
        {
            Unprocessed = 0,
            Copied,
            Failed
        }

        #endregion
    }

    #region File Type information

    /// <summary>
    /// Stored as a 16-bit value, with -1 marking an unrecognised type.
    /// </summary>
    enum FileType : Int16
    {
        Unknown = -1,
        Workbench = 1,
        Experiment = 2
    }

    #endregion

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

    namespace Dialogs
    {
        #region Information Mode

        /// <summary>
        /// Trace and Screen can be set together, giving 3.
        /// </summary>
        [Flags]
        enum InformationMode
        {
            None = 0,
            Trace = 0x01,
            Screen = 0x02,
        }

        #endregion
    }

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

    enum RunType
    {
        AppStart = 0,
        Manual
    };

    /// <summary>
    /// Position of each field within a menu item's data, from 0 to 4.
    /// </summary>
    enum MenuItemDataIndex
    {
        Id = 0,
        Text,
        Description,
        ToolTip,
        ShortcutKey
    }
}

namespace Perception.Remoting.Enumerations
{
    /// <summary>
    /// The converter lets each value be shown through the resource named in its ResourceDescription
    /// attribute.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumFieldAttributeConverter))]
    internal enum ServerStatus
    {
        [Attributes.ResourceDescription("ServerStatus_Stopped")]
        Stopped = 0,
        [Attributes.ResourceDescription("ServerStatus_Running")]
        Running = 1
    }
}

namespace Perception.DXperience
{
    public enum BarItemType
    {
        Button = 0,
        Check,
        Menu,
        StaticText,
        LinkContainer,
        LargeButton,
        StringList,
        MdiChildrenList,
        ToolbarsList,
        ComboBoxEdit,
        TextBox
    }
}

namespace Perception.DXperience.UserControls
{
    interface ITree
    {
        System.Windows.Forms.Control TreeControl { get; }
    }
}

namespace Perception.DXperience.Enumerations
{
    enum DockPosition
    {
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Perception.Diagnostics
{
    enum VwbProgressCategory
    {
        Workbook = 0,
        UserSheet
    }
}

namespace Perception.Enumerations
{
    /// <summary>
    /// Value 1 is not defined, so Exit is 2.
    /// </summary>
    enum UIModeValidationResult
    {
        Standard = 0,
        Exit = 2
    }
}

namespace Perception.Ipc
{
    /// <summary>
    /// FileName and Parameter can be combined, giving 3.
    /// </summary>
    [Flags]
    enum ParameterType
    {
        None = 0,
        FileName = 0x01,
        Parameter = 0x02,
    }
}

namespace Perception.Scripting
{
    enum FileSorting
    {
        BySize = 0,
        ByName,
        ByDateCreated
    }

    enum LoadRecordingType
    {
        AsActive = 0,
        AsReference,
        UsingFilename
    }
}

namespace Perception.Status.Enumerations
{
    /// <summary>
    /// LED colours are bits, so ActiveLed can hold more than one colour.
    /// </summary>
    [Flags]
    enum Leds
    {
        None = 0,
        Red = 0x01,
        Orange = 0x02,
        Green = 0x04,
        Blue = 0x08,
    }

    enum SizeProperty
    {
        Width = 0,
        Height
    }
}

namespace Perception.SystemPerformanceTests.Enumerations
{
    /// <summary>
    /// Outcomes of a self-test, ordered from best to worst.
    /// </summary>
    enum TestResults
    {
        Succeeded,
        Advice,
        Failed
    }
}

namespace Perception.Status.Interfaces
{
    interface IStatusPanel
    {
        #region Events

        event EventHandler StatusChanged;

        #endregion

        #region Properties

        string ToolTipHeaderText { get; }
        string ToolTipStatusText { get; }

        string HeaderText { get; }
        Color HeaderBackColor { get; set; }
        Color HeaderFrontColor { get; set; }
        Font HeaderFont { get; set; }
        string StatusText { get; }
        Color StatusBackColor { get; set; }
        Color StatusFrontColor { get; set; }
        Font StatusFont { get; set; }
        Leds ActiveLed { get; }
        Color IndicatorBackColor { get; set; }
        Color BorderColor { get; set; }

        #endregion

        #region Methods

        void Initialize(GlobalManager IProgram);

        #endregion
    }
}

namespace Perception.SystemPerformanceTests.Enumerations
{
    /// <summary>
    /// Stages of a test page, with None as the start before Intro.
    /// </summary>
    enum TestState
    {
        None = 0,
        Intro,
        Scan,
        Results
    }
}

//SystemPerformanceTests Interfaces
namespace Perception.SystemPerformanceTests.Interfaces
{
    interface ITestControl
    {
        void Init();
    }
}

namespace Perception.UserButtons
{
    public delegate void UserButtonGUIDelegate(UserButtonGUI sender, Interfaces.UserButtonState state);
}
