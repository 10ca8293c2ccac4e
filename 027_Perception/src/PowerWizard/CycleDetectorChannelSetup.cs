/*
 * A WinForms control for choosing which hardware channel drives a cycle detector channel's Source.
 * The constructor subscribes to two external objects: property changes on the cycle detector
 * channel, and collection changes on the hardware manager's channel list. It then fills the combo
 * with an empty entry plus every channel that has the cycle-detect-source capability, selects the
 * current source and sets the error icon. A committed user selection is written to the channel's
 * Source, and later Source or channel-list changes re-sync the combo. Disposal unhooks all of
 * these subscriptions, and UI work is routed through InvokeOnUI.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class CycleDetectorChannelSetup : CycleDetectorSetup
    {
        #region Fields

        /// <summary>
        /// The channel being edited; when it is null the whole control is disabled and user
        /// selections are ignored.
        /// </summary>
        private IPWCycleDetectorChannel _cycleDetectorChannel;
        private IPWHardwareManager _hardwareManager;

        private IContainer components;
        private ComboBox cmbCycleSource;
        private ErrorProvider errorProvider;
        #endregion

        /// <summary>
        /// With every argument null, the control starts disabled and its combo holds only the empty
        /// entry.
        /// </summary>
        public CycleDetectorChannelSetup() : this(null, null, null)
        {
        }

        public CycleDetectorChannelSetup(IPWCycleDetectorChannel cycleDetectorChannel,
            IPWSetup powerWizardSetup, IPWMeasurementPoint measurementPoint) : base(cycleDetectorChannel, powerWizardSetup, measurementPoint)
        {
            // InitializeComponent must run first, because InitUI and SetupUI use the combo and
            // error provider it creates.
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            // Both fields are assigned before SetupUI, so the first fill and selection already
            // reflect them.
            SetCycleDetectorChannel(cycleDetectorChannel);

            SetupUI(_cycleDetectorChannel, _hardwareManager);

            // Removing the subscriptions on dispose stops the channel and hardware manager from
            // calling back into a disposed control.
            Disposed += Properties_Disposed;

            HookUIControls();
        }

        #region Private Methods

        private void Properties_Disposed(object sender, System.EventArgs e)
        {
            UnHookUIControls();

            SetCycleDetectorChannel(null);
            SetHardwareManager(null);
        }

        /// <summary>
        /// The old subscription is removed before the field is replaced, so a channel is never
        /// hooked twice; passing null only unhooks.
        /// </summary>
        private void SetCycleDetectorChannel(IPWCycleDetectorChannel cycleDetectorChannel)
        {
            UnhookCycleDetectorChannel(_cycleDetectorChannel);

            _cycleDetectorChannel = cycleDetectorChannel;

            HookCycleDetectorChannel(_cycleDetectorChannel);
        }

        private void SetHardwareManager(IPWHardwareManager hardwareManager)
        {
            UnhookPowerWizardHardwareManager(_hardwareManager);

            _hardwareManager = hardwareManager;

            HookPowerWizardHardwareManager(_hardwareManager);
        }

        private void SetupUI(IPWCycleDetectorChannel cycleDetectorChannel, IPWHardwareManager hardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // A null channel disables the control, but the combo is still filled so the list
                // is ready for display.
                Enabled = cycleDetectorChannel != null;

                FillCycleSoureComboUI(hardwareManager);

                SetSelectedCycleSourceComboUI(cycleDetectorChannel?.Source);
                SetErrorProvidersUI(cycleDetectorChannel, _measurementPoint);
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.SetIconAlignment(cmbCycleSource, ErrorIconAlignment.MiddleRight);
                // The negative padding moves the icon left into the combo by twice the system
                // scrollbar width, for example 34 pixels when that width is 17.
                errorProvider.SetIconPadding(cmbCycleSource, -(2 * SystemInformation.VerticalScrollBarWidth));

                toolTip.SetToolTip(cmbCycleSource, Resources.IDS_TOOLTIP_CYCLEDETECTOR_TYPE);
            });
        }

        private void SetSelectedCycleSourceComboUI(IPWChannel channel)
        {
            this.InvokeOnUI(() =>
            {
                foreach (object item in cmbCycleSource.Items)
                {
                    // Entries are matched by reference on Value; a null channel matches the empty
                    // first entry, so a channel with no source shows a blank selection.
                    if (item is ComboBoxPowerWizardChannelInfoFormatter formatter && formatter.Value == channel)
                    {
                        cmbCycleSource.SelectedItem = item;

                        return;
                    }
                }

                // Reached when the source is not in the list, for example a channel without the
                // cycle-detect-source capability.
                cmbCycleSource.SelectedItem = null;
            });
        }

        private void FillCycleSoureComboUI(IPWHardwareManager hardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // The previous formatter items are disposed before the list is rebuilt. The first
                // entry wraps null, which stands for no source.
                ComboBoxHelper.DisposeAndClearItems(cmbCycleSource);

                cmbCycleSource.Items.Add(new ComboBoxPowerWizardChannelInfoFormatter(null));

                IReadOnlyCollection<IPWChannel> channels = hardwareManager?.Channels;

                if (channels != null)
                {
                    foreach (var channel in channels)
                    {
                        if (channel.SupportsCapability(PWCapsBool.CycleDetectSource, true))
                        {
                            ComboBoxPowerWizardChannelInfoFormatter comboItem = new ComboBoxPowerWizardChannelInfoFormatter(channel);

                            cmbCycleSource.Items.Add(comboItem);
                        }
                    }
                }
            });
        }

        private void SetErrorProvidersUI(IPWCycleProvider cycleProvider, IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                string errorMessage = string.Empty;

                // The error appears only for an enabled measurement point; for a disabled or null
                // point the message stays empty, which clears the icon.
                if (measurementPoint?.Enabled ?? false)
                {
                    if (cycleProvider == null || !cycleProvider.Valid)
                    {
                        errorMessage = Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE;
                    }
                }

                errorProvider.SetError(cmbCycleSource, errorMessage);
            });
        }

        private void HookCycleDetectorChannel(IPWCycleDetectorChannel cycleDetectorChannel)
        {
            // Channels that do not implement INotifyPropertyChanged are never observed, so for
            // them the combo does not follow later Source changes.
            if (cycleDetectorChannel is INotifyPropertyChanged iNotifyPropertyChanged)
            {
                iNotifyPropertyChanged.PropertyChanged += OnCycleDetectorChannelPropertyChanged;
            }
        }

        private void UnhookCycleDetectorChannel(IPWCycleDetectorChannel cycleDetectorChannel)
        {
            if (cycleDetectorChannel is INotifyPropertyChanged iNotifyPropertyChanged)
            {
                iNotifyPropertyChanged.PropertyChanged -= OnCycleDetectorChannelPropertyChanged;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // The subscription is on the manager's Channels collection, not on the manager, and
            // only when that collection raises collection-change events.
            if (powerWizardHardwareManager?.Channels is INotifyCollectionChanged iNotifyCollectionChanged)
            {
                iNotifyCollectionChanged.CollectionChanged += OnHardwareManagerChannelCollectionChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager?.Channels is INotifyCollectionChanged iNotifyCollectionChanged)
            {
                iNotifyCollectionChanged.CollectionChanged -= OnHardwareManagerChannelCollectionChanged;
            }
        }


        private void HookUIControls()
        {
            cmbCycleSource.SelectionChangeCommitted += cmbCycleSource_SelectionChangeCommitted;
        }

        private void UnHookUIControls()
        {
            cmbCycleSource.SelectionChangeCommitted -= cmbCycleSource_SelectionChangeCommitted;
        }

        private void OnCycleDetectorChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A local copy keeps the null check and its later uses on the same reference, even if
            // the field is replaced meanwhile.
            IPWCycleDetectorChannel cycleDetectorChannel = _cycleDetectorChannel;

            if (cycleDetectorChannel == null)
            {
                return;
            }

            if (e.PropertyName== nameof(cycleDetectorChannel.Source))
            {
                SetSelectedCycleSourceComboUI(cycleDetectorChannel.Source);
                SetErrorProvidersUI(cycleDetectorChannel, _measurementPoint);
            }
        }

        /// <summary>
        /// Rebuilding the list discards the selection, so the current source is selected again
        /// afterwards; the error icon is not recomputed here.
        /// </summary>
        private void OnHardwareManagerChannelCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            FillCycleSoureComboUI(_hardwareManager);

            SetSelectedCycleSourceComboUI(_cycleDetectorChannel?.Source);
        }

        private void cmbCycleSource_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            IPWCycleDetectorChannel cycleDetectorChannel = _cycleDetectorChannel;

            if (cycleDetectorChannel == null)
            {
                return;
            }

            // Choosing the empty entry still gives a formatter, and it writes a null Source;
            // cmbItem is null only when nothing is selected.
            ComboBoxPowerWizardChannelInfoFormatter cmbItem = cmbCycleSource.SelectedItem as ComboBoxPowerWizardChannelInfoFormatter;

            if (cmbItem == null)
            {
                return;
            }

            cycleDetectorChannel.Source = cmbItem.Value;
        }
        #endregion

        #region Protected Methods

        protected override void SetEnabledUI(IPWCycleDetector cycleDetector, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // The base update and the combo update run in the same UI-thread delegate.
                base.SetEnabledUI(cycleDetector, powerWizardHardwareManager);

                // The source can only be changed while acquisition is Idle. A null hardware
                // manager or detector also locks it.
                cmbCycleSource.Enabled = cycleDetector != null && powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;
            });
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the error provider, so disposing it also disposes the provider.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// lblCycleSource and toolTip are not declared in this class, so they come from the base
        /// control; SetChildIndex with 0 brings each control to the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CycleDetectorChannelSetup));
            cmbCycleSource = new ComboBox();
            errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // lblCycleSource
            // 
            resources.ApplyResources(lblCycleSource, "lblCycleSource");
            // 
            // cmbCycleSource
            // 
            resources.ApplyResources(cmbCycleSource, "cmbCycleSource");
            cmbCycleSource.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbCycleSource.FormattingEnabled = true;
            cmbCycleSource.Name = "cmbCycleSource";
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // CycleDetectorChannelSetup
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(cmbCycleSource);
            Name = "CycleDetectorChannelSetup";
            Controls.SetChildIndex(lblCycleSource, 0);
            Controls.SetChildIndex(cmbCycleSource, 0);
            ((ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
