using System;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A display setup of its own: a copy of another setup (a results sheet's layout being rebuilt)
    /// or an empty one.
    /// </summary>
    internal class PowerWizardDisplaySetup : IPWDisplaySetup, IDisposable
    {
        private PowerWizardDataProvidersSetup _dataProvidersSetup;

        public PowerWizardDisplaySetup()
            : this(null)
        {
        }

        public PowerWizardDisplaySetup(IPWDisplaySetup source)
        {
            Overlapped = source?.Overlapped ?? false;
            ShowGrid = source?.ShowGrid ?? false;
            _dataProvidersSetup = new PowerWizardDataProvidersSetup(source?.DataProvidersSetup);
        }

        public bool Overlapped { get; set; }

        public bool ShowGrid { get; set; }

        public IPWDataProvidersSetup DataProvidersSetup => _dataProvidersSetup;

        public void Dispose()
        {
            _dataProvidersSetup?.SelectedDataProviders.Clear();
            _dataProvidersSetup = null;
        }
    }
}
