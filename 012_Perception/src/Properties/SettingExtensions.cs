using System;
using System.Configuration;
using Perception.Win32;

namespace Perception.Properties
{
    /// <summary>
    /// Reads a setting by name with a fallback: a setting that is not declared, or whose value does
    /// not convert to T, gives the default the caller names.
    /// </summary>
    public static class SettingExtensions
    {
        public static T TryGetSetting<T>(this ApplicationSettingsBase settings, string name, T defaultValue)
        {
            try
            {
                if (settings == null || settings.Properties[name] == null)
                {
                    return defaultValue;
                }

                object value = settings[name];
                return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return defaultValue;
            }
        }
    }
}

// The settings pages import this namespace beside Perception.Properties.
namespace Perception.Properties.Extensions
{
}
