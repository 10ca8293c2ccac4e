using System.Windows.Forms;
using DevExpress.Xpf.Core;
using Perception.Controls.Generic.Extensions;
using Perception.Controls.Generic.Helpers;
using Xunit;

namespace Perception.Controls.Generic.Tests
{
    /// <summary>
    /// What of the WPF control library runs without WPF (Mono): the legacy-theme switch and the caption helper.
    /// </summary>
    public class GenericTests
    {
        [Fact]
        public void DisableSwitchesToTheLegacyTheme()
        {
            ApplicationThemeHelper.UseLegacyDefaultTheme = false;
            Theming.Disable();
            Assert.True(ApplicationThemeHelper.UseLegacyDefaultTheme);
        }

        [Fact]
        public void ButtonToCaptionDropsTheEllipsis()
        {
            using (var form = new Form())
            {
                Assert.Equal("Open Functional I/O Control", form.ButtonToCaption("Open Functional I/O Control..."));
            }
        }
    }
}
