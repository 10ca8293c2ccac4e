namespace Perception
{
    using System.Runtime.Serialization;
    using Perception.Core.Serialization;

    /// <summary>
    /// info.GetValue(name, default) and info.TryGetValue(name, default, out found) on
    /// SerializationInfo (see SerializationHelper). In the root namespace, so that every part's
    /// classes find them.
    /// </summary>
    public static class SerializationInfoExtensions
    {
        public static T GetValue<T>(this SerializationInfo info, string name, T defaultValue)
        {
            return SerializationHelper.GetValue(info, name, defaultValue);
        }

        public static T TryGetValue<T>(this SerializationInfo info, string name, T defaultValue, out bool found)
        {
            return SerializationHelper.TryGetValue(info, name, defaultValue, out found);
        }
    }
}
