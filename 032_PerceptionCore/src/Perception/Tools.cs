namespace Perception
{
    using System.Globalization;
    using System.Resources;
    using System.Runtime.Serialization;
    using Perception.Core.Serialization;

    /// <summary>
    /// Helpers of every part: serialized values with defaults, and resource texts in the
    /// invariant culture (for the log, which stays in one language).
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// The stored value of that name, or the default (see SerializationHelper.GetValue).
        /// </summary>
        public static T GetValue<T>(SerializationInfo info, string name, T defaultValue)
        {
            return SerializationHelper.GetValue(info, name, defaultValue);
        }

        /// <summary>
        /// The resource text in the invariant (neutral) culture; the name itself when missing.
        /// </summary>
        public static string GetInvariantResourceString(ResourceManager resourceManager, string name)
        {
            string text = null;
            try
            {
                text = resourceManager?.GetString(name, CultureInfo.InvariantCulture);
            }
            catch (MissingManifestResourceException)
            {
                // Falls back to the name.
            }
            return text ?? name;
        }
    }
}
