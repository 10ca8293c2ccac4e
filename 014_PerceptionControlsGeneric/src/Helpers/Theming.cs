/*
 * Switches ApplicationThemeHelper to the legacy default theme, writing the flag only when it is
 * currently false.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace Perception.Controls.Generic.Helpers
{
    public class Theming
    {
        public static void Disable()
        {
            if (ApplicationThemeHelper.UseLegacyDefaultTheme == false)
            {
                ApplicationThemeHelper.UseLegacyDefaultTheme = true;
            }
        }

        public static void LoadResourceDictionaries()
        {
        }
    }
}
