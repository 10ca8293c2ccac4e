using Perception.Common.Helpers;
using System.Windows.Forms;

namespace Perception.Settings.eDrive.Controls
{
    /// <summary>
    /// UserControl class for the optional analysis settings.
    /// </summary>
    public partial class eDriveOptionalAnalysisSettingsControl : UserControl
    {
        public eDriveOptionalAnalysisSettingsControl()
        {
            // Call to call designer generated methods.
            InitializeComponent();

            // Runs after InitializeComponent so these colors replace the designer's black border
            // and resource settings.
            lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

            // With AutoScaleMode None, the layout is scaled manually here after the child controls
            // exist.
            Scale(AutoScaleFactor);
        }

        /// <summary>
        /// Called when the OptionalAnalysisControl is applied.
        /// </summary>
        internal void Apply()
        {
            defaultPreferences.Apply();
        }

        /// <summary>
        /// Called when the user is asking to restore the factory defaults of this user control.
        /// </summary>
        internal void Default()
        {
            defaultPreferences.Default();
        }
    }
}
