using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// This interface should be implemented by PoWi Setups, where additional data provider may be added to the setup by plugins
    /// </summary>
    public interface IPWAdditionalDataProvider
    {
        /// <summary>
        /// Return list of Additional data provider which are available in this setup
        /// </summary>
        ReadOnlyObservableCollection<IPWDataProvider> AdditionalDataProviders { get; }
    }
}
