namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for a digital shunt channel
  /// </summary>
  public interface IPWDigitalShuntChannel : IPWZeroChannel
  {
    /// <summary>
    /// Switch the shunt on or off
    /// </summary>
    /// <param name="on">Should the shunt be active?</param>
    void Shunt(bool on);
  }

}
