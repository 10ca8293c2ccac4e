namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface allows PoWi plugins and view providers to obtain the detected start/end times of the most
  /// recently completed cycle
  /// </summary>
  public interface IPWCycleTimeProvider
  {
    /// <summary>
    /// Obtains the detected start and end times of the most recent completed cycle (start and end overlap each other)
    /// </summary>
    /// <param name="start">Cycle start time</param>
    /// <param name="end">Cycle end time</param>
    void GetLastCycleTime(ref double start, ref double end);
  }
}
