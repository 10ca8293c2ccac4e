/*
 * Drives File > Preferences without showing the dialog. The test fills the dialog with the
 * program's settings and checks the page order. It then sets a language on the first page, applies
 * it and reads the application settings, and resets the page with Default and applies it again.
 * The language settings are saved before the test and written back afterwards, so the test leaves
 * them as it found them. A second test checks that Default on the remoting page clears the RPC
 * server's auto-start on the control the page created.
 */
using System.Globalization;
using System.Linq;
using Perception.Dialogs;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Settings.Controls;
using Xunit;

namespace Perception.Tests
{
    /// <summary>File > Preferences: the program's pages, OK applies a page into the settings, Default resets it.</summary>
    public class PreferencesTests
    {
        [Fact]
        public void Preferences_ShowTheProgramsPages_OkAppliesThem_DefaultResetsAPage()
        {
            // Kept so the finally block can restore both values whatever the asserts do.
            string language = Properties.Settings.Default.PreferredLanguage, lcid = Properties.Settings.Default.PreferredLanguageLCID;
            try
            {
                using (var dialog = new PreferencesDialog())
                {
                    dialog.Init(new ISettings[] { new Preferences() });
                    Assert.Equal(new[]
                    {
                        Resources.IDS_SETTINGS_APP_GENERAL, Resources.IDS_SETTINGS_APP_STARTUP, Resources.IDS_SETTINGS_APP_SECURITY, Resources.IDS_SETTINGS_APP_WARNINGS,
                        Resources.IDS_SETTINGS_APP_RECORDINGS, Resources.IDS_SETTINGS_APP_SENSORS, Resources.IDS_SETTINGS_APP_VIDEO_GENERAL, Resources.IDS_SETTINGS_APP_VIDEO_RESULTS,
                        Resources.IDS_SETTINGS_APP_WORKBENCH, Resources.IDS_SETTINGS_APP_PERCEPTION_KEYS, Resources.IDS_SETTINGS_DISPLAY_LAYOUT, Resources.IDS_SETTINGS_DISPLAY_ANNOTATION,
                        Resources.IDS_SETTINGS_DISPLAY_YANNOTATION, Resources.IDS_SETTINGS_DISPLAY_GRAPHICS, Resources.IDS_SETTINGS_DISPLAY_AUTOLAYOUT, Resources.IDS_SETTINGS_DISPLAY_ZOOMSTYLE,
                        Resources.IDS_SETTINGS_USERTABLE_SETUP,
                    }, dialog.PageNames);

                    // The language page shows first; OK writes the chosen language into the settings.
                    GeneralControl general = Assert.IsType<GeneralControl>(dialog.CurrentPage.CreateUserControl());
                    general.Setting_Language = new CultureInfo("de-DE");
                    // ApplyPages returns true when every page applied.
                    Assert.True(dialog.ApplyPages());
                    Assert.Equal("de-DE", Properties.Settings.Default.PreferredLanguage);
                    // The LCID is stored as a string, next to the culture name.
                    Assert.Equal(new CultureInfo("de-DE").LCID.ToString(), Properties.Settings.Default.PreferredLanguageLCID);

                    // Default restores the page's default (no preferred language).
                    dialog.DefaultPage();
                    Assert.Null(general.Setting_Language);
                    Assert.True(dialog.ApplyPages());
                    // A cleared language is stored as an empty string.
                    Assert.Equal(string.Empty, Properties.Settings.Default.PreferredLanguage);
                }
            }
            finally
            {
                Properties.Settings.Default.PreferredLanguage = language;
                Properties.Settings.Default.PreferredLanguageLCID = lcid;
            }
        }

        [Fact]
        public void RemotingPage_DefaultResetsTheAutoStartOfTheRpcServer()
        {
            ISettingsControl page = new Settings.Remoting();
            var control = (RemotingControl)page.CreateUserControl();
            control.Setting_RpcServerAutoStart = true;
            // Default works on the control that CreateUserControl returned, so the change shows
            // there.
            page.Default();
            Assert.False(control.Setting_RpcServerAutoStart);
        }
    }
}
