namespace Perception.Core.Binding
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// A description taken from a resource string: the key is looked up in the ResourceManager of
    /// the given resource class (its static ResourceManager property), in the current UI culture.
    /// A key that is not found is shown itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string m_key;
        private readonly Type m_resourceType;

        public LocalizedDescriptionAttribute(string key, Type resourceType)
            : base(key)
        {
            m_key = key;
            m_resourceType = resourceType;
        }

        public override string Description
        {
            get
            {
                PropertyInfo property = m_resourceType?.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                ResourceManager manager = property?.GetValue(null, null) as ResourceManager;
                string text = null;
                try
                {
                    text = manager?.GetString(m_key);
                }
                catch (MissingManifestResourceException)
                {
                    // A missing resource falls back to the key.
                }
                return string.IsNullOrEmpty(text) ? m_key : text;
            }
        }
    }
}
