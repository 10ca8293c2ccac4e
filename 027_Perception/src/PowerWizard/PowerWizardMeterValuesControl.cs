/*
 * Turns a meter setup's selected data providers into live meters in a scrollable container. Each
 * provider gets a DataConsumerMeterDataSource built from the averager, the identifier and the
 * frozen state, and the container creates the meters from those sources. SetupControl must be
 * called before any meters appear, since a rebuild needs both a setup with providers and an
 * averager. Provider or style changes trigger a rebuild, while column, show-all and linked-display
 * changes only re-lay out the meters. The control owns the data sources and disposes them on every
 * rebuild and on disposal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The meters of a meter setup: one meter for each selected data provider, averaged by the given
    /// averager, laid out in the setup's style and columns and linked to its display. The meters
    /// follow the setup: a change of its providers or of its layout rebuilds or relays them. Read-only
    /// panels (the live values on the diagram) cannot be reordered by dragging.
    /// </summary>
    internal class PowerWizardMeterValuesControl : UserControl, INotifyPropertyChanged
    {
        private readonly Panel pnlMeters;
        private readonly PowerWizardMeterContainer meterContainer;

        private IPWDataAverager _averager;
        private IPWMeterSetup _meterSetup;
        private IPWDataProvidersSource _dataProvidersSource;
        private IPWFrozen _powerWizardFrozen;
        private string _identifier;
        private bool _readOnly;
        private readonly List<DataConsumerMeterDataSource> _dataSources = new List<DataConsumerMeterDataSource>();
        /// <summary>
        /// Kept so that meters created by a later rebuild get the same back color as the meters
        /// recolored by the setter.
        /// </summary>
        private Color _metersBackColor = Color.Transparent;

        public event PropertyChangedEventHandler PropertyChanged;

        public PowerWizardMeterValuesControl()
        {
            pnlMeters = new Panel { AutoScroll = true, Dock = DockStyle.Fill, Name = "pnlMeters" };
            meterContainer = new PowerWizardMeterContainer { Name = "meterContainer", ColumnCount = 1, RowCount = 1 };

            SuspendLayout();
            pnlMeters.Controls.Add(meterContainer);
            Controls.Add(pnlMeters);
            AutoScaleMode = AutoScaleMode.None;
            Size = new Size(300, 200);
            ResumeLayout(false);

            ((INotifyPropertyChanged)meterContainer).PropertyChanged += OnMeterContainerPropertyChanged;
            // The container is not docked, so its layout is recomputed whenever the scrolling
            // panel changes size.
            pnlMeters.Resize += (sender, e) => meterContainer.UpdateLayout();
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            ((INotifyPropertyChanged)meterContainer).PropertyChanged -= OnMeterContainerPropertyChanged;
            SetMeterSetup(null);
            ClearMeters();
        }

        internal void SetupControl(IPWDataAverager averager, IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, string identifier, IPWFrozen powerWizardFrozen, bool readOnly)
        {
            _averager = averager;
            _dataProvidersSource = dataProvidersSource;
            _identifier = identifier;
            _powerWizardFrozen = powerWizardFrozen;
            _readOnly = readOnly;
            // A read-only control accepts no drops on its container, and SetMeterSetup also gives
            // the container no providers setup, so its meters cannot be reordered.
            meterContainer.AllowDrop = !readOnly;

            // SetMeterSetup must run before RebuildMeters, which reads _meterSetup. The rebuild is
            // unconditional because the averager, identifier or frozen state may all have changed.
            SetMeterSetup(meterSetup);
            RebuildMeters();
        }

        internal void UpdateIdentifier(string identifier)
        {
            // The identifier goes into every data source, so a new one means rebuilding all
            // meters; the same one is ignored.
            if (_identifier == identifier)
            {
                return;
            }
            _identifier = identifier;
            RebuildMeters();
        }

        internal bool ShowActiveMeter
        {
            get { return meterContainer.ShowActiveMeter; }
            set { meterContainer.ShowActiveMeter = value; }
        }

        internal PowerWizardMeterBase ActiveMeter => meterContainer.ActiveMeter;

        internal Color MetersBackColor
        {
            get { return _metersBackColor; }
            set
            {
                _metersBackColor = value;
                // Only children that are PowerWizardMeterBase are recolored; other controls in the
                // container keep their color.
                foreach (Control control in meterContainer.Controls)
                {
                    if (control is PowerWizardMeterBase meter)
                    {
                        meter.MeterBackColor = value;
                    }
                }
            }
        }

        internal void InsertEmptyMeterBefore(PowerWizardMeterBase meter)
        {
            meterContainer.InsertEmptyMeterBefore(meter);
        }

        internal void InsertHeaderBefore(PowerWizardMeterBase meter)
        {
            meterContainer.InsertHeaderBefore(meter);
        }

        /// <summary>
        /// The data providers of the meters.
        /// </summary>
        internal IReadOnlyList<DataConsumerMeterDataSource> DataSources => _dataSources;

        private void SetMeterSetup(IPWMeterSetup meterSetup)
        {
            // Handlers are removed from the old setup and its provider collection before the field
            // changes, so events from a replaced setup never cause a rebuild here. Passing null
            // only detaches.
            if (_meterSetup is INotifyPropertyChanged oldSetup)
            {
                oldSetup.PropertyChanged -= OnMeterSetupPropertyChanged;
            }
            if (_meterSetup?.DataProvidersSetup?.SelectedDataProviders is INotifyCollectionChanged oldProviders)
            {
                oldProviders.CollectionChanged -= OnSelectedDataProvidersChanged;
            }

            _meterSetup = meterSetup;
            // Reads _readOnly, so SetupControl sets that flag first. The container gets the
            // providers setup only when the control is editable.
            meterContainer.SetDataProvidersSetup(_readOnly ? null : meterSetup?.DataProvidersSetup);

            if (_meterSetup is INotifyPropertyChanged newSetup)
            {
                newSetup.PropertyChanged += OnMeterSetupPropertyChanged;
            }
            if (_meterSetup?.DataProvidersSetup?.SelectedDataProviders is INotifyCollectionChanged newProviders)
            {
                newProviders.CollectionChanged += OnSelectedDataProvidersChanged;
            }
        }

        private void OnSelectedDataProvidersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RebuildMeters();
        }

        private void OnMeterSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A style change rebuilds because the style is passed to AddPowerWizardMeters when the
            // meters are created. The other three settings only go to the container, which keeps
            // the existing meters and data sources.
            switch (e.PropertyName)
            {
                case nameof(IPWMeterSetup.MeterStyle):
                    RebuildMeters();
                    break;
                case nameof(IPWMeterSetup.NumberOfColumns):
                case nameof(IPWMeterSetup.ShowAll):
                case nameof(IPWMeterSetup.LinkedDisplayName):
                    ApplyLayout();
                    break;
            }
        }

        private void OnMeterContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PowerWizardMeterContainer.ActiveMeter))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveMeter)));
            }
        }

        /// <summary>
        /// Meters are cleaned up before their data sources are disposed. The list is then emptied,
        /// so DataSources holds no disposed sources afterwards.
        /// </summary>
        private void ClearMeters()
        {
            meterContainer.CleanupPowerWizardMeters();
            foreach (DataConsumerMeterDataSource dataSource in _dataSources)
            {
                dataSource.Dispose();
            }
            _dataSources.Clear();
        }

        /// <summary>
        /// One meter for each selected provider, in their order.
        /// </summary>
        private void RebuildMeters()
        {
            this.InvokeOnUI(() =>
            {
                meterContainer.SuspendLayout();
                // Every rebuild starts from empty, so the meters mirror the provider list in
                // order. For example, three selected providers of which one is null give two data
                // sources and two meters. Without an averager or without providers the container
                // stays empty.
                ClearMeters();

                var dataProviders = _meterSetup?.DataProvidersSetup?.SelectedDataProviders;
                if (dataProviders != null && _averager != null)
                {
                    foreach (IPWDataProvider dataProvider in dataProviders)
                    {
                        if (dataProvider != null)
                        {
                            _dataSources.Add(new DataConsumerMeterDataSource(_averager, dataProvider, _identifier, _powerWizardFrozen));
                        }
                    }
                }

                // The layout is applied before the meters are added, and Start runs only after
                // they are added, all inside the suspended layout.
                ApplyLayout();
                meterContainer.AddPowerWizardMeters(_dataSources, _meterSetup?.MeterStyle ?? default(PWMeterStyles), _metersBackColor);
                meterContainer.Start();
                meterContainer.ResumeLayout();
            });
        }

        private void ApplyLayout()
        {
            this.InvokeOnUI(() =>
            {
                if (_meterSetup == null)
                {
                    return;
                }
                // At least one column: a setup column count of 0 or less gives 1.
                meterContainer.NumberOfColumns = Math.Max(1, _meterSetup.NumberOfColumns);
                meterContainer.ShowAll = _meterSetup.ShowAll;
                meterContainer.LinkedDisplayName = _meterSetup.LinkedDisplayName;
            });
        }
    }
}
