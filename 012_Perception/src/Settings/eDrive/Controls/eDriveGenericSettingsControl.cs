using System.Windows.Forms;
using Perception.Common.Helpers;

namespace Perception.Settings.eDrive.Controls
{
  /// <summary>
  /// UserControl class for the generic eDrive settings.
  /// </summary>
  public partial class eDriveGenericSettingsControl : UserControl
  {
    public eDriveGenericSettingsControl()
    {
      // Call to call designer generated methods.
      InitializeComponent();

      // Set after InitializeComponent so these colors override the designer's black border and
      // resource values.
      lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
      lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

      // AutoScaleMode is None, so scaling is applied here once the child controls exist.
      Scale(AutoScaleFactor);
    }

    /// <summary>
    /// Called when the eDriveGenericSettingsControl is applied.
    /// </summary>
    internal void Apply()
    {
      defaultPreferences.Apply();
    }

    /// <summary>
    /// Called from the <see cref="eDriveGenericSettings.Default"/> function where the user is
    /// asking to restore the factory defaults of this user control.
    /// </summary>
    internal void Default()
    {
      defaultPreferences.LoadFactoryDefault();
    }
  };
}
