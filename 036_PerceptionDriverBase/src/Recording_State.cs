namespace Perception.Driver.Base
{
    /// <summary>
    /// The recording state the host sets on a driver, numbered as the host's DrvRecordingState.
    /// </summary>
    public enum Recording_State
    {
        Off = 0,
        Preview = 1,
        Recording = 2,
        Paused = 3
    }
}
