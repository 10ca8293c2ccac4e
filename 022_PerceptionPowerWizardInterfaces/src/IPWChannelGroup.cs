namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// A group of channels synchronized to the same sample clock.
  /// </summary>
  public interface IPWChannelGroup
  {
    #region Properties

    /// <summary>
    /// Gets the sample rate of the channels belonging to this group
    /// </summary>
    double SampleRate { get; }

    /// <summary>
    /// Gets the name of the recorder device.
    /// </summary>
    string RecorderName { get; }

    #endregion Properties
  }
}
