/*
 * Declares the enumerations and small interfaces shared across Perception namespaces: menu command
 * IDs, busy reasons, key actions, file types, status LEDs, test results and states, and parameter
 * and information flag sets. It also declares the status panel, tree and test-control contracts
 * and a user-button delegate. The flag enums use power-of-two values so that members combine
 * bitwise, with zero meaning none.
 */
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
    /// Values are explicit and grouped by thousands per menu area: 1xxx file, 2xxx edit, 3xxx
    /// control and balancing, 4xxx automation and log, 5xxx window, 8xxx definer mode. Inserting a
    /// member therefore does not shift the others.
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
    /// Combinable: RecordingActive | Paused gives 5. Unknown (0) means no reason bit is set.
    /// </summary>
    [Flags]
    enum BusyReason
    {
        Unknown = 0,
        RecordingActive = 1,
        StorageActive = 2,
        Paused = 4
    }

    /// <summary>
    /// Run is 0 and each later member counts up by one, so reordering changes the stored values.
    /// </summary>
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
    /// Stored as a 16-bit integer. Unknown is -1, outside the positive range used by the real
    /// types.
    /// </summary>
    enum FileType : Int16
    {
        Unknown = -1,
        Workbench = 1,
        Experiment = 2
    }

    #endregion


    namespace Dialogs
    {
        #region Information Mode

        /// <summary>
        /// Trace | Screen gives 3, meaning both outputs. None (0) means neither.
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


    enum RunType
    {
        AppStart = 0,
        Manual
    };

    /// <summary>
    /// Used as positions 0 to 4 for a menu item's data, so the member order is the index order.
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
    /// Each member carries a ResourceDescription naming its resource string, and the type is bound
    /// to EnumFieldAttributeConverter for conversion.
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
    /// Exit is 2, so no member has the value 1.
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
    /// FileName | Parameter gives 3, selecting both kinds of argument.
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
    /// Each colour is its own bit, so several LEDs can be combined in one value.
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
    enum TestResults
    {
        Succeeded,
        Advice,
        Failed
    }
}

namespace Perception.Status.Interfaces
{
    /// <summary>
    /// Exposes a panel's header and status texts with their colours and fonts, the active LED and
    /// tooltip texts. StatusChanged signals changes.
    /// </summary>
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

        /// <summary>
        /// Takes the program's GlobalManager, here named IProgram.
        /// </summary>
        void Initialize(GlobalManager IProgram);

        #endregion
    }
}

namespace Perception.SystemPerformanceTests.Enumerations
{
    /// <summary>
    /// None (0) is the default before a test starts.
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
    /// <summary>
    /// Passes the GUI that raised the callback together with its new button state.
    /// </summary>
    public delegate void UserButtonGUIDelegate(UserButtonGUI sender, Interfaces.UserButtonState state);
}
