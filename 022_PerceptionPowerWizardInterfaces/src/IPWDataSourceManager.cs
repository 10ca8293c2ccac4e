using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Provides all informations about the selected data sources
    /// </summary>
    public interface IPWDataSourceManager
    {
        /// <summary>
        /// Gets a list of all selected data sources
        /// </summary>
        ReadOnlyObservableCollection<IPWDataProvider> DataSources { get; }
    }
}
