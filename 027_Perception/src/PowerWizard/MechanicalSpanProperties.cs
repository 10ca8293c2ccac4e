/*
 * Shows and edits the torque and speed spans of a mechanical configuration setup. For each
 * quantity it offers either a combo box of spans shared by all relevant channels plus an
 * auto-range entry, or a free text box bounded by the first channel's limits. SetupControl stores
 * the setup, subscribes to change events on it and on its four channel lists, then rebuilds the
 * UI. Later changes to the setup or its channels refill or reselect the spans. User choices in the
 * combo boxes or text boxes are written back to the setup's span and auto-range properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.PowerWizard
{
    using Common.ExtensionMethods;
    using Controls;
    using Interfaces;
    using Shared;

    /// <summary>
    /// A simple control wrapping the span properties of the mechanical configuration setup.
    /// </summary>
    /// <seealso cref="System.Windows.Forms.UserControl" />
    public class MechanicalSpanProperties : UserControl
    {
        /// <summary>
        /// Setup currently shown, or null when none is attached; SetupUI, the property-change
        /// handlers and the user-input handlers all read it.
        /// </summary>
        private IPWMechanicalConfigSetup _mechanicalConfigSetup = null;

        /// <summary>
        /// All four channel lists are cached, even though SetupUI shows only two of them, so the
        /// exact lists that were hooked can be unhooked later when the setup changes or the control
        /// is disposed.
        /// </summary>
        private IReadOnlyList<IPWChannel> _digitalSpeedChannels = null;
        private IReadOnlyList<IPWChannel> _analogSpeedChannels = null;
        private IReadOnlyList<IPWChannel> _digitalTorqueChannels = null;
        private IReadOnlyList<IPWChannel> _analogTorqueChannels = null;
        /// <summary>
        /// Measures the gap between child-control left clicks in WndProc; it is configured in the
        /// constructor and disposed in OnDisposed.
        /// </summary>
        private System.Timers.Timer _doubleClickTimer = new System.Timers.Timer();

        /// <summary>
        /// Percentage tolerance used both when intersecting channel span lists and when matching a
        /// setup span to a combo item.
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        /// <summary>
        /// Designer container that owns the tooltip; it is disposed in Dispose(bool).
        /// </summary>
        private IContainer components = null;
        private ToolTip toolTip;
        /// <summary>
        /// Each quantity has two label/editor pairs in the grid: torques use the combo in row 0 and
        /// the text box in row 1, speeds the combo in row 2 and the text box in row 3. SetupUI
        /// makes exactly one pair per quantity visible.
        /// </summary>
        private TabbedComboBox cmbTorques;
        private TabbedComboBox cmbSpeeds;
        private DoubleBufferedTableLayoutPanel tlpSpans;
        private Label lblSpanSpeedsCombo;
        private Label lblSpanTorquesCombo;
        private Label lblSpanSpeedsText;
        private UnitsTextBox txtTorques;
        private Label lblSpanTorquesText;
        private UnitsTextBox txtSpeeds;

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalSpanProperties"/> class.
        /// </summary>
        public MechanicalSpanProperties()
        {
            // Creates every child control, so it has to run before InitUI and SetupControl, which
            // dereference those fields.
            this.InitializeComponent();

            // Turns on double buffering and transparent back color support; ResizeRedraw is then
            // explicitly switched off, so a resize does not by itself force a full repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor
            | ControlStyles.AllPaintingInWmPaint
            | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Trace of SetupControl(null): no setup is attached and no channels are hooked.
            // SetupUI disables the control, takes the analog branch, finds no channels and shows
            // both text boxes with NaN values.
            InitUI();
            SetupControl(null);

            // Cleanup of the timer, event subscriptions and setup references happens in OnDisposed
            // rather than in Dispose(bool).
            Disposed += OnDisposed;
            // With AutoReset off, each Start runs the timer once for one double-click interval and
            // then it stops by itself, so Enabled means "a click happened within the last
            // double-click interval".
            _doubleClickTimer.AutoReset = false;
            _doubleClickTimer.Interval = SystemInformation.DoubleClickTime;

            // UI events are hooked only after the initial SetupControl(null) call has finished.
            HookUIControls();
        }

        /// <summary>
        /// Called when this instance of <see cref="MechanicalSpanProperties"/> is disposed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            // The timer is disposed and the field nulled before the event subscriptions are
            // removed.
            _doubleClickTimer?.Dispose();
            _doubleClickTimer = null;

            UnHookUIControls();

            // Unhooks the four cached channel lists and then sets them all to null, since
            // GetChannels is never called on a null setup.
            SetConfigSetupChannels(null);
            SetConfigSetup(null);
        }

        /// <summary>
        /// Sets up the control with a mechanical configuration setup.
        /// </summary>
        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // Order matters. SetConfigSetup must store the new setup first because SetupUI reads
            // the field and not the parameter. SetConfigSetupChannels then unhooks the old cached
            // lists before fetching and hooking the new ones.
            SetConfigSetup(mechanicalConfigSetup);
            SetConfigSetupChannels(mechanicalConfigSetup);

            SetupUI(_mechanicalConfigSetup);
        }

        /// <summary>
        /// Sets the mechanical configuration setup.
        /// </summary>
        internal void SetConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // The previous setup is detached before the field is replaced, so it stops calling
            // this control's handlers. Passing the same instance again unhooks and then rehooks
            // it, which leaves exactly one subscription.
            UnhookConfigSetup(_mechanicalConfigSetup);

            _mechanicalConfigSetup = mechanicalConfigSetup;

            HookConfigSetup(_mechanicalConfigSetup);
        }

        /// <summary>
        /// Sets up the channels of the mechanical configuration setup.
        /// </summary>
        private void SetConfigSetupChannels(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // The cached lists from the previous call are unhooked here, before the fields are
            // overwritten; otherwise the old channels would keep raising events into this control.
            UnhookConfigSetupChannels(_digitalSpeedChannels, _analogSpeedChannels, _digitalTorqueChannels, _analogTorqueChannels);

            // With a null setup all four lists become null, and HookConfigSetupChannels skips null
            // lists.
            _digitalSpeedChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalSpeed);
            _analogSpeedChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.AnalogSpeed);
            _digitalTorqueChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalTorque);
            _analogTorqueChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.AnalogTorque);

            HookConfigSetupChannels(_digitalSpeedChannels, _analogSpeedChannels, _digitalTorqueChannels, _analogTorqueChannels);
        }

        /// <summary>
        /// Setups the speed and torque span UI.
        /// </summary>
        private void SetupUI(IPWMechanicalConfigSetup mechanicalSetup)
        {
            // The whole rebuild runs inside one InvokeOnUI delegate, so visibility changes, list
            // refills and selection happen together.
            this.InvokeOnUI(() =>
            {
                // The control stays visible but is disabled while no setup is attached.
                this.Enabled = (mechanicalSetup != null);

                //Is digital torque used?
                bool useDigitalTorque = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0;
                //Is digital speed used?
                bool useDigitalSpeed = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0;
                //Is an external speed input required?
                bool requiresExternalSpeedInput = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability((PWCapsBool)(-1)) == true; // external speed input: not among 022's capabilities

                // torque channels
                IReadOnlyList<IPWChannel> torqueChannels = null;

                // get the correct torque channels
                if (useDigitalTorque)
                {
                    // The digital flag comes from the requirement's DigitalTorqueChannelCount
                    // being above zero. When the setup or its info is null, the lifted comparison
                    // is false and the analog list is requested instead. With a null setup that
                    // request also yields null.
                    torqueChannels = mechanicalSetup?.GetChannels(PWChannelType.DigitalTorque);
                }
                else
                {
                    torqueChannels = mechanicalSetup?.GetChannels(PWChannelType.AnalogTorque);
                }

                // speed channels
                IReadOnlyList<IPWChannel> speedChannels = null;

                // get the correct speed channels
                if (useDigitalSpeed)
                {
                    // Same choice as for torque: digital speed channels only when the
                    // DigitalSpeedChannelCount requirement is above zero, analog otherwise.
                    speedChannels = mechanicalSetup?.GetChannels(PWChannelType.DigitalSpeed);
                }
                else
                {
                    speedChannels = mechanicalSetup?.GetChannels(PWChannelType.AnalogSpeed);
                }

                //Get all possible spans: PWMIIIXXXX-1080
                IReadOnlyList<double> torqueSpans = GetOverlappingTorqueSpans(torqueChannels);
                //Do any overlapping torque spans exist?
                if (torqueSpans != null && torqueSpans?.Count > 0)
                {
                    // Hiding the text pair and showing the combo pair together keeps exactly one
                    // torque editor visible.
                    lblSpanTorquesText.Visible = txtTorques.Visible = false;
                    lblSpanTorquesCombo.Visible = cmbTorques.Visible = true;

                    // Refilling before selecting matters, because SelectSpanUI can only pick from
                    // items that already exist in the combo.
                    FillTorqueSpansUI(torqueChannels);
                    // The setup's auto-range flag is passed alongside the span. When it is true,
                    // the auto-range item wins over any numeric match.
                    SelectSpanUI(cmbTorques, mechanicalSetup?.TorqueSpan, mechanicalSetup?.AutoRangeEnabled_Torque);
                }
                else
                {
                    // Text-box mode: the user types a span, which is limited only by the first
                    // channel's highest and lowest values.
                    lblSpanTorquesText.Visible = txtTorques.Visible = true;
                    lblSpanTorquesCombo.Visible = cmbTorques.Visible = false;

                    // With an empty or null channel list the limits are left unchanged, which
                    // right after construction means the designer values of 0 and 0.
                    if (torqueChannels != null && torqueChannels?.Count > 0)
                    {
                        SetupTorqueSpanUI(torqueChannels[0]);
                    }

                    // A null TorqueSpan shows as NaN in the text box.
                    SelectSpanUI(txtTorques, mechanicalSetup?.TorqueSpan);
                }

                //Get all possible spans: PWMIIIXXXX-1080
                IReadOnlyList<double> speedSpans = GetOverlappingSpeedSpans(speedChannels);
                //Do any overlapping speed spans exist?
                if (speedSpans != null && speedSpans?.Count > 0)
                {
                    // Swaps the speed editors so only the combo pair is visible.
                    lblSpanSpeedsText.Visible = txtSpeeds.Visible = false;
                    lblSpanSpeedsCombo.Visible = cmbSpeeds.Visible = true;

                    // Fills cmbSpeeds from the overlapping speed spans and appends the auto-range
                    // item before the selection is made.
                    FillSpeedSpansUI(speedChannels);
                    SelectSpanUI(cmbSpeeds, mechanicalSetup?.SpeedSpan, mechanicalSetup?.AutoRangeEnabled_Speed);
                }
                else
                {
                    // Text-box mode for speed: the combo pair is hidden and the range comes from
                    // the first speed channel.
                    lblSpanSpeedsText.Visible = txtSpeeds.Visible = true;
                    lblSpanSpeedsCombo.Visible = cmbSpeeds.Visible = false;

                    // Limits are taken only from the first channel; the others are not consulted.
                    if (speedChannels != null && speedChannels?.Count > 0)
                    {
                        SetupSpeedSpanUI(speedChannels[0]);
                    }

                    SelectSpanUI(txtSpeeds, mechanicalSetup?.SpeedSpan);

                }
            });
        }

        /// <summary>
        /// Inits the span controls UI.
        /// </summary>
        private void InitUI()
        {
            // Runs once from the constructor. It sets static look, units and tooltips that SetupUI
            // never changes.
            this.InvokeOnUI(() =>
            {
                // Both combos get a single tab stop at 50, passed as a float array.
                cmbSpeeds.SetTabStops(new[] { (float)50 });
                cmbTorques.SetTabStops(new[] { (float)50 });

                // Speed labels share the RPM colour and torque labels the TORQUE colour, whether
                // the combo or the text layout is active, so switching editors keeps the same
                // look.
                lblSpanSpeedsCombo.BackColor = PowerWizardColors.RPM_1;
                lblSpanSpeedsCombo.ForeColor = Color.White;
                lblSpanSpeedsText.BackColor = PowerWizardColors.RPM_1;
                lblSpanSpeedsText.ForeColor = Color.White;

                lblSpanTorquesCombo.BackColor = PowerWizardColors.TORQUE_1;
                lblSpanTorquesCombo.ForeColor = Color.White;
                lblSpanTorquesText.BackColor = PowerWizardColors.TORQUE_1;
                lblSpanTorquesText.ForeColor = Color.White;

                // The units apply to the text boxes only; combo items carry their own unit string
                // from FillSpeedSpansUI and FillTorqueSpansUI.
                txtSpeeds.Units = "RPM";
                txtTorques.Units = "Nm";

                // Both editors for a quantity and their labels get the same tooltip, so the hint
                // is the same whichever pair is visible.
                toolTip.SetToolTip(lblSpanTorquesCombo, Properties.Resources.IDS_TOOLTIP_SPAN_TORQUE_ALL);
                toolTip.SetToolTip(cmbTorques, Properties.Resources.IDS_TOOLTIP_SPAN_TORQUE_ALL);
                toolTip.SetToolTip(lblSpanTorquesText, Properties.Resources.IDS_TOOLTIP_SPAN_TORQUE_ALL);
                toolTip.SetToolTip(txtTorques, Properties.Resources.IDS_TOOLTIP_SPAN_TORQUE_ALL);

                toolTip.SetToolTip(lblSpanSpeedsCombo, Properties.Resources.IDS_TOOLTIP_SPAN_SPEED_ALL);
                toolTip.SetToolTip(cmbSpeeds, Properties.Resources.IDS_TOOLTIP_SPAN_SPEED_ALL);
                toolTip.SetToolTip(lblSpanSpeedsText, Properties.Resources.IDS_TOOLTIP_SPAN_SPEED_ALL);
                toolTip.SetToolTip(txtSpeeds, Properties.Resources.IDS_TOOLTIP_SPAN_SPEED_ALL);
            });
        }

        /// <summary>
        /// Selects the span on the UI, using the specified span combo box.
        /// </summary>
        private void SelectSpanUI(ComboBox spanCombo, double? span, bool? autoRange)
        {
            // Selection order: the auto-range item first, when the flag is true; then the first
            // item that DoubleComparePercentage accepts for span within 5 percent; otherwise no
            // selection. If auto-range is requested but no NaN item exists, the span match is
            // still tried.
            this.InvokeOnUI(() =>
            {
                if (spanCombo == null)
                {
                    return;
                }

                // check if auto range should be selected
                if (autoRange.HasValue &&
                    autoRange.Value)
                {
                    // The auto-range entry is recognised by a NaN value, not by its position,
                    // although the fill methods always add it last.
                    foreach (object item in spanCombo.Items)
                    {
                        ComboBoxSpanFormatter formatter = item as ComboBoxSpanFormatter;

                        if (formatter != null)
                        {
                            if (double.IsNaN(formatter.Value))
                            {
                                // auto range is selected, we select this item
                                spanCombo.SelectedItem = item;
                                return;
                            }
                        }
                    }
                }
                // select span
                if (span.HasValue)
                {
                    foreach (object item in spanCombo.Items)
                    {
                        ComboBoxSpanFormatter formatter = item as ComboBoxSpanFormatter;

                        if (formatter != null)
                        {
                            // For span 1000 and items 500, 1000, 2000, NaN, the loop stops at the
                            // first item the 5 percent comparison accepts. Item order therefore
                            // decides ties between close spans.
                            if (HelperMethods.DoubleComparePercentage(span.Value, formatter.Value, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE))
                            {
                                // an index was found, we select it and return
                                spanCombo.SelectedItem = item;
                                return;
                            }
                        }
                    }
                }

                // span not found, we clear the selection
                spanCombo.SelectedItem = null;
            });
        }

        /// <summary>
        /// Selects the span on the UI, using the specified span text box.
        /// </summary>
        private void SelectSpanUI(UnitsTextBox textBox, double? span)
        {
            // Text-box variant: there is no auto-range here, so only the span value is shown.
            this.InvokeOnUI(() =>
            {
                if (textBox == null)
                {
                    return;
                }

                // select span
                if (span.HasValue)
                {
                    // The value is written whether or not the text box is currently visible.
                    textBox.Value = span.Value;
                }
                else
                {
                    // NaN is the empty state of the text box, the same value the designer sets
                    // initially.
                    textBox.Value = double.NaN;
                }
            });
        }

        /// <summary>
        /// Setups the speed span UI.
        /// </summary>
        private void SetupSpeedSpanUI(IPWChannel powerWizardChannel)
        {
            // These limits come from a single channel and are set directly, without InvokeOnUI;
            // SetupUI calls this from inside its own InvokeOnUI delegate.
            txtSpeeds.Highest = powerWizardChannel.HighestSpan;
            //Do not allow a user to select a span lower than the lowest one available 
            //as this is used for auto-ranging
            txtSpeeds.Lowest = powerWizardChannel.LowestSpan;
        }

        /// <summary>
        /// Fills the speed spans UI.
        /// </summary>
        private void FillSpeedSpansUI(IReadOnlyList<IPWChannel> speedChannels)
        {
            // Rebuilds the whole speed list on every call: old items are disposed and cleared, the
            // overlap is recomputed and the auto-range item is appended last.
            this.InvokeOnUI(() =>
            {
                // Without clearing first, repeated refills from SetupUI or the AvailableSpans
                // handler would add duplicate items.
                ComboBoxHelper.DisposeAndClearItems(cmbSpeeds);

                IReadOnlyList<double> speedSpans = GetOverlappingSpeedSpans(speedChannels);
                if (speedSpans != null)
                {
                    foreach (double speedSpan in speedSpans)
                    {
                        // Each item shows an overlapping span with the RPM unit; SelectSpanUI and
                        // the selection handler later read its Value.
                        ComboBoxSpanFormatter formatter = new ComboBoxSpanFormatter(speedSpan, "RPM", false);
                        cmbSpeeds.Items.Add(formatter);
                    }
                }

                // add the auto-range option
                ComboBoxSpanFormatter autoRangeFormatter = new ComboBoxSpanFormatter(double.NaN, string.Empty, false);
                cmbSpeeds.Items.Add(autoRangeFormatter);
            });
        }

        /// <summary>
        /// Setups the torque span UI.
        /// </summary>
        private void SetupTorqueSpanUI(IPWChannel powerWizardChannel)
        {
            txtTorques.Highest = powerWizardChannel.HighestSpan;
            //Do not allow a user to select a span lower than the lowest one available 
            //as this is used for auto-ranging
            txtTorques.Lowest = powerWizardChannel.LowestSpan;
        }

        /// <summary>
        /// Fills the torque spans UI.
        /// </summary>
        private void FillTorqueSpansUI(IReadOnlyList<IPWChannel> torqueChannels)
        {
            this.InvokeOnUI(() =>
            {
                // Same rebuild as for speed: dispose and clear, add the overlapping torque spans
                // in Nm, then append the NaN auto-range item.
                ComboBoxHelper.DisposeAndClearItems(cmbTorques);

                IReadOnlyList<double> torqueSpans = GetOverlappingTorqueSpans(torqueChannels);
                if (torqueSpans != null)
                {
                    foreach (double torqueSpan in torqueSpans)
                    {
                        ComboBoxSpanFormatter formatter = new ComboBoxSpanFormatter(torqueSpan, "Nm", false);
                        cmbTorques.Items.Add(formatter);
                    }
                }

                // add the auto-range option
                ComboBoxSpanFormatter autoRangeFormatter = new ComboBoxSpanFormatter(double.NaN, string.Empty, false);
                cmbTorques.Items.Add(autoRangeFormatter);
            });
        }

        /// <summary>
        /// Gets the overlapping torque spans of the specified channels.
        /// </summary>
        private IReadOnlyList<double> GetOverlappingTorqueSpans(IReadOnlyList<IPWChannel> channels)
        {
            // A null list returns null. An empty list skips the loop and also returns null, which
            // SetupUI treats as "no common spans".
            if (channels == null)
            {
                return null;
            }

            // The accumulator starts as null and is combined with each channel's spans in turn, so
            // the result depends on every channel in the list.
            IReadOnlyList<double> overlappingSpans = null;

            foreach (IPWChannel channel in channels)
            {
                // available spans for the current channel
                IReadOnlyList<double> availableSpans = null;

                // Digital channels are checked first. Any other channel is tried as an analog
                // torque channel, and one that is neither contributes a null span list.
                if (channel is IPWDigitalTorqueChannel digitalChannel)
                {
                    availableSpans = digitalChannel?.AvailableSpans;
                }
                else
                {
                    availableSpans = (channel as IPWAnalogTorqueChannel)?.AvailableSpans;
                }

                // Each step passes the result so far, this channel's spans and the 5 percent
                // tolerance to GetOverlappingValues.
                overlappingSpans = HelperMethods.GetOverlappingValues(overlappingSpans, availableSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return overlappingSpans;
        }

        /// <summary>
        /// Gets the overlapping speed spans of the specified channels.
        /// </summary>
        private IReadOnlyList<double> GetOverlappingSpeedSpans(IReadOnlyList<IPWChannel> channels)
        {
            // Mirrors GetOverlappingTorqueSpans, using the speed channel interfaces.
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> overlappingSpans = null;

            foreach (IPWChannel channel in channels)
            {
                // available spans for the current channel
                IReadOnlyList<double> availableSpans = null;

                // A digital speed channel provides its AvailableSpans directly; anything else goes
                // through the analog cast.
                if (channel is IPWDigitalSpeedChannel digitalChannel)
                {
                    availableSpans = digitalChannel?.AvailableSpans;
                }
                else
                {
                    availableSpans = (channel as IPWAnalogSpeedChannel)?.AvailableSpans;
                }

                // The running overlap is combined with the next channel's spans using the same
                // tolerance as torque.
                overlappingSpans = HelperMethods.GetOverlappingValues(overlappingSpans, availableSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return overlappingSpans;
        }

        /// <summary>
        /// Hooks the configuration setup.
        /// </summary>
        private void HookConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // Both subscriptions are optional. A setup that raises neither event can still be
            // shown, but it will not refresh the UI by itself.
            if (mechanicalConfigSetup is INotifyPropertyChanged configSetup)
            {
                configSetup.PropertyChanged += OnMechanicalConfigSetupPropertyChanged;
            }

            if (mechanicalConfigSetup is IPWDisposing disposing)
            {
                // The disposing notice lets the control detach itself from a setup that is going
                // away.
                disposing.Disposing += OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Unhooks the configuration setup.
        /// </summary>
        private void UnhookConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            // Must mirror HookConfigSetup exactly, so that every handler added there is removed
            // here.
            if (mechanicalConfigSetup is INotifyPropertyChanged configSetup)
            {
                configSetup.PropertyChanged -= OnMechanicalConfigSetupPropertyChanged;
            }

            if (mechanicalConfigSetup is IPWDisposing disposing)
            {
                disposing.Disposing -= OnConfigSetupDisposing;
            }
        }

        /// <summary>
        /// Hooks the configuration setup channels.
        /// </summary>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels, IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
        {
            // Each channel kind gets its own handler, so a change can be traced back to the
            // channel type without inspecting the sender.
            if (digitalSpeedChannels != null)
            {
                foreach (var channel in digitalSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged += OnDigitalSpeedChannelPropertyChanged;
                    }
                }
            }

            if (analogSpeedChannels != null)
            {
                foreach (var channel in analogSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged += OnAnalogSpeedChannelPropertyChanged;
                    }
                }
            }

            if (digitalTorqueChannels != null)
            {
                foreach (var channel in digitalTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged += OnDigitalTorqueChannelPropertyChanged;
                    }
                }
            }

            if (analogTorqueChannels != null)
            {
                foreach (var channel in analogTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged += OnAnalogTorqueChannelPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the configuration setup channels.
        /// </summary>
        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels, IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
        {
            // Called with the cached lists before they are replaced. Channels that do not
            // implement INotifyPropertyChanged were never hooked and are skipped again here.
            if (digitalSpeedChannels != null)
            {
                foreach (var channel in digitalSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged -= OnDigitalSpeedChannelPropertyChanged;
                    }
                }
            }

            if (analogSpeedChannels != null)
            {
                foreach (var channel in analogSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged -= OnAnalogSpeedChannelPropertyChanged;
                    }
                }
            }

            if (digitalTorqueChannels != null)
            {
                foreach (var channel in digitalTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged -= OnDigitalTorqueChannelPropertyChanged;
                    }
                }
            }

            if (analogTorqueChannels != null)
            {
                foreach (var channel in analogTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged speedChannel)
                    {
                        speedChannel.PropertyChanged -= OnAnalogTorqueChannelPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Hooks the UI controls.
        /// </summary>
        private void HookUIControls()
        {
            // Combos react only to user-committed selection changes and text boxes only after
            // validation. Programmatic updates from SelectSpanUI therefore do not write back to
            // the setup through these handlers.
            cmbTorques.SelectionChangeCommitted += cmbTorques_SelectionChangeCommitted;
            cmbSpeeds.SelectionChangeCommitted += cmbSpeeds_SelectionChangeCommitted;
            txtSpeeds.Validated += Speed_Validated;
            txtTorques.Validated += Torque_Validated;
        }

        /// <summary>
        /// Unhooks the UI controls.
        /// </summary>
        private void UnHookUIControls()
        {
            // Removes exactly the four handlers added in HookUIControls; it is called from
            // OnDisposed.
            cmbTorques.SelectionChangeCommitted -= cmbTorques_SelectionChangeCommitted;
            cmbSpeeds.SelectionChangeCommitted -= cmbSpeeds_SelectionChangeCommitted;
            txtSpeeds.Validated -= Speed_Validated;
            txtTorques.Validated -= Torque_Validated;
        }

        /// <summary>
        /// Called when the property of a configuration setup changed.
        /// </summary>
        private void OnMechanicalConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names not listed below are ignored.
            switch (e.PropertyName)
            {
                case nameof(IPWMechanicalConfigSetup.ConfigSetupInfo):
                    {
                        // Re-reads and rehooks the channel lists, since a new setup info can
                        // change which channels the setup returns, and refills the spans from them.
                        SetConfigSetupChannels(_mechanicalConfigSetup);
                        // Runs after the channel lists have been re-read, so the digital/analog
                        // choice and the span lists match the new setup info.
                        SetupUI(_mechanicalConfigSetup);
                        break;
                    }

                case nameof(IPWMechanicalConfigSetup.SpeedSpan):
                    {
                        // Both speed editors are updated, since either one may be visible and the
                        // hidden one keeps the value ready for later.
                        SelectSpanUI(cmbSpeeds, _mechanicalConfigSetup?.SpeedSpan, _mechanicalConfigSetup?.AutoRangeEnabled_Speed);
                        SelectSpanUI(txtSpeeds, _mechanicalConfigSetup?.SpeedSpan);
                        break;
                    }

                case nameof(IPWMechanicalConfigSetup.TorqueSpan):
                    {
                        SelectSpanUI(cmbTorques, _mechanicalConfigSetup?.TorqueSpan, _mechanicalConfigSetup?.AutoRangeEnabled_Torque);
                        SelectSpanUI(txtTorques, _mechanicalConfigSetup?.TorqueSpan);
                        break;
                    }

                // Only the combo is refreshed because the text box has no auto-range state. The
                // current span is still passed so a numeric item can be selected when auto-range
                // turns off.
                case nameof(IPWMechanicalConfigSetup.AutoRangeEnabled_Speed):
                    {
                        SelectSpanUI(cmbSpeeds, _mechanicalConfigSetup?.SpeedSpan, _mechanicalConfigSetup?.AutoRangeEnabled_Speed);
                        break;
                    }

                case nameof(IPWMechanicalConfigSetup.AutoRangeEnabled_Torque):
                    {
                        SelectSpanUI(cmbTorques, _mechanicalConfigSetup?.TorqueSpan, _mechanicalConfigSetup?.AutoRangeEnabled_Torque);
                        break;
                    }
            }
        }

        /// <summary>
        /// Called when the configuration setup disposed.
        /// </summary>
        private void OnConfigSetupDisposing(object sender, EventArgs e)
        {
            // Only the setup's own events are detached here; _mechanicalConfigSetup and the
            // channel subscriptions are left as they are.
            UnhookConfigSetup(sender as IPWMechanicalConfigSetup);
        }

        /// <summary>
        /// Called when a analog speed channel property has changed.
        /// </summary>
        private void OnAnalogSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each of the four wrappers only adds its channel type, so the shared handler refills
            // from the setup's current list of that type.
            OnSpeedChannelPropertyChanged(sender, e, PWChannelType.AnalogSpeed);
        }

        /// <summary>
        /// Called when a digital speed channel property has changed.
        /// </summary>
        private void OnDigitalSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSpeedChannelPropertyChanged(sender, e, PWChannelType.DigitalSpeed);
        }

        /// <summary>
        /// Called when a analog torque channel property has changed.
        /// </summary>
        private void OnAnalogTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnTorqueChannelPropertyChanged(sender, e, PWChannelType.AnalogTorque);
        }

        /// <summary>
        /// Called when a digital torque channel property has changed.
        /// </summary>
        private void OnDigitalTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnTorqueChannelPropertyChanged(sender, e, PWChannelType.DigitalTorque);
        }

        /// <summary>
        /// Called when a speed channel property of a channel has changed.
        /// </summary>
        private void OnSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
        {
            // Handles property changes from both analog and digital speed channels. The names are
            // taken from the analog interface and matched as strings.
            switch (e.PropertyName)
            {
                case nameof(IPWAnalogSpeedChannel.AvailableSpans):
                    {
                        // A changed span list means the overlap may have changed, so the combo is
                        // rebuilt from the setup's current list of the sender's type and the setup
                        // span is selected again.
                        FillSpeedSpansUI(_mechanicalConfigSetup?.GetChannels(channelType));
                        SelectSpanUI(cmbSpeeds, _mechanicalConfigSetup?.SpeedSpan, _mechanicalConfigSetup?.AutoRangeEnabled_Speed);
                        break;
                    }

                // A change of the channel's own Span is ignored; the UI follows the setup's
                // SpeedSpan instead.
                case nameof(IPWAnalogSpeedChannel.Span):
                    {
                        break;
                    }

                case nameof(IPWAnalogSpeedChannel.HighestSpan):
                case nameof(IPWAnalogSpeedChannel.LowestSpan):
                    {
                        // A change in a channel's limits re-applies the setup's speed span to the
                        // text box; the text box's own limits are not touched here.
                        SelectSpanUI(txtSpeeds, _mechanicalConfigSetup?.SpeedSpan);
                        break;
                    }
            }
        }

        /// <summary>
        /// Called when a torque channel property has changed.
        /// </summary>
        private void OnTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
        {
            // Torque counterpart of OnSpeedChannelPropertyChanged, with the same three outcomes:
            // refill, ignore, or re-apply the span to the text box.
            switch (e.PropertyName)
            {
                case nameof(IPWAnalogTorqueChannel.AvailableSpans):
                    {
                        FillTorqueSpansUI(_mechanicalConfigSetup?.GetChannels(channelType));
                        SelectSpanUI(cmbTorques, _mechanicalConfigSetup?.TorqueSpan, _mechanicalConfigSetup?.AutoRangeEnabled_Torque);
                        break;
                    }

                case nameof(IPWAnalogTorqueChannel.Span):
                    {
                        break;
                    }

                case nameof(IPWAnalogTorqueChannel.HighestSpan):
                case nameof(IPWAnalogTorqueChannel.LowestSpan):
                    {
                        SelectSpanUI(txtTorques, _mechanicalConfigSetup?.TorqueSpan);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets called when a speed is selected.
        /// </summary>
        private void cmbSpeeds_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Handles a user-committed speed choice and writes it to the setup.
            ComboBox combobox = sender as ComboBox;

            if (combobox == null)
            {
                return;
            }

            // don't change user settings if focus isn't actually on UI
            if (!combobox.Focused)
            {
                return;
            }

            ComboBoxSpanFormatter formatter = combobox.SelectedItem as ComboBoxSpanFormatter;

            if (formatter == null)
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                // Choosing the NaN item turns auto-range on and leaves SpeedSpan as it was.
                // Choosing a number, for example 3000, first sets auto-range to false and then
                // sets SpeedSpan to 3000. Either write may raise PropertyChanged, which calls
                // SelectSpanUI again.
                bool isNaN = double.IsNaN(formatter.Value);

                // Set to (auto) range if any
                _mechanicalConfigSetup.AutoRangeEnabled_Speed = isNaN;
                if (!isNaN)
                {
                    _mechanicalConfigSetup.SpeedSpan = formatter.Value;
                }
            }
        }

        /// <summary>
        /// Gets called when a torque is selected.
        /// </summary>
        private void cmbTorques_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Torque counterpart of cmbSpeeds_SelectionChangeCommitted.
            ComboBox combobox = sender as ComboBox;

            if (combobox == null)
            {
                return;
            }

            // don't change user settings if focus isn't actually on UI
            if (!combobox.Focused)
            {
                return;
            }

            ComboBoxSpanFormatter formatter = combobox.SelectedItem as ComboBoxSpanFormatter;

            if (formatter == null)
            {
                return;
            }

            if (_mechanicalConfigSetup != null)
            {
                // As for speed: NaN means auto-range with TorqueSpan left unchanged, and a number
                // disables auto-range before the span is stored.
                bool isNaN = double.IsNaN(formatter.Value);

                // Set to (auto) range if any
                _mechanicalConfigSetup.AutoRangeEnabled_Torque = isNaN;
                if (!isNaN)
                {
                    _mechanicalConfigSetup.TorqueSpan = formatter.Value;
                }
            }
        }

        /// <summary>
        /// Called when torque is validated.
        /// </summary>
        private void Torque_Validated(object sender, EventArgs e)
        {
            // Runs after the text box has validated its input, and writes the result as the torque
            // span.
            UnitsTextBox spanTextBox = sender as UnitsTextBox;

            if (spanTextBox == null)
            {
                return;
            }

            double fullScale = spanTextBox.Value;

            // An empty entry falls back to the text box's PossibleValue, so a number, not NaN, is
            // stored.
            if (double.IsNaN(fullScale))
            {
                // set it to modest
                fullScale = spanTextBox.PossibleValue;
            }

            if (_mechanicalConfigSetup != null)
            {
                // The span is written on every validation, even when the value did not change.
                _mechanicalConfigSetup.TorqueSpan = fullScale;
            }
        }

        /// <summary>
        /// Called when speed is validated.
        /// </summary>
        private void Speed_Validated(object sender, EventArgs e)
        {
            // Speed counterpart of Torque_Validated.
            UnitsTextBox spanTextBox = sender as UnitsTextBox;

            if (spanTextBox == null)
            {
                return;
            }

            double fullScale = spanTextBox.Value;

            if (double.IsNaN(fullScale))
            {
                // set it to modest
                fullScale = spanTextBox.PossibleValue;
            }

            // Writes the text box value, or its PossibleValue when it is empty, to SpeedSpan when
            // a setup is attached.
            if (_mechanicalConfigSetup != null)
            {
                _mechanicalConfigSetup.SpeedSpan = fullScale;
            }
        }

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A left-button press on a child control reaches this control only as a parent
            // notification. This synthesises Click and DoubleClick from those notifications.
            if (m.Msg == 0x0210) // WM_PARENTNOTIFY // see WinUser.h for details
            {
                if (m.WParam.ToInt32() == 513) // === WM_LBUTTONDOWN
                {
                    // handle double-click detection here
                    if (_doubleClickTimer.Enabled) // second consecutive click happened before timer elapsed
                        OnDoubleClick(EventArgs.Empty); // fire double-click event
                    else
                    {
                        // Trace: a click at 0 ms fires Click and starts the timer; a click at 200
                        // ms, still within the interval, fires DoubleClick. The timer is not
                        // restarted then, so a third click at 300 ms also fires DoubleClick until
                        // the timer elapses.
                        OnClick(EventArgs.Empty); // fire original click event
                        _doubleClickTimer.Start(); // start double-click timer
                    }
                }
            }
            // The message always continues to the base handler, so normal parent-notify processing
            // is kept.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components are released here; event unhooking and the timer are
            // handled in OnDisposed through the Disposed event.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MechanicalSpanProperties));
            this.toolTip = new ToolTip(this.components);
            this.tlpSpans = new DoubleBufferedTableLayoutPanel();
            this.txtTorques = new UnitsTextBox();
            this.lblSpanTorquesText = new Label();
            this.lblSpanSpeedsText = new Label();
            this.cmbSpeeds = new TabbedComboBox();
            this.lblSpanSpeedsCombo = new Label();
            this.cmbTorques = new TabbedComboBox();
            this.lblSpanTorquesCombo = new Label();
            this.txtSpeeds = new UnitsTextBox();
            this.tlpSpans.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpSpans
            // 
            resources.ApplyResources(this.tlpSpans, "tlpSpans");
            this.tlpSpans.Controls.Add(this.txtTorques, 1, 1);
            this.tlpSpans.Controls.Add(this.lblSpanTorquesText, 0, 1);
            this.tlpSpans.Controls.Add(this.lblSpanSpeedsText, 0, 3);
            this.tlpSpans.Controls.Add(this.cmbSpeeds, 1, 2);
            this.tlpSpans.Controls.Add(this.lblSpanSpeedsCombo, 0, 2);
            this.tlpSpans.Controls.Add(this.cmbTorques, 1, 0);
            this.tlpSpans.Controls.Add(this.lblSpanTorquesCombo, 0, 0);
            this.tlpSpans.Controls.Add(this.txtSpeeds, 1, 3);
            this.tlpSpans.Name = "tlpSpans";
            // 
            // txtTorques
            // 
            resources.ApplyResources(this.txtTorques, "txtTorques");
            this.txtTorques.Highest = 0D;
            this.txtTorques.Lowest = 0D;
            this.txtTorques.Name = "txtTorques";
            this.txtTorques.Units = null;
            this.txtTorques.UseClip = true;
            this.txtTorques.Value = double.NaN;
            // 
            // lblSpanTorquesText
            // 
            resources.ApplyResources(this.lblSpanTorquesText, "lblSpanTorquesText");
            this.lblSpanTorquesText.Name = "lblSpanTorquesText";
            // 
            // lblSpanSpeedsText
            // 
            resources.ApplyResources(this.lblSpanSpeedsText, "lblSpanSpeedsText");
            this.lblSpanSpeedsText.Name = "lblSpanSpeedsText";
            // 
            // cmbSpeeds
            // 
            resources.ApplyResources(this.cmbSpeeds, "cmbSpeeds");
            this.cmbSpeeds.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbSpeeds.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSpeeds.FormattingEnabled = true;
            this.cmbSpeeds.Name = "cmbSpeeds";
            // 
            // lblSpanSpeedsCombo
            // 
            resources.ApplyResources(this.lblSpanSpeedsCombo, "lblSpanSpeedsCombo");
            this.lblSpanSpeedsCombo.Name = "lblSpanSpeedsCombo";
            // 
            // cmbTorques
            // 
            resources.ApplyResources(this.cmbTorques, "cmbTorques");
            this.cmbTorques.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbTorques.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTorques.FormattingEnabled = true;
            this.cmbTorques.Name = "cmbTorques";
            // 
            // lblSpanTorquesCombo
            // 
            resources.ApplyResources(this.lblSpanTorquesCombo, "lblSpanTorquesCombo");
            this.lblSpanTorquesCombo.Name = "lblSpanTorquesCombo";
            // 
            // txtSpeeds
            // 
            resources.ApplyResources(this.txtSpeeds, "txtSpeeds");
            this.txtSpeeds.Highest = 0D;
            this.txtSpeeds.Lowest = 0D;
            this.txtSpeeds.Name = "txtSpeeds";
            this.txtSpeeds.Units = null;
            this.txtSpeeds.UseClip = true;
            this.txtSpeeds.Value = double.NaN;
            // 
            // MechanicalSpanProperties
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.tlpSpans);
            resources.ApplyResources(this, "$this");
            this.Name = "MechanicalSpanProperties";
            this.tlpSpans.ResumeLayout(false);
            this.tlpSpans.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
