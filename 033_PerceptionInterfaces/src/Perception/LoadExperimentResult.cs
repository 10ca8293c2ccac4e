namespace Perception
{
    using System;

    /// <summary>
    /// What loading an experiment did, as flags. Fail alone: nothing was loaded.
    /// </summary>
    [Flags]
    public enum LoadExperimentResult
    {
        Fail = 0,
        Cancelled = 0x1,
        Workbench = 0x2,
        Data = 0x4,
        DataSourceError = 0x8,
        PreferredSetup = 0x10,
        AutoConfig = 0x20,
        PerceptionBusy = 0x40,
        RecordingActive = 0x80,
        StorageActive = 0x100,
        Error = 0x200,
        SavingData = 0x400,
        Offline = 0x800,
        DisplayWorkbook = 0x1000,
    }
}
