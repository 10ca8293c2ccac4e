/*
 * Holds capability restriction helpers: one lowers Device or Project setting usage to User, one
 * fires the acquisition system's capability-updater change event, and one reports whether a
 * command-line switch unblocks all settings.
 */
namespace Perception.PowerWizard.TALBEVIO.Helpers
{
    using Perception.ILO.Engine;
    using Perception.PowerWizard.Interfaces;
    using System;

    /// <summary>
    /// Capabilities restrictions helper class.
    /// </summary>
    internal static class RestrictionHelper
    {
        #region Fields

        private static Boolean? m_UnblockAllSettings;

        #endregion

        #region Methods

        /// <summary>
        /// Restricts a capabilities.
        /// </summary>
        /// <param name="args">The capabilities</param>
        /// <returns>The capabilities restricted.</returns>
        internal static Capabilities RestictCapability(Capabilities args)
        {
            // Every other usage is returned as it came in.
            if (args.SettingUsage == CtrlSettingUsage.Device || args.SettingUsage == CtrlSettingUsage.Project)
            {
                args.SettingUsage = CtrlSettingUsage.User;
            }

            return args;
        }

        /// <summary>
        /// Updates the registered capabilities updaters to update capabilities.
        /// </summary>
        internal static void UpdateRegisteredCapabilitiesUpdaters()
        {
            CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether or not all settings are unblocked.
        /// </summary>
        internal static Boolean UnblockAllSettings
        {
            get
            {
                // Computed once per process and cached afterwards.
                if (m_UnblockAllSettings.HasValue) return m_UnblockAllSettings.Value;

                String[] args = Environment.GetCommandLineArgs();
                foreach (String arg in args)
                {
                    // The whole argument must match, ignoring case. Any argument fails when the
                    // switch is absent, so the flag becomes false.
                    if (String.Compare(arg, "/UnblockeDriveSettings", true) == 0)
                    {
                        m_UnblockAllSettings = true;
                        return m_UnblockAllSettings.Value;
                    }
                }

                m_UnblockAllSettings = false;
                return m_UnblockAllSettings.Value;
            }

            private set
            {
                m_UnblockAllSettings = value;
            }
        }

        #endregion
    }
}
