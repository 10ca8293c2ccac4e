namespace Perception
{
    using System.Windows.Forms;

    /// <summary>
    /// One preference page.
    /// </summary>
    public interface ISettingsControl
    {
        /// <summary>
        /// Writes the page into the settings; false keeps the preferences dialog open.
        /// </summary>
        bool Apply();

        /// <summary>
        /// Puts the factory defaults on the page.
        /// </summary>
        void Default();

        UserControl CreateUserControl();
    }
}
