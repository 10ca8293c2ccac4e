namespace Perception.Sheets
{
    using System;

    /// <summary>
    /// Names the ISheetInformationProvider class of a sheet type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SheetInformationProviderAttribute : Attribute
    {
        private readonly Type m_ProviderType;
        private ISheetInformationProvider m_Provider;

        public SheetInformationProviderAttribute(Type providerType)
        {
            m_ProviderType = providerType;
        }

        /// <summary>
        /// An instance of the named class, created on first use; null when the class is no
        /// ISheetInformationProvider.
        /// </summary>
        public ISheetInformationProvider InformationProvider
        {
            get
            {
                if (m_Provider == null && m_ProviderType != null && typeof(ISheetInformationProvider).IsAssignableFrom(m_ProviderType))
                {
                    m_Provider = (ISheetInformationProvider)Activator.CreateInstance(m_ProviderType);
                }
                return m_Provider;
            }
        }
    }
}
