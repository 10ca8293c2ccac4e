namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Data providers setup used per plugin in the setup dialog.
    /// </summary>
    public interface IPWDataProvidersSetup
    {
        /// <summary>
        /// Gets the selected data provider list
        /// </summary>
        RangeObservableCollection<IPWDataProvider> SelectedDataProviders { get; }

        /// <summary>
        /// Actions to take before the setup dialog will be shown
        /// </summary>
        void SetInitialDataProviders();
    }
}
