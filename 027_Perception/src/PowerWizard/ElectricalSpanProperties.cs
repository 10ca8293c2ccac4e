/*
 * A user control with two drop-down lists, one for current channels and one for voltage channels,
 * where the user picks a measurement span or auto-range for an electrical config setup.
 * SetupControl stores the setup, moves event subscriptions from the old setup and channels to the
 * new ones, then rebuilds both lists. Each list holds the spans folded across all channels of its
 * type by HelperMethods.GetOverlappingValues with a 5 percent tolerance, followed by an auto-range
 * entry whose value is NaN. Property changes on the setup or its channels rebuild or reselect a
 * list. A committed user choice is written back as the auto-range flag plus, for a numeric entry,
 * the span.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.HarmonicAnalysis.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard
{
    public class ElectricalSpanProperties : UserControl
    {
        #region private fields
        private IPWElectricalConfigSetup _electricalConfigSetup;
        private IReadOnlyList<IPWChannel> _currentChannels;
        private IReadOnlyList<IPWChannel> _voltageChannels;
        /// <summary>
        /// Used both to fold the channels' span lists together and to match the setup's stored span
        /// to a list entry, so these two steps always use the same tolerance.
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;	//%
        /// <summary>
        /// Passed to every numeric span entry built by the fill methods; the auto-range entry
        /// always gets false. It must be set before the lists are filled to take effect.
        /// </summary>
        private bool _useRMSValues = true;
        /// <summary>
        /// One-shot timer whose running state lets WndProc tell a second click inside the system
        /// double-click time from a first click.
        /// </summary>
        private System.Timers.Timer _doubleClickTimer = new System.Timers.Timer();
        #endregion
        public ElectricalSpanProperties()
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            // With a null setup the control is disabled, and each list holds only the auto-range
            // entry with nothing selected.
            SetupControl(null);
            SetupUI(null);
            this.Disposed += OnDisposed;
            _doubleClickTimer.AutoReset = false;
            _doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
            HookUIControls();
        }

        /// <summary>
        /// Stops and drops the timer and detaches the list handlers. Passing null through both
        /// setters removes this control's handlers from the stored setup and channels, so they no
        /// longer reach a disposed control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            _doubleClickTimer?.Dispose();
            _doubleClickTimer = null;
            UnHookUIControls();
            SetConfigSetupChannels(null);
            SetConfigSetup(null);
        }
        #region public/internal methods
        /// <summary>
        /// The flag is stored before SetupUI runs because the fill methods read it when they build
        /// the entries. SetupUI is given the setup that was just stored.
        /// </summary>
        internal void SetupControl(IPWElectricalConfigSetup electricalConfigSetup, bool useRMSValues = true)
        {
            SetConfigSetup(electricalConfigSetup);
            SetConfigSetupChannels(electricalConfigSetup);
            _useRMSValues = useRMSValues;
            SetupUI(_electricalConfigSetup);
        }

        /// <summary>
        /// The previous setup is unhooked before the field is replaced, so its events stop reaching
        /// this control. Passing the same instance again unhooks and re-hooks it, which leaves a
        /// single subscription.
        /// </summary>
        internal void SetConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            UnhookConfigSetup(_electricalConfigSetup);
            _electricalConfigSetup = electricalConfigSetup;
            HookConfigSetup(_electricalConfigSetup);
        }

        private void SetConfigSetupChannels(IPWElectricalConfigSetup electricalConfigSetup)
        {
            // Unhooks the stored lists rather than lists fetched from the new setup, so the
            // handlers removed are exactly the ones added earlier, even if the setup now returns
            // different channels.
            UnhookConfigSetupChannels(_currentChannels, _voltageChannels);
            _currentChannels = electricalConfigSetup?.GetChannels(PWChannelType.Current);
            _voltageChannels = electricalConfigSetup?.GetChannels(PWChannelType.Voltage);
            HookConfigSetupChannels(_currentChannels, _voltageChannels);
        }

        /// <summary>
        /// Each list is filled before it is selected because SelectSpanUI searches the items just
        /// added. The channels are fetched from the setup again here and are not taken from the
        /// stored fields.
        /// </summary>
        private void SetupUI(IPWElectricalConfigSetup electricalConfigSetup)
        {
            this.InvokeOnUI(() =>
            {
                this.Enabled = electricalConfigSetup != null;
                var currentChannels = electricalConfigSetup?.GetChannels(PWChannelType.Current);
                var voltageChannels = electricalConfigSetup?.GetChannels(PWChannelType.Voltage);
                FillCurrentSpansUI(currentChannels);
                SelectSpanUI(cmbCurrents, electricalConfigSetup?.CurrentSpan, electricalConfigSetup?.AutoRangeEnabled_Current);
                FillVoltageSpansUI(voltageChannels);
                SelectSpanUI(cmbVoltages, electricalConfigSetup?.VoltageSpan, electricalConfigSetup?.AutoRangeEnabled_Voltage);
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                cmbCurrents.SetTabStops(new float[] { 50.0f });
                cmbVoltages.SetTabStops(new float[] { 50.0f });
                lblSpanVoltages.BackColor = PowerWizardColors.VOLTAGE_1;
                lblSpanVoltages.ForeColor = Color.White;
                lblSpanCurrents.BackColor = PowerWizardColors.CURRENT_1;
                lblSpanCurrents.ForeColor = Color.White;
                toolTip.SetToolTip(lblSpanCurrents, PowerWizard.Properties.Resources.IDS_TOOLTIP_SPAN_CURRENT_ALL);
                toolTip.SetToolTip(cmbCurrents, PowerWizard.Properties.Resources.IDS_TOOLTIP_SPAN_CURRENT_ALL);
                toolTip.SetToolTip(lblSpanVoltages, PowerWizard.Properties.Resources.IDS_TOOLTIP_SPAN_VOLTAGE_ALL);
                toolTip.SetToolTip(cmbVoltages, PowerWizard.Properties.Resources.IDS_TOOLTIP_SPAN_VOLTAGE_ALL);
            });
        }

        /// <summary>
        /// Auto-range takes precedence: when autoRange is true the NaN entry is selected. Otherwise
        /// the first entry in list order that DoubleComparePercentage accepts as within 5 percent
        /// of span is selected. If neither case applies, the selection is cleared.
        /// </summary>
        private void SelectSpanUI(ComboBox spanCombo, double? span, bool? autoRange)
        {
            this.InvokeOnUI(() =>
            {
                if (spanCombo == null)
                {
                    return;
                }
                // A null autoRange is treated as false.
                if (autoRange != null && autoRange.Value)
                {
                    foreach (var item in spanCombo.Items)
                    {
                        // The auto-range entry is found with IsNaN because NaN never equals
                        // itself, so an equality test would never match it.
                        if (item is ComboBoxSpanFormatter spanFormatter &&
                            double.IsNaN(spanFormatter.Value))
                        {
                            spanCombo.SelectedItem = item;
                            return;
                        }
                    }
                }
                if (span != null)
                {
                    foreach (var item in spanCombo.Items)
                    {
                        if (item is ComboBoxSpanFormatter spanFormatter &&
                            HelperMethods.DoubleComparePercentage(span.Value, spanFormatter.Value, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE))
                        {
                            spanCombo.SelectedItem = item;
                            return;
                        }
                    }

                }

                // Clears the selection instead of leaving an older one visible that no longer
                // matches the setup.
                spanCombo.SelectedItem = null;
            });
        }

        /// <summary>
        /// Old entries are disposed and cleared first. The folded spans are added in the order the
        /// helper returns them, and the auto-range entry always goes last. With null channels, or
        /// no overlap, the list holds only that one entry.
        /// </summary>
        private void FillCurrentSpansUI(IReadOnlyList<IPWChannel> currentChannels)
        {
            this.InvokeOnUI(() =>
            {
                ComboBoxHelper.DisposeAndClearItems(cmbCurrents);
                var overlappingSpans = GetOverlappingCurrentSpans(currentChannels);
                if (overlappingSpans != null)
                {
                    foreach (var span in overlappingSpans)
                    {
                        var comboBoxSpanFormatter = new ComboBoxSpanFormatter(span, "A", _useRMSValues);
                        cmbCurrents.Items.Add(comboBoxSpanFormatter);
                    }
                }
                // NaN marks the auto-range choice. Both SelectSpanUI and the selection handler
                // recognise it by this value.
                var autoRange = new ComboBoxSpanFormatter(double.NaN, string.Empty, false);
                cmbCurrents.Items.Add(autoRange);
            });
        }

        private void FillVoltageSpansUI(IReadOnlyList<IPWChannel> voltageChannels)
        {
            this.InvokeOnUI(() =>
            {
                ComboBoxHelper.DisposeAndClearItems(cmbVoltages);
                var overlappingSpans = GetOverlappingVoltageSpans(voltageChannels);
                if (overlappingSpans != null)
                {
                    foreach (var span in overlappingSpans)
                    {
                        var comboBoxSpanFormatter = new ComboBoxSpanFormatter(span, "V", _useRMSValues);
                        cmbVoltages.Items.Add(comboBoxSpanFormatter);
                    }
                }
                var autoRange = new ComboBoxSpanFormatter(double.NaN, string.Empty, false);
                cmbVoltages.Items.Add(autoRange);
            });
        }
        #endregion

        #region private methods
        /// <summary>
        /// Starts from null and folds each channel's AvailableSpans into the running result. A
        /// channel that is not an IPWVoltageChannel contributes null. An empty channel list returns
        /// null, so the list then shows only auto-range.
        /// </summary>
        private IReadOnlyList<double> GetOverlappingVoltageSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> overlappingSpans = null;
            foreach (var channel in channels)
            {
                var spans = (channel as IPWVoltageChannel)?.AvailableSpans;
                overlappingSpans = HelperMethods.GetOverlappingValues(overlappingSpans, spans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            return overlappingSpans;
        }

        /// <summary>
        /// Same fold as the voltage version, applied to IPWCurrentChannel.AvailableSpans.
        /// </summary>
        private IReadOnlyList<double> GetOverlappingCurrentSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> overlappingSpans = null;
            foreach (var channel in channels)
            {
                var spans = (channel as IPWCurrentChannel)?.AvailableSpans;
                overlappingSpans = HelperMethods.GetOverlappingValues(overlappingSpans, spans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            return overlappingSpans;
        }

        /// <summary>
        /// Subscribes only to the interfaces the setup actually implements. A setup without
        /// INotifyPropertyChanged never triggers a refresh of this control.
        /// </summary>
        private void HookConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            if (electricalConfigSetup is INotifyPropertyChanged propertyNotify)
            {
                propertyNotify.PropertyChanged += OnElectricalConfigSetupPropertyChanged;
            }
            if (electricalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing += OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Each channel is subscribed one by one. The lists passed in are the ones stored in the
        /// fields, so UnhookConfigSetupChannels later reaches the same objects.
        /// </summary>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> currentChannels, IReadOnlyList<IPWChannel> voltageChannels)
        {
            if (currentChannels != null)
            {
                foreach (var speedChannel in currentChannels)
                {
                    if (speedChannel is INotifyPropertyChanged channelNotify)
                    {
                        channelNotify.PropertyChanged += OnCurrentChannelPropertyChanged;
                    }
                }
            }
            if (voltageChannels != null)
            {
                foreach (var speedChannel in voltageChannels)
                {
                    if (speedChannel is INotifyPropertyChanged channelNotify)
                    {
                        channelNotify.PropertyChanged += OnVoltageChannelPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// A null setup matches neither type test, so nothing happens.
        /// </summary>
        private void UnhookConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            if (electricalConfigSetup is INotifyPropertyChanged propertyNotify)
            {
                propertyNotify.PropertyChanged -= OnElectricalConfigSetupPropertyChanged;
            }
            if (electricalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing -= OnConfigSetupDisposing;
            }
        }

        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> currentChannels, IReadOnlyList<IPWChannel> voltageChannels)
        {
            if (currentChannels != null)
            {
                foreach (var speedChannel in currentChannels)
                {
                    if (speedChannel is INotifyPropertyChanged channelNotify)
                    {
                        channelNotify.PropertyChanged -= OnCurrentChannelPropertyChanged;
                    }
                }
            }
            if (voltageChannels != null)
            {
                foreach (var speedChannel in voltageChannels)
                {
                    if (speedChannel is INotifyPropertyChanged channelNotify)
                    {
                        channelNotify.PropertyChanged -= OnVoltageChannelPropertyChanged;
                    }
                }
            }
        }
        #region events

        private void HookUIControls()
        {
            cmbCurrents.SelectionChangeCommitted += cmbCurrents_SelectionChangeCommitted;
            cmbVoltages.SelectionChangeCommitted += cmbVoltages_SelectionChangeCommitted;
        }

        private void UnHookUIControls()
        {
            cmbCurrents.SelectionChangeCommitted -= cmbCurrents_SelectionChangeCommitted;
            cmbVoltages.SelectionChangeCommitted -= cmbVoltages_SelectionChangeCommitted;
        }
        /// <summary>
        /// A ConfigSetupInfo change can change the set of channels, so the channel subscriptions
        /// are moved and both lists are rebuilt. Span and auto-range changes only reselect within
        /// the existing list.
        /// </summary>
        private void OnElectricalConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWElectricalConfigSetup.ConfigSetupInfo):
                    {
                        SetConfigSetupChannels(_electricalConfigSetup);
                        SetupUI(_electricalConfigSetup);
                        break;
                    }
                case nameof(IPWElectricalConfigSetup.AutoRangeEnabled_Current):
                case nameof(IPWElectricalConfigSetup.CurrentSpan):
                    {
                        SelectSpanUI(cmbCurrents, _electricalConfigSetup?.CurrentSpan, _electricalConfigSetup?.AutoRangeEnabled_Current);
                        break;
                    }
                case nameof(IPWElectricalConfigSetup.AutoRangeEnabled_Voltage):
                case nameof(IPWElectricalConfigSetup.VoltageSpan):
                    {
                        SelectSpanUI(cmbVoltages, _electricalConfigSetup?.VoltageSpan, _electricalConfigSetup?.AutoRangeEnabled_Voltage);
                        break;
                    }
            }
        }

        /// <summary>
        /// Detaches from the setup that raised the event, found through sender rather than through
        /// the stored field.
        /// </summary>
        private void OnConfigSetupDisposing(object sender, EventArgs e)
        {
            UnhookConfigSetup(sender as IPWElectricalConfigSetup);
        }

        /// <summary>
        /// A rebuilt list loses its selection, so the setup's current span or auto-range flag is
        /// applied again right after the refill.
        /// </summary>
        private void OnCurrentChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWCurrentChannel.AvailableSpans):
                    {
                        FillCurrentSpansUI(_electricalConfigSetup?.GetChannels(PWChannelType.Current));
                        SelectSpanUI(cmbCurrents, _electricalConfigSetup?.CurrentSpan, _electricalConfigSetup?.AutoRangeEnabled_Current);
                        break;
                    }
            }
        }
        private void OnVoltageChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWVoltageChannel.AvailableSpans):
                    {
                        FillVoltageSpansUI(_electricalConfigSetup?.GetChannels(PWChannelType.Voltage));
                        SelectSpanUI(cmbVoltages, _electricalConfigSetup?.VoltageSpan, _electricalConfigSetup?.AutoRangeEnabled_Voltage);
                        break;
                    }
            }
        }
        /// <summary>
        /// Ignored unless the list has focus. The auto-range flag is written first. The span is
        /// written only for a numeric entry, so choosing auto-range leaves the previously stored
        /// voltage span unchanged in the setup.
        /// </summary>
        private void cmbVoltages_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }

            if (!cb.Focused)
            {
                return;
            }
            var spanFormatter = cb.SelectedItem as ComboBoxSpanFormatter;
            if (spanFormatter == null)
            {
                return;
            }
            if (_electricalConfigSetup != null)
            {
                var autoRange = double.IsNaN(spanFormatter.Value);
                _electricalConfigSetup.AutoRangeEnabled_Voltage = autoRange;
                if (!autoRange)
                {
                    _electricalConfigSetup.VoltageSpan = spanFormatter.Value;
                }
            }
        }

        /// <summary>
        /// Same steps as the voltage handler, writing AutoRangeEnabled_Current and CurrentSpan.
        /// </summary>
        private void cmbCurrents_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }
            if (!cb.Focused)
            {
                return;
            }
            var spanFormatter = cb.SelectedItem as ComboBoxSpanFormatter;
            if (spanFormatter == null)
            {
                return;
            }
            if (_electricalConfigSetup != null)
            {
                var autoRange = double.IsNaN(spanFormatter.Value);
                _electricalConfigSetup.AutoRangeEnabled_Current = autoRange;
                if (!autoRange)
                {
                    _electricalConfigSetup.CurrentSpan = spanFormatter.Value;
                }
            }
        }


        /// <summary>
        /// WM_PARENTNOTIFY with WM_LBUTTONDOWN arrives when a child control is left-clicked, so
        /// clicks on the labels or lists raise this control's Click and DoubleClick. The first
        /// press raises Click and starts the timer. A press while the timer still runs raises
        /// DoubleClick without restarting it, so a third press in the same window also raises
        /// DoubleClick. Every message is still passed to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_PARENTNOTIFY = 0x210;
            const int WM_LBUTTONDOWN = 0x201;
            if (m.Msg == WM_PARENTNOTIFY)
            {
                if (m.WParam.ToInt32() == WM_LBUTTONDOWN)
                {
                    if (_doubleClickTimer.Enabled)
                    {
                        OnDoubleClick(EventArgs.Empty);
                    }
                    else
                    {
                        this.OnClick(EventArgs.Empty);
                        _doubleClickTimer.Start();
                    }
                }
            }

            base.WndProc(ref m);
        }
        #endregion

        #endregion

        #region generated code
        #region UI controls
        private global::Perception.Controls.DoubleBufferedTableLayoutPanel tlpSpans;
        /// <summary>
        /// A TabbedComboBox; InitUI gives it a single tab stop at 50.
        /// </summary>
        private TabbedComboBox cmbCurrents;
        private Label lblSpanCurrents;
        private Label lblSpanVoltages;
        private TabbedComboBox cmbVoltages;
        private ToolTip toolTip;
        #endregion
        #region private fields and constructors
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Dispose raises the Disposed event, which runs OnDisposed and releases the
            // timer and all subscriptions.
            base.Dispose(disposing);
        }
        #endregion

        #region UI Generated
        /// <summary>
        /// Puts the current label and list in row 0 and the voltage label and list in row 1 of the
        /// table. Both lists are owner-drawn and drop-down only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElectricalSpanProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpSpans = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.cmbVoltages = new Perception.PowerWizard.TabbedComboBox();
            this.lblSpanVoltages = new System.Windows.Forms.Label();
            this.cmbCurrents = new Perception.PowerWizard.TabbedComboBox();
            this.lblSpanCurrents = new System.Windows.Forms.Label();
            this.tlpSpans.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpSpans
            // 
            resources.ApplyResources(this.tlpSpans, "tlpSpans");
            this.tlpSpans.Controls.Add(this.cmbVoltages, 1, 1);
            this.tlpSpans.Controls.Add(this.lblSpanVoltages, 0, 1);
            this.tlpSpans.Controls.Add(this.cmbCurrents, 1, 0);
            this.tlpSpans.Controls.Add(this.lblSpanCurrents, 0, 0);
            this.tlpSpans.Name = "tlpSpans";
            // 
            // cmbVoltages
            // 
            resources.ApplyResources(this.cmbVoltages, "cmbVoltages");
            this.cmbVoltages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbVoltages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVoltages.FormattingEnabled = true;
            this.cmbVoltages.Name = "cmbVoltages";
            // 
            // lblSpanVoltages
            // 
            resources.ApplyResources(this.lblSpanVoltages, "lblSpanVoltages");
            this.lblSpanVoltages.Name = "lblSpanVoltages";
            // 
            // cmbCurrents
            // 
            resources.ApplyResources(this.cmbCurrents, "cmbCurrents");
            this.cmbCurrents.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbCurrents.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCurrents.FormattingEnabled = true;
            this.cmbCurrents.Name = "cmbCurrents";
            // 
            // lblSpanCurrents
            // 
            resources.ApplyResources(this.lblSpanCurrents, "lblSpanCurrents");
            this.lblSpanCurrents.Name = "lblSpanCurrents";
            // 
            // ElectricalSpanProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tlpSpans);
            resources.ApplyResources(this, "$this");
            this.Name = "ElectricalSpanProperties";
            this.tlpSpans.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
