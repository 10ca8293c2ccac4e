namespace Perception
{
    using System;
    using System.ComponentModel;
    using Perception.Interfaces.Attributes;

    /// <summary>
    /// The regions of a workbench file (.pvwb, a compound file) and of the experiment storage of a
    /// recording, as flags. Each region names its storage and stream; NssRegionTypeConverter turns a
    /// region into its NssRegionDescriptionAttribute and back. Several regions may name one stream.
    /// </summary>
    [Flags]
    [TypeConverter(typeof(NssRegionTypeConverter))]
    public enum NssRegion
    {
        [NssRegionDescription("Options", "Options.xml")]
        Settings = 0x1,

        /// <summary>The workbooks and sheets, in the current (V6) format.</summary>
        [NssRegionDescription("Workbench", "WorkbenchV6.data")]
        Workbench = 0x2,

        [NssRegionDescription("RecordingManager", "RecordingManager.xml")]
        Recording = 0x4,

        [NssRegionDescription("Acquisition", "Acquisition.xml")]
        Acquisition = 0x8,

        [NssRegionDescription("HardwareConfiguration", "HardwareConfiguration.xml")]
        HardwareConfig = 0x10,

        [NssRegionDescription("SensorDatabase", "SensorDatabase.data")]
        SensorDatabase = 0x20,

        [NssRegionDescription("Restrictions", "Restrictions.xml")]
        Restrictions = 0x40,

        [NssRegionDescription("UserPreferences", "UserPreferences.xml")]
        UserPreferences = 0x80,

        [NssRegionDescription("WorkbenchPreferences", "WorkbenchPreferences.xml")]
        WorkbenchPreferences = 0x100,

        [NssRegionDescription("Workbench", "WorkbenchV2.data")]
        WorkbenchV2 = 0x200,

        [NssRegionDescription("Workbench", "WorkbenchV3.data")]
        WorkbenchV3 = 0x400,

        /// <summary>The current workbench format: the Workbench region's stream.</summary>
        [NssRegionDescription("Workbench", "WorkbenchV6.data")]
        WorkbenchV6 = 0x800,

        [NssRegionDescription("Password", "Password.dpw")]
        PASSWORD_DPW = 0x1000,

        [NssRegionDescription("Experiment", "Description.xml")]
        Description = 0x2000,

        [NssRegionDescription("Experiment", "CustomData.xml")]
        CustomData = 0x4000,

        [NssRegionDescription("Experiment", "ReviewWorkbenchSetup.data")]
        ReviewWorkbenchSetup = 0x8000,

        [NssRegionDescription("Experiment", "HardwareSetup.xml")]
        HardwareSetup = 0x10000,

        /// <summary>A file holds an experiment setup when it holds a workbench: the Workbench region's stream.</summary>
        [NssRegionDescription("Workbench", "WorkbenchV6.data")]
        Experiment = 0x20000,

        [NssRegionDescription("ExperimentCSI", "ExperimentCSI.xml")]
        ExperimentCSI = 0x40000,

        [NssRegionDescription("Protocol", "ProtocolConfiguration.xml")]
        ProtocolConfiguration = 0x80000,

        [NssRegionDescription("Options", "OptionsSegment.xml")]
        OptionsSegment = 0x100000,

        [NssRegionDescription("Sheets", "Sheets.data")]
        Sheets = 0x200000,

        [NssRegionDescription("Layout", "Layout.data")]
        R_LAYOUT = 0x400000,

        [NssRegionDescription("Workspace", "Workspace.data")]
        WorkspaceFile = 0x800000,

        /// <summary>Every region.</summary>
        Global_All = 0xFFFFFF,
    }
}
