namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface contains all data used in a display setup.
  /// </summary>
  public interface IPWDisplaySetup
  {
    #region Properties

    /// <summary>
    /// Gets or sets if the viewer should use the overlapped mode to show the results
    /// </summary>
    bool Overlapped { get; set; }

    /// <summary>
    /// Gets or sets if the measurement view should show a grid (if available)
    /// </summary>
    bool ShowGrid { get; set; }

    /// <summary>
    /// Gets the data providers setup
    /// </summary>
    IPWDataProvidersSetup DataProvidersSetup { get; }

    #endregion Properties
  }
}
