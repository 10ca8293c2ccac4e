namespace Perception
{
    using System;

    /// <summary>
    /// An enumeration of all different options
    /// </summary>
    [Flags]
    enum PerceptionOptions
    {
        /// <summary>
        /// Each option is one bit so a licence can hold any mix; test with (value &amp; flag) ==
        /// flag.
        /// </summary>
        MultiWorkbook                   = 0x00000001,            // ** HARD WIRED LICENSE - Don't Modify **
        SingleMainframe                 = 0x00000002,            // ** HARD WIRED LICENSE - Don't Modify **
        MultiMainframe                  = 0x00000004,            // ** HARD WIRED LICENSE - Don't Modify **
        Analysis                        = 0x00000008,            // ** HARD WIRED LICENSE - Don't Modify **
        Reporting                       = 0x00000010,            // ** HARD WIRED LICENSE - Don't Modify **
        BasicFFT                        = 0x00000020,            // ** HARD WIRED LICENSE - Don't Modify **
        RemoteControl                   = 0x00000040,            // ** HARD WIRED LICENSE - Don't Modify **
        VideoPlayback                   = 0x00000080,            // ** HARD WIRED LICENSE - Don't Modify **
        CSIRuntime                      = 0x00000100,            // Show the Reference Waveform CSI Sheet
        STL                             = 0x00000200,            // ** HARD WIRED LICENSE - Don't Modify **
        Info                            = 0x00000400,            // ** HARD WIRED LICENSE - Don't Modify **
        HighPowerHighVoltage            = 0x00000800,            // ** HARD WIRED LICENSE - Don't Modify **
        Demo                            = 0x00004000,            // ** HARD WIRED LICENSE - Don't Modify **
        Team                            = 0x00010000,            // ** HARD WIRED LICENSE - Don't Modify **
        Sequencer                       = 0x00020000,            // Sequencer - New
        HighVoltageImpulseAnalysis      = 0x00040000,            // New SST OIP
        X64                             = 0x00080000,            // ** HARD WIRED LICENSE - Don't Modify **
        CsiDemo                         = 0x00400000,            // Pathfinder Components
        eDrive                          = 0x00800000,            // ** HARD WIRED LICENSE - Don't Modify **
        Beckhoff                        = 0x01000000,            // ** HARD WIRED LICENSE - Don't Modify **

        /// <summary>
        /// Options adds up to 0x4FD and leaves out SingleMainframe, X64 and Demo.
        /// </summary>
        Options                         = (Info|VideoPlayback|RemoteControl|BasicFFT|Reporting|Analysis|MultiMainframe|MultiWorkbook),
        /// <summary>
        /// Zero, so HasFlag(PackageFreeViewer) is true for every value; compare with == instead.
        /// </summary>
        PackageFreeViewer               = (0),
        /// <summary>
        /// ViewerEnterprise sets no mainframe bit, only analysis and playback ones.
        /// </summary>
        PackageViewerEnterprise         = (X64|Info|VideoPlayback|BasicFFT|Reporting|Analysis|MultiWorkbook),
        /// <summary>
        /// Standard is 0x80002: X64 plus SingleMainframe only.
        /// </summary>
        PackageStandard                 = (X64|SingleMainframe),
        PackageAdvanced                 = (X64|Info|VideoPlayback|Reporting|Analysis|SingleMainframe|MultiWorkbook),
        /// <summary>
        /// Enterprise is 0x804BF; Advanced (0x8049B) is this without BasicFFT and MultiMainframe.
        /// </summary>
        PackageEnterprise               = (X64|Info|VideoPlayback|BasicFFT|Reporting|Analysis|MultiMainframe|SingleMainframe|MultiWorkbook),
    }
}
