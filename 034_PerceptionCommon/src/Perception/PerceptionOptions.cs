/*
 * Defines licence option bits that combine with bitwise or, plus named packages built from them.
 */
namespace Perception
{
    using System;

    /// <summary>
    /// The program's licence options, one bit each, and the packages that combine them. The numbers
    /// are fixed by the licence keys.
    /// </summary>
    [Flags]
    public enum PerceptionOptions
    {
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
        Demo = 0x00004000,
        Team = 0x00010000,
        Sequencer = 0x00020000,
        HighVoltageImpulseAnalysis = 0x00040000,
        X64 = 0x00080000,
        CsiDemo = 0x00400000,
        eDrive = 0x00800000,
        Beckhoff = 0x01000000,
        eDriveIntegrationSuite = 0x02000000,

        /// <summary>
        /// Options gathers eight single bits. It includes RemoteControl, which no package here
        /// includes, and leaves out SingleMainframe and X64.
        /// </summary>
        Options = MultiWorkbook | MultiMainframe | Analysis | Reporting | BasicFFT | RemoteControl | VideoPlayback | Info,

        /// <summary>
        /// With no bits set, every value contains PackageFreeViewer, so HasFlag(PackageFreeViewer)
        /// is always true.
        /// </summary>
        PackageFreeViewer = 0,
        PackageViewerEnterprise = MultiWorkbook | Analysis | Reporting | BasicFFT | VideoPlayback | Info | X64,
        PackageStandard = SingleMainframe | X64,
        /// <summary>
        /// Packages nest: Advanced adds five options to Standard, and Enterprise adds two more.
        /// Advanced works out to 0x8049B.
        /// </summary>
        PackageAdvanced = PackageStandard | MultiWorkbook | Analysis | Reporting | VideoPlayback | Info,
        PackageEnterprise = PackageAdvanced | MultiMainframe | BasicFFT
    }
}
