namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface should be implemented by PoWi Setups as well as PoWi measurement points. An IPWDataAverager
  ///  will use an IPWAveragerSettings object provided to him in the Settings property to configure its averaging
  ///  theory.
  /// </summary>
  public interface IPWAveragerSettings
  {
    #region Properties
    /// <summary>
    /// Gets the averaging mode to use
    /// </summary>
    PWAveragingMode Mode { get; }

    /// <summary>
    /// Gets the interval to use for time averaging
    /// </summary>
    double Interval { get; }

    /// <summary>
    /// Gets the number of samples to use for sample averaging
    /// </summary>
    int Samples { get; }
    #endregion Properties
  }
}
