namespace Perception.Components
{
    /// <summary>
    /// What a display does when a recording has finished.
    /// </summary>
    public interface IDisplayEx
    {
        bool AutoExpandOnRecordingFinished { get; set; }

        bool AutoScaleYAxisOnRecordingFinished { get; set; }
    }
}
