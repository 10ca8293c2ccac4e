using System;
using System.Collections.Generic;
using System.Globalization;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Reading and writing the key/value configuration of the model (IPWConfigViaKeyValuePairs):
    /// values are stored as invariant text, and a key that is missing or does not parse gives the
    /// default. A key that is read is taken out of the dictionary, so that the keys left are the
    /// ones nothing applied.
    /// </summary>
    internal static class ConfigDictionaryExtensions
    {
        internal static void SetValue(this Dictionary<string, string> config, string key, object value)
        {
            config[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal static void SetValue(this Dictionary<string, string> config, string key, double value)
        {
            config[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static bool GetBoolean(this Dictionary<string, string> config, string key, bool defaultValue)
        {
            return config != null && config.TryGetValue(key, out string text) && bool.TryParse(text, out bool value) && config.Remove(key) ? value : defaultValue;
        }

        internal static double GetDouble(this Dictionary<string, string> config, string key, double defaultValue)
        {
            return config != null && config.TryGetValue(key, out string text)
                && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) && config.Remove(key) ? value : defaultValue;
        }

        internal static string GetString(this Dictionary<string, string> config, string key, string defaultValue)
        {
            return config != null && config.TryGetValue(key, out string text) && config.Remove(key) ? text : defaultValue;
        }
    }
}
