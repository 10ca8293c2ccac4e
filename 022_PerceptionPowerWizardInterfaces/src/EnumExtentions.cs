namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Extension methods for PoWi enumerations
  /// </summary>
  public static class EnumExtentions
  {
    /// <summary>
    /// Indicates whether the averaging mode enables any kind of averaging
    /// </summary>
    public static bool IsAveragingEnabled(this PWAveragingMode averagingMode)
    {
      // Interval and both RTFDB modes count as averaging; every other value, including ones added
      // later, returns false.
      switch (averagingMode)
      {
        case PWAveragingMode.Interval:
        case PWAveragingMode.RTFDBInterval:
        case PWAveragingMode.RTFDBSamples:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Indicates whether the averaging mode uses RTFDB averaging
    /// </summary>
    public static bool IsRTFDBAveraging(this PWAveragingMode averagingMode)
    {
      // Only the two RTFDB modes count here; plain Interval averaging returns false.
      switch (averagingMode)
      {
        case PWAveragingMode.RTFDBInterval:
        case PWAveragingMode.RTFDBSamples:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Indicates whether the fluctuation mode enables fluctuation calculation
    /// </summary>
    public static bool IsFluctuationEnabled(this PWFluctuationMode fluctuationMode)
    {
      // Only Interval and Samples enable fluctuation; None (off) and any other value return false.
      switch (fluctuationMode)
      {
        case PWFluctuationMode.Interval:
        case PWFluctuationMode.Samples:
          return true;
        default:
          return false;
      }
    }
  }
}
