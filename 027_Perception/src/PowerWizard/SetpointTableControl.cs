/*
 * Shows the collected setpoints in an efficiency table and acts as its own data providers setup,
 * holding the selected providers in an observable collection. Any change to that collection
 * reinitializes the table with a read-only view of the whole selection.
 */
using System.Collections.Specialized;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The setpoint table component: one row per collected setpoint (EfficiencyTable), with the
    /// columns of its selected data providers, which its setup drop-down picks.
    /// </summary>
    public class SetpointTableControl : SetpointComponentControl, ISetpointTable, IPWDataProvidersSetup
    {
        private readonly EfficiencyTable _efficiencyTable;
        private readonly RangeObservableCollection<IPWDataProvider> _selectedDataProviders = new RangeObservableCollection<IPWDataProvider>();
        private SetpointTableDropDownSetupControl _setupControl;

        public SetpointTableControl()
        {
            _efficiencyTable = new EfficiencyTable { Dock = DockStyle.Fill, MinimumRowCount = 1, Name = "efficiencyTable" };
            ContentPanel.Controls.Add(_efficiencyTable);
            _efficiencyTable.BringToFront();

            _selectedDataProviders.CollectionChanged += OnSelectedDataProvidersChanged;
            Disposed += (sender, e) =>
            {
                _selectedDataProviders.CollectionChanged -= OnSelectedDataProvidersChanged;
                _setupControl?.Dispose();
            };
        }

        protected override IPWSetpointProcessor SetpointProcessor => _efficiencyTable;

        protected override void ShowSetup(Control anchor)
        {
            // Unlike the map's drop-down, this one is disposed and recreated on each opening. The
            // new one gets this control as the providers setup to edit.
            _setupControl?.Dispose();
            _setupControl = new SetpointTableDropDownSetupControl(this, DataProvidersSource);
            BaseDropDownControl.ShowDropDownControl(_setupControl, this, anchor);
        }

        private void OnSelectedDataProvidersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Initialize receives the full selection whatever the change was, so removing one
            // provider of three leaves the table built from the remaining two.
            _efficiencyTable.Initialize(_selectedDataProviders.ReadOnlyCollection);
        }

        public RangeObservableCollection<IPWDataProvider> SelectedDataProviders => _selectedDataProviders;

        public void SetInitialDataProviders()
        {
        }
    }
}
