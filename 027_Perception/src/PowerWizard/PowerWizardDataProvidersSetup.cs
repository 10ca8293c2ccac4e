using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The data providers of a display or meter setup that is not bound to a diagram (the result
    /// sheets' setups): a plain list; there are no initial providers to take.
    /// </summary>
    internal class PowerWizardDataProvidersSetup : IPWDataProvidersSetup
    {
        private readonly RangeObservableCollection<IPWDataProvider> _dataProviders = new RangeObservableCollection<IPWDataProvider>();

        internal PowerWizardDataProvidersSetup(IPWDataProvidersSetup source)
        {
            var sourceDataProviders = source?.SelectedDataProviders;
            if (sourceDataProviders != null)
            {
                _dataProviders.AddRange(sourceDataProviders);
            }
        }

        public RangeObservableCollection<IPWDataProvider> SelectedDataProviders => _dataProviders;

        public void SetInitialDataProviders()
        {
        }
    }
}
