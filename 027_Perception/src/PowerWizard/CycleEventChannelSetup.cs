/*
 * A WinForms control that lets the user choose which hardware channel drives a cycle event
 * channel. The constructor binds to the channel and to the setup's hardware manager. It fills a
 * drop-down with a blank entry plus each channel reporting the cycle-event-source capability,
 * selects the current source, and shows an error icon when the measurement point is enabled but
 * the source is missing or invalid. Channel property changes, changes to the manager's channel
 * list and committed user selections keep the model and drop-down in step, and disposal removes
 * all three subscriptions. Editing is allowed only while acquisition is Idle.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class CycleEventChannelSetup : CycleEventSetup
    {
        #region Private Fields

        /// <summary>
        /// Replaced only through SetCycleEventChannel so the PropertyChanged subscription always
        /// follows whichever channel this field holds.
        /// </summary>
        private IPWCycleEventChannel _cycleEventChannel;
        /// <summary>
        /// Replaced only through SetHardwareManager, which moves the Channels collection
        /// subscription along with it.
        /// </summary>
        private IPWHardwareManager _hardwareManager;

        #endregion // Private Fields

        #region UI Components
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        /// <summary>
        /// Designer container that owns errorProvider; it is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ComboBox cmbCycleSource;
        private ErrorProvider errorProvider;
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
        #endregion // UI Components

        #region Construction and Initialization

        /// <summary>
        /// With all arguments null the control ends up disabled, and its combo holds only the blank
        /// entry.
        /// </summary>
        public CycleEventChannelSetup()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the controls the later steps use, the setters
        /// attach model subscriptions before the first fill, and the combo handler is attached
        /// last, after the initial population.
        /// </summary>
        public CycleEventChannelSetup(IPWCycleEventChannel cycleEventChannel, IPWSetup powerWizardSetup, IPWMeasurementPoint measurementPoint)
            : base(cycleEventChannel, powerWizardSetup, measurementPoint)
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();            
            // A null setup yields a null manager, which leaves the combo with just the blank
            // entry.
            SetHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetCycleEventChannel(cycleEventChannel);
            SetupUI(_cycleEventChannel, _hardwareManager);

            // Teardown runs on Disposed rather than in Dispose, undoing the three subscriptions
            // made here.
            Disposed += Properties_Disposed;
            
            HookUIControls();
        }

        /// <summary>
        /// Passing null to the setters unhooks the current objects and clears the fields, so late
        /// model events find no channel and return early.
        /// </summary>
        private void Properties_Disposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            SetCycleEventChannel(null);
            SetHardwareManager(null);
        }

        /// <summary>
        /// Unhooks the previous channel before storing the new one, so no handler stays on an
        /// object the control no longer shows; null on either side is skipped by the type checks in
        /// the hook methods.
        /// </summary>
        private void SetCycleEventChannel(IPWCycleEventChannel cycleEventChannel)
        {
            UnhookCycleEventChannel(_cycleEventChannel);
            _cycleEventChannel = cycleEventChannel;
            HookCycleEventChannel(_cycleEventChannel);
        }

        private void SetHardwareManager(IPWHardwareManager hardwareManager)
        {
            UnhookPowerWizardHardwareManager(_hardwareManager);
            _hardwareManager = hardwareManager;
            HookPowerWizardHardwareManager(_hardwareManager);
        }

        private void SetupUI(IPWCycleEventChannel cycleEventChannel, IPWHardwareManager hardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Without a channel there is nothing to edit, so the whole control is disabled.
                Enabled = cycleEventChannel != null;

                FillCycleSoureComboUI(hardwareManager);
                SetSelectedCycleSourceComboUI(cycleEventChannel?.Source);

                SetErrorProvidersUI(cycleEventChannel, _measurementPoint);
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.SetIconAlignment(cmbCycleSource, ErrorIconAlignment.MiddleRight);
                // Negative padding pulls the icon back over the combo's right edge; with a
                // 17-pixel scroll bar width the padding is -34 pixels.
                errorProvider.SetIconPadding(cmbCycleSource, -(2 * SystemInformation.VerticalScrollBarWidth));

                toolTip.SetToolTip(cmbCycleSource, Resources.IDS_TOOLTIP_CYCLEDETECTOR_TYPE);
            });
        }

        private void SetSelectedCycleSourceComboUI(IPWChannel channel)
        {
            this.InvokeOnUI(() =>
            {
                // Items are matched by reference to their Value. A null channel selects the first
                // item whose Value is null, and if no item matches, the selection is cleared.
                foreach (object item in cmbCycleSource.Items)
                {
                    if (item is ComboBoxPowerWizardChannelInfoFormatter info && info.Value == channel)
                    {
                        cmbCycleSource.SelectedItem = item;
                        return;
                    }
                }

                cmbCycleSource.SelectedItem = null;
            });
        }

        private void FillCycleSoureComboUI(IPWHardwareManager hardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Clearing the items drops the current selection, so callers must reselect
                // afterwards, as the collection-change handler does.
                ComboBoxHelper.DisposeAndClearItems(cmbCycleSource);

                // The leading null entry gives the user a way to pick no source.
                cmbCycleSource.Items.Add(new ComboBoxPowerWizardChannelInfoFormatter(null));

                var channels = hardwareManager?.Channels;
                if (channels != null)
                {
                    foreach (var channel in channels)
                    {
                        // Only channels reporting the CycleEventSource capability are offered.
                        if (channel.SupportsCapability(PWCapsBool.CycleEventSource, true))
                        {
                            var channelInfo = new ComboBoxPowerWizardChannelInfoFormatter(channel);
                            cmbCycleSource.Items.Add(channelInfo);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A null measurement point counts as disabled. In that case the empty string clears any
        /// icon shown before.
        /// </summary>
        private void SetErrorProvidersUI(IPWCycleProvider cycleProvider, IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                string cirError = string.Empty;

                if (measurementPoint?.Enabled ?? false)
                {
                    if (cycleProvider == null || !cycleProvider.Valid)
                    {
                        cirError = Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE;
                    }
                }

                errorProvider.SetError(cmbCycleSource, cirError);
            });
        }

        private void HookCycleEventChannel(IPWCycleEventChannel cycleEventChannel)
        {
            // Channels that do not implement INotifyPropertyChanged are bound once and never
            // refreshed.
            if (cycleEventChannel is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += OnCycleEventChannelPropertyChanged;
            }
        }

        private void UnhookCycleEventChannel(IPWCycleEventChannel cycleEventChannel)
        {
            if (cycleEventChannel is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= OnCycleEventChannelPropertyChanged;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager?.Channels is INotifyCollectionChanged inpc)
            {
                inpc.CollectionChanged += OnHardwareManagerChannelCollectionChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager?.Channels is INotifyCollectionChanged inpc)
            {
                inpc.CollectionChanged -= OnHardwareManagerChannelCollectionChanged;
            }
        }

        private void HookUIControls()
        {
            // SelectionChangeCommitted fires only on user commits, not when SelectedItem is set in
            // code, so refilling or reselecting never writes back to the model.
            cmbCycleSource.SelectionChangeCommitted += cmbCycleSource_SelectionChangeCommitted;
        }

        private void UnHookUIControls()
        {
            cmbCycleSource.SelectionChangeCommitted -= cmbCycleSource_SelectionChangeCommitted;
        }

        #endregion // Construction and Initialization

        #region Event Handlers

        private void OnCycleEventChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reads the field rather than the sender, so an event arriving after the channel has
            // been cleared does nothing.
            if (!(_cycleEventChannel is IPWCycleEventChannel cycleEventChannel))
            {
                return;
            }

            // Only a Source change affects this control; it moves the selection and rechecks
            // validity.
            if (e.PropertyName == nameof(IPWCycleEventChannel.Source))
            {
                SetSelectedCycleSourceComboUI(cycleEventChannel.Source);
                SetErrorProvidersUI(cycleEventChannel, _measurementPoint);
            }
        }

        private void OnHardwareManagerChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Refilling loses the selection, so the current source is selected again right after.
            FillCycleSoureComboUI(_hardwareManager);
            SetSelectedCycleSourceComboUI(_cycleEventChannel?.Source);
        }

        private void cmbCycleSource_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!(_cycleEventChannel is IPWCycleEventChannel cycleEventChannel))
            {
                return;
            }

            // The blank entry is also a formatter, so choosing it writes that entry's Value to
            // Source.
            if (!(cmbCycleSource.SelectedItem is ComboBoxPowerWizardChannelInfoFormatter formatter))
            {
                return;
            }

            cycleEventChannel.Source = formatter.Value;
        }
        #endregion // Event Handlers

        #region Overrides

        protected override void SetEnabledUI(IPWCycleEvent cycleEvent, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                base.SetEnabledUI(cycleEvent, powerWizardHardwareManager);

                // The choice can be changed only while acquisition is Idle; a null manager or a
                // null event locks it.
                bool enableControls = cycleEvent != null && powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;

                // cmbCycleSource stays null until InitializeComponent runs, so this guard covers
                // calls that arrive before then.
                if (cmbCycleSource != null)
                {
                    cmbCycleSource.Enabled = enableControls;
                }
            });
        }

        #endregion // Overrides

        #region Clean Up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also releases errorProvider.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion // Clean Up

        #region Component Designer generated code

        /// <summary>
        /// lblCycleSource comes from the base class. Both SetChildIndex(…, 0) calls move a control
        /// to the front, so the combo, placed last, sits on top of the label.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CycleEventChannelSetup));
            this.cmbCycleSource = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCycleSource
            // 
            resources.ApplyResources(this.lblCycleSource, "lblCycleSource");
            // 
            // cmbCycleSource
            // 
            resources.ApplyResources(this.cmbCycleSource, "cmbCycleSource");
            this.cmbCycleSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCycleSource.FormattingEnabled = true;
            this.cmbCycleSource.Name = "cmbCycleSource";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CycleEventChannelSetup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cmbCycleSource);
            this.Name = "CycleEventChannelSetup";
            this.Controls.SetChildIndex(this.lblCycleSource, 0);
            this.Controls.SetChildIndex(this.cmbCycleSource, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion // Component Designer
    }
}
