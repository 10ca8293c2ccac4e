namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Block locations
  /// </summary>
  public interface IPWBlockLocation
  {
    /// <summary>
    /// Gets or sets the location of the block
    /// </summary>
    System.Tuple<int, int> Location { get; set; }
  }
}
