namespace Perception
{
    // [flags]  Does not work in Perception interop since they use | as OR operator
    // is used as property like Perception.License.PerceptionOptions = 3 and this VB property setter 
    // accepts only Integer as Value type
    [System.FlagsAttribute()]
    internal enum PerceptionOptions
    {
        /// <summary>
        /// Single-bit options with gaps, so bits 4096, 8192 and 32768 are unassigned.
        /// </summary>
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
        /// Package values are sums of distinct bits, so + here gives the same result as |; adding a
        /// bit that is already included would double it.
        /// </summary>
        Options = MultiWorkbook + MultiMainframe + Analysis + Reporting + BasicFFT + RemoteControl + VideoPlayback + Info,
        /// <summary>
        /// The free viewer has no option bits.
        /// </summary>
        PackageFreeViewer = 0,
        PackageViewerEnterprise = MultiWorkbook + Analysis + Reporting + BasicFFT + VideoPlayback + Info + X64,
        /// <summary>
        /// PackageAdvanced builds on PackageStandard and PackageEnterprise builds on
        /// PackageAdvanced, so each package includes all bits of the one before.
        /// </summary>
        PackageStandard = SingleMainframe + X64,
        PackageAdvanced = PackageStandard + MultiWorkbook + Analysis + Reporting + VideoPlayback + Info,
        PackageEnterprise = PackageAdvanced + MultiMainframe + BasicFFT
    }
}
