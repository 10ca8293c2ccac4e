namespace Perception.Sheets
{
    /// <summary>
    /// The choices of the start dialog. Remembered in the settings by number: keep the numbers.
    /// </summary>
    public enum PerceptionStartSelection
    {
        NewWorkbench = 0,
        OpenWorkbench = 1,
        OpenExperimentAndStart = 2,
        OpenExperimentAndPause = 3,
        AutoSetupConnect = 4,
        AutoSetupConnectStart = 5,
    }
}
