namespace Perception.Common.Formatters
{
    using System;
    using System.Resources;

    /// <summary>
    /// The user's text of an enum value: the resource string named TypeName_Member (e.g.
    /// CtrlSensorStatus_NOT_CONNECTED) of the given resources; the member's name without one.
    /// </summary>
    public class EnumFormatter<T> where T : struct
    {
        private readonly ResourceManager m_Resources;

        public EnumFormatter(ResourceManager resources)
        {
            m_Resources = resources;
        }

        public string GetString(T value)
        {
            string name = value.ToString();
            string text = m_Resources == null ? null : m_Resources.GetString(typeof(T).Name + "_" + name);
            return string.IsNullOrEmpty(text) ? name : text;
        }
    }
}
