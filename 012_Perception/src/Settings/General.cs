/*
 * Bridges the general settings page and the settings store for the preferred UI language.
 * CreateUserControl builds or rebuilds the page control. Apply copies the chosen culture into two
 * stored strings. Default puts the store's declared default culture back into the control without
 * saving it. Apply and Default both use the field set in CreateUserControl, so that method has to
 * run first.
 */
namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using Perception.Win32;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class General : ISettingsControl
    {
        /// <summary>
        /// The user control
        /// </summary>
        GeneralControl m_GeneralControl;

        public bool Apply()
        {
            // A null culture means no preference, and both stored strings are then cleared so they
            // stay in step.
            var lang = m_GeneralControl.Setting_Language;
            if (lang != null)
            {
                // The LCID is kept as decimal text next to the culture name; for example, an LCID
                // of 1031 is stored as "1031".
                Properties.Settings.Default.PreferredLanguageLCID = lang.LCID.ToString();
                Properties.Settings.Default.PreferredLanguage = lang.Name;
            }
            else
            {
                Properties.Settings.Default.PreferredLanguageLCID = string.Empty;
                Properties.Settings.Default.PreferredLanguage = string.Empty;
            }

            return true;
        }

        public void Default()
        {
            var pref = Properties.Settings.Default.Properties["PreferredLanguageLCID"];

            if (pref != null)
            {
                try
                {
                    // Reads the declared default of the LCID setting, not its current value; an
                    // empty or non-numeric default leaves the control with no language.
                    var culString = pref.DefaultValue as string;
                    if (string.IsNullOrEmpty(culString))
                    {
                        m_GeneralControl.Setting_Language = null;
                    }
                    else
                    {
                        int culId = Thread.CurrentThread.CurrentUICulture.LCID;
                        if (int.TryParse(culString, out culId))
                        {
                            m_GeneralControl.Setting_Language = new CultureInfo(culId);
                        }
                        else
                        {
                            m_GeneralControl.Setting_Language = null;
                        }
                    }
                }
                catch(Exception exc)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                    m_GeneralControl.Setting_Language = null;
                }
            }
            else
            {
                m_GeneralControl.Setting_Language = null;
            }
        }

        public UserControl CreateUserControl()
        {
            if (m_GeneralControl == null || m_GeneralControl.IsDisposed)
            {
                m_GeneralControl = new GeneralControl();
            }

            return m_GeneralControl;
        }
    }
}
