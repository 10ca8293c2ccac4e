namespace Perception
{
    using System.Collections.Generic;
    using System.Configuration;

    /// <summary>
    /// A holder of application settings with its preference pages.
    /// </summary>
    public interface ISettings
    {
        ApplicationSettingsBase Settings { get; }

        /// <summary>
        /// The preference pages by name; null when the holder has none.
        /// </summary>
        Dictionary<string, ISettingsControl> SettingControls { get; }
    }
}
