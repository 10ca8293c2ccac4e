namespace Perception.Sheets
{
    using System;

    /// <summary>
    /// Names the ISheetInfoRetriever class of a sheet type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SheetInfoRetrieverAttribute : Attribute
    {
        private readonly Type m_RetrieverType;
        private ISheetInfoRetriever m_Retriever;

        public SheetInfoRetrieverAttribute(Type retrieverType)
        {
            m_RetrieverType = retrieverType;
        }

        /// <summary>
        /// An instance of the named class, created on first use; null when the class is no
        /// ISheetInfoRetriever.
        /// </summary>
        public ISheetInfoRetriever InfoRetriever
        {
            get
            {
                if (m_Retriever == null && m_RetrieverType != null && typeof(ISheetInfoRetriever).IsAssignableFrom(m_RetrieverType))
                {
                    m_Retriever = (ISheetInfoRetriever)Activator.CreateInstance(m_RetrieverType);
                }
                return m_Retriever;
            }
        }
    }
}
