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
      // Time and both RTFDB modes count as averaging; every other value, including ones added
      // later, returns false.
      switch (averagingMode)
      {
        case PWAveragingMode.Time:
        case PWAveragingMode.RTFDBTime:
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
      // Only the two RTFDB modes count here; plain Time averaging returns false.
      switch (averagingMode)
      {
        case PWAveragingMode.RTFDBTime:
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
      // Only Absolute and Relative enable fluctuation; any other value returns false.
      switch (fluctuationMode)
      {
        case PWFluctuationMode.Absolute:
        case PWFluctuationMode.Relative:
          return true;
        default:
          return false;
      }
    }
  }
}
