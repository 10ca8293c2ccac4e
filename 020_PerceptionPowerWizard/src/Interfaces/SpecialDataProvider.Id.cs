namespace Perception.PowerWizard.Interfaces
{
    public abstract partial class SpecialDataProvider
    {
        /// <summary>
        /// A placeholder with the given ID and its own display settings for it.
        /// </summary>
        protected SpecialDataProvider(string id)
        {
            _id = id;
            _props = new DataProviderProperties(id);
        }

        /// <summary>
        /// The display settings (a header's text is its group name).
        /// </summary>
        internal DataProviderProperties Properties => _props;
    }
}
