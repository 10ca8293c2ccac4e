namespace Perception.DXperience.Enumerations
{
    /// <summary>
    /// The images of the acquisition control commands (ImageManager keys).
    /// </summary>
    public enum TBAcqControlImage
    {
        Preview,
        Pause,
        Run,
        Resume,
        Stop,
        Trigger,
        VoiceMark,
        Css,
        Reboot,
    }
}
