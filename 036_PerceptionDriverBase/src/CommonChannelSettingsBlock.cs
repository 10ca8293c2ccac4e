using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// The common settings of a channel, each bit as in PlazaScSettingItem where there is one.
    /// </summary>
    public class CommonChannelSettingsBlock
    {
        public Setting<string> Name = new Setting<string>((int)PlazaScSettingItem.Name, string.Empty);
        public Setting<bool> Enabled = new Setting<bool>((int)PlazaScSettingItem.Enabled, true);
        public Setting<bool> SamplingEnabled = new Setting<bool>(0, true);
        public Setting<PlazaScMode> Mode = new Setting<PlazaScMode>(0, PlazaScMode.Normal);
        public Setting<int> SignalConditionerType = new Setting<int>(0, 0);
    }
}
