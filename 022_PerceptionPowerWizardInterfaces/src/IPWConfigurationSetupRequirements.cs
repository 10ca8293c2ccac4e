using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Requirements for a hardware configuration setup thats defined by the PowerWizard main program
  /// </summary>
  public interface IPWConfigurationSetupRequirements
  {
    #region Methods

    /// <summary>
    /// Gets a integer value for a given capability of a channel
    /// </summary>
    /// <param name="requestedCapability">The capability that should be checked</param>
    /// <returns>Returns the value of the capability</returns>
    int GetCapability(PWCapsInt requestedCapability);

    /// <summary>
    /// Returns all integer capability requirements
    /// </summary>
    /// <returns>Returns the value of all requirements</returns>
    IReadOnlyList<PWCapsInt> GetRequiredIntegerCapabilities();

    /// <summary>
    /// Gets a double value for a given capability of a channel
    /// </summary>
    /// <param name="requestedCapability">The capability that should be checked</param>
    /// <returns>Returns the value of the capability</returns>
    double GetCapability(PWCapsDouble requestedCapability);

    /// <summary>
    /// Returns all double capability requirements
    /// </summary>
    /// <returns>Returns the value of all requirements</returns>
    IReadOnlyList<PWCapsDouble> GetRequiredDoubleCapabilities();

    /// <summary>
    /// Gets a boolean value for a given capability of a channel
    /// </summary>
    /// <param name="requestedCapability">The capability that should be checked</param>
    /// <returns>Returns the value of the capability</returns>
    bool GetCapability(PWCapsBool requestedCapability);

    /// <summary>
    /// Returns all boolean capability requirements
    /// </summary>
    /// <returns>Returns the value of all requirements</returns>
    IReadOnlyList<PWCapsBool> GetRequiredBooleanCapabilities();
    #endregion Methods
  }
}
