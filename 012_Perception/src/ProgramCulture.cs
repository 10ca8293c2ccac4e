/*
 * Resolves the user's preferred UI culture from the saved settings and caches it. The LCID setting
 * is read first, and the older language-tag setting is used only when the LCID setting is empty. A
 * tag is converted to an LCID and written back to the settings. The culture is then applied to the
 * UI thread, to threads created later, to the logger, to the native thread locale and to the
 * LanguageID environment variable.
 */
using System;

namespace Perception
{
    class ProgramCulture
    {
        /// <summary>
        /// Stays null until SetCultureFromSettings gets past creating the culture.
        /// </summary>
        static System.Globalization.CultureInfo s_cInfo;

        public static System.Globalization.CultureInfo UICulture
        {
            get
            {
                // If SetCultureFromSettings fails before creating the culture, the getter returns
                // null.
                if(s_cInfo == null)
                {
                    SetCultureFromSettings();
                }

                return s_cInfo;
            }
        }

        public static void SetCulture()
        {
            // Sets both the formatting culture and the UI culture to German, ignoring settings and
            // the cache.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
        }

        public static void SetCultureFromSettings()
        {
            try
            {
                string strCulture = Perception.Properties.Settings.Default.PreferredLanguageLCID;
                if (string.IsNullOrEmpty(strCulture))
                    strCulture = Perception.Properties.Settings.Default.PreferredLanguage;

                // Used when both settings are empty: the thread's current UI culture is kept.
                int nCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;

                // A numeric string is used directly as the LCID. Otherwise it is taken as a tag,
                // for example "de-DE" becomes 1031 and is saved in both settings.
                if (!string.IsNullOrEmpty(strCulture) && !int.TryParse(strCulture, out nCulture))
                {
                    System.Globalization.CultureInfo foundCulture = null;
                    try
                    {
                        foundCulture = new System.Globalization.CultureInfo(strCulture);
                    }
                    catch (Exception ec)
                    {
                        Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                    }

                    if (foundCulture != null)
                    {
                        // Convert the old option (language tag) to the new option (LCID)
                        nCulture = foundCulture.LCID;
                        Perception.Properties.Settings.Default.PreferredLanguageLCID = nCulture.ToString();
                        Perception.Properties.Settings.Default.PreferredLanguage = foundCulture.Name;
                        Perception.Properties.Settings.Default.Save();
  
                    }

                }

                s_cInfo = new System.Globalization.CultureInfo(nCulture);

                // Apply this culture to the current thread
                System.Threading.Thread.CurrentThread.CurrentUICulture = s_cInfo;
                // Makes threads started later inherit the same UI culture.
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = s_cInfo;

                // Change the culture of the logger to the user culture
                XmlTools.Logger.LoggerCulture = s_cInfo;

                Win32.Kernel32.SetThreadLocale(s_cInfo.LCID);

                // The invariant culture reports LanguageID as the English neutral culture instead.
                if (s_cInfo.LCID == System.Globalization.CultureInfo.InvariantCulture.LCID)
                {
                    // Invariant culture has no translations, the dll's use English by default
                    System.Globalization.CultureInfo english = new System.Globalization.CultureInfo("en");
                    System.Environment.SetEnvironmentVariable("LanguageID", english.LCID.ToString());
                }
                else
                {
                    System.Environment.SetEnvironmentVariable("LanguageID", s_cInfo.LCID.ToString());
                }
            }
            catch(Exception ec)
            {
                // Any failure is reported, not rethrown, and the thread cultures may be left
                // partly updated.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
            }
        }
    }
}
