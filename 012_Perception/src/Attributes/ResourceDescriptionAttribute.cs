/*
 * Attaches a resource name to any program element and resolves it later against a ResourceManager
 * that the caller passes in. Instances sort by that name. A null or empty name is stored as empty,
 * which makes GetResource report failure without touching the manager.
 */
using Perception.Attributes;
using Perception.Win32;
using System;
using System.Resources;

namespace Perception.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    internal class ResourceDescriptionAttribute : Attribute, IComparable
    {
        string m_strResourceName;

        #region Properties

        /// <summary>
        /// Gets the related resource to use, as a String
        /// </summary>
        public string ResourceName { get { return m_strResourceName; } }

        #endregion

        /// <summary>
        /// Private, so any use of the attribute must supply a resource name.
        /// </summary>
        ResourceDescriptionAttribute()
        { }

        /// <summary>
        /// The constructor for a ResourceDescriptionAttribute.
        /// </summary>
        /// <param name="ResourceName">The name of the resource to use.</param>
        public ResourceDescriptionAttribute(string ResourceName)
        {
            m_strResourceName = string.Empty;
            if (string.IsNullOrEmpty(ResourceName) == false)
                m_strResourceName = ResourceName;
        }

        /// <summary>
        /// Returns true only when the named object exists and casts to T. A missing resource or one
        /// of another type leaves Value null and returns false. An exception from the manager goes
        /// to PERC_ASSERT_FAILURE_EXCEPTION and also yields false.
        /// </summary>
        public bool GetResource<T>(ResourceManager ResourceManager, out T Value)
            where T : class
        {
            Value = default(T);

            if (string.IsNullOrEmpty(m_strResourceName))
                return false;

            try
            {
                Value = ResourceManager.GetObject(m_strResourceName) as T;
                return (Value != null);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
        }

        #region IComparable Members

        public int CompareTo(object Obj)
        {
            ResourceDescriptionAttribute conv = Obj as ResourceDescriptionAttribute;
            if (conv == null)
            {
                throw new ArgumentException("Object must be of type ResourceDescriptionAttribute.", "Obj");
            }
            // Uses culture-sensitive string.Compare on the two resource names, so the result is
            // negative, zero or positive in the usual IComparable sense.
            return string.Compare(m_strResourceName, conv.ResourceName);
        }

        #endregion
    }
}
