/*
 * Holds the current electrical setup, its current and voltage channel lists and the hardware
 * manager, and builds one transducer row per channel in each transducer table. SetupControl is the
 * entry point: it swaps and re-hooks each stored reference through the Set methods, hands the
 * setup to the child property controls, then calls SetupUI to rebuild rows, choose per-channel or
 * combined display and set enabling. Each transducer table keeps row 0 for the combined label and
 * search control and rows 1 to N for the channels. The constructor runs SetupControl with nulls to
 * start empty, and OnDisposed sets the references back to null so their event subscriptions are
 * removed.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Common.ExtensionMethods;
using Perception.Controls.Search;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;
using Perception.Controls;

namespace Perception.PowerWizard
{
    public partial class ElectricalConfigSetupProperties : UserControl
    {
        #region Members

        /// <summary>
        /// Replaced only through SetConfigSetup and SetPowerWizardHardwareManager, which unhook the
        /// old instance before storing the new one.
        /// </summary>
        private IPWElectricalConfigSetup _electricalConfigSetup;
        private IPWHardwareManager _powerWizardHardwareManager;

        /// <summary>
        /// The exact lists that were hooked, kept so UnhookConfigSetupChannels detaches the same
        /// instances even if the setup later returns different lists.
        /// </summary>
        private IReadOnlyList<IPWChannel> _currentChannels;
        private IReadOnlyList<IPWChannel> _voltageChannels;

        /// <summary>
        /// Backing fields for the collapsed properties; new transducer rows read them for their
        /// initial visibility.
        /// </summary>
        private bool _transducersVoltageCollapsed;
        private bool _transducersCurrentCollapsed;
        private bool _spanCollapsed;

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because InitUI and SetupControl work on the designer
        /// controls. SetupControl(null, null) hides both transducer panels and leaves each table
        /// with only row 0; the event subscriptions are added last.
        /// </summary>
        public ElectricalConfigSetupProperties()
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetupControl(null, null);
            
            PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
            Disposed += OnDisposed;

            HookUIControls();
        }

        /// <summary>
        /// Reverses the constructor's subscriptions. Each Set call with null unhooks the previous
        /// reference before clearing the field, and a null setup gives null channel lists.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

            UnHookUIControls();

            SetPowerWizardHardwareManager(null);
            SetConfigSetupChannels(null);
            SetConfigSetup(null);
        }
        #endregion

        #region Methods

        /// <summary>
        /// The stored fields are updated first so the child controls and SetupUI read the new setup
        /// and manager. Passing the same setup again re-hooks it without duplicate handlers,
        /// because each Set method unhooks before hooking.
        /// </summary>
        internal void SetupControl(IPWElectricalConfigSetup electricalConfigSetup, IPWSetup powerWizardSetup)
        {
            SetConfigSetup(electricalConfigSetup);
            SetConfigSetupChannels(electricalConfigSetup);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);

            electricalSpanProperties.SetupControl(_electricalConfigSetup, true);
            electricalFilterProperties.SetupControl(_electricalConfigSetup, powerWizardSetup);
            electricalCurrentInvertProperties.SetupControl(_electricalConfigSetup, powerWizardSetup);
            electricalVoltageInvertProperties.SetupControl(_electricalConfigSetup, powerWizardSetup);

            SetupUI(_electricalConfigSetup, _powerWizardHardwareManager);
        }

        /// <summary>
        /// Unhook then hook; null on either side is tolerated because both helpers use type
        /// patterns.
        /// </summary>
        private void SetConfigSetup(IPWElectricalConfigSetup electricalConfigSetup)
        {
            UnhookConfigSetup(_electricalConfigSetup);
            _electricalConfigSetup = electricalConfigSetup;
            HookConfigSetup(_electricalConfigSetup);
        }

        /// <summary>
        /// Fetches fresh lists from the setup; a null setup gives null lists, which the hook
        /// helpers skip.
        /// </summary>
        private void SetConfigSetupChannels(IPWElectricalConfigSetup electricalConfigSetup)
        {
            UnhookConfigSetupChannels(_currentChannels, _voltageChannels);
            _currentChannels = electricalConfigSetup?.GetChannels(PWChannelType.Current);
            _voltageChannels = electricalConfigSetup?.GetChannels(PWChannelType.Voltage);
            HookConfigSetupChannels(_currentChannels, _voltageChannels);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        #region UI

        /// <summary>
        /// Reads channels from the argument, not the stored lists. The fill steps run first because
        /// the advanced setters set the visibility of the rows they create, and SetEnabledUI runs
        /// last.
        /// </summary>
        private void SetupUI(IPWElectricalConfigSetup electricalConfigSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // Channel
                IReadOnlyList<IPWChannel> currentChannels = electricalConfigSetup?.GetChannels(PWChannelType.Current);
                IReadOnlyList<IPWChannel> voltageChannels = electricalConfigSetup?.GetChannels(PWChannelType.Voltage);

                FillCurrentTransducersUI(currentChannels);
                FillVoltageTransducersUI(voltageChannels, UseVoltageTransducers);

                TransducersCurrentAdvanced = UseUniqueTransducers;
                TransducersVoltageAdvanced = UseUniqueTransducers;
                
                SetEnabledUI(electricalConfigSetup, powerWizardHardwareManager);
            });
        }
        
        /// <summary>
        /// Initial state: span and current sections expanded, voltage section collapsed; the
        /// collapsed setters also pick the header icons. The tooltip texts are formatted with
        /// Environment.NewLine as an argument.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                scTransducersCurrents.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;

                scTransducersVoltages.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;

                pbCurrent.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaQuestion, pbCurrent.Size);

                // Transducers
                this.SpanCollapsed = false;
                this.TransducersCurrentCollapsed = false;
                this.TransducersVoltageCollapsed = true;

                lblTransducersCurrents.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
                lblTransducersCurrents.ForeColor = Color.White;

                lblTransducersVoltages.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
                lblTransducersVoltages.ForeColor = Color.White;
            
                // Tooltips

                toolTip.SetToolTip(tllSpan, Resources.IDS_TOOLTIP_SPAN);
                toolTip.SetToolTip(cbSpan, Resources.IDS_TOOLTIP_SPAN_COLLAPSE_EXPAND);

                toolTip.SetToolTip(tllTransducer_Current, Resources.IDS_TOOLTIP_TRANSDUCER_CURRENTS);
                toolTip.SetToolTip(cbCurrent, Resources.IDS_TOOLTIP_TRANSDUCER_COLLAPSE_EXPAND);
                toolTip.SetToolTip(lblTransducersCurrents, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_CURRENT_ALL, Environment.NewLine));
                toolTip.SetToolTip(scTransducersCurrents, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_CURRENT_ALL, Environment.NewLine));

                toolTip.SetToolTip(tllTransducer_Voltage, Resources.IDS_TOOLTIP_TRANSDUCER_VOLTAGES);
                toolTip.SetToolTip(cbVoltage, Resources.IDS_TOOLTIP_TRANSDUCER_COLLAPSE_EXPAND);
                toolTip.SetToolTip(lblTransducersVoltages, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_VOLTAGE_ALL, Environment.NewLine));
                toolTip.SetToolTip(scTransducersVoltages, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_VOLTAGE_ALL, Environment.NewLine));
            });
        }
        
        /// <summary>
        /// First tears down rows 1 onward. For each row it disposes the info provider, removes the
        /// label and search control, then disposes the label and its Font, read beforehand because
        /// CreateTransducerRow gave each label its own bold Font. The combined provider is disposed
        /// here and replaced at the end, even when the list is null.
        /// </summary>
        private void FillCurrentTransducersUI(IReadOnlyList<IPWChannel> currentChannels)
        {
            this.InvokeOnUI(() =>
            {
                SuspendLayout();

                pnlTransducer_Current.Visible = currentChannels != null;
                for (int rowIndex = 1; rowIndex < tlpTransducer_Current.RowCount; rowIndex++)
                {
                    Label label = tlpTransducer_Current.GetControlFromPosition(0, rowIndex) as Label;
                    SearchControl searchControl = tlpTransducer_Current.GetControlFromPosition(1, rowIndex) as SearchControl;
                    searchControl?.SearchControlInfoProvider?.Dispose();
                    tlpTransducer_Current.Controls.Remove(label);
                    tlpTransducer_Current.Controls.Remove(searchControl);
                    Font labelFont = label?.Font;
                    label?.Dispose();
                    labelFont?.Dispose();
                    searchControl?.Dispose();
                }
                scTransducersCurrents.SearchControlInfoProvider?.Dispose();

                if (currentChannels != null)
                {
                    // RowCount is the channel count plus row 0. Example: three channels named A, B
                    // and C give RowCount 4 and labels "i_1 (A)", "i_2 (B)", "i_3 (C)"; a single
                    // channel A gives "i (A)".
                    tlpTransducer_Current.RowCount = currentChannels.Count + 1;
                    for (int i = 0; i < currentChannels.Count; i++)
                    {
                        IPWChannel currentChannel = currentChannels[i];

                        string currentName = $"i_{i + 1} ({currentChannel?.Name})";
                        if (currentChannels.Count == 1) currentName = $"i ({currentChannel?.Name})";
                        
                        // New rows take TransducersCurrentCollapsed as their visibility; the
                        // advanced setters in SetupUI then set the final visibility.
                        CreateTransducerRow(tlpTransducer_Current, currentChannel,
                            PWChannelType.Current, i + 1, currentName, TransducersCurrentCollapsed,
                            out Label lblCurrentTransducer, out SearchControl scCurrentTransducer);

                        toolTip.SetToolTip(lblCurrentTransducer, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_CURRENT, currentName, Environment.NewLine));
                        toolTip.SetToolTip(scCurrentTransducer, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_CURRENT, currentName, Environment.NewLine));
                    }
                }
                else
                {
                    tlpTransducer_Current.RowCount = 1; // No Channels no Transducers
                }

                scTransducersCurrents.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(currentChannels, PWChannelType.Current);

                ResumeLayout();
            });
        }
        
        /// <summary>
        /// Same teardown and rebuild as the current table, but the panel and rows appear only when
        /// channels exist and useVoltageTransducers is true. Otherwise RowCount drops to 1 even
        /// with channels. The combined provider is rebuilt from voltageChannels whatever the flag
        /// is.
        /// </summary>
        private void FillVoltageTransducersUI(IReadOnlyList<IPWChannel> voltageChannels, bool useVoltageTransducers)
        {
            this.InvokeOnUI(() =>
            {
                SuspendLayout();

                pnlTransducer_Voltage.Visible = (voltageChannels != null) && useVoltageTransducers;
                for (int rowIndex = 1; rowIndex < tlpTransducer_Voltage.RowCount; rowIndex++)
                {
                    Label label = tlpTransducer_Voltage.GetControlFromPosition(0, rowIndex) as Label;
                    SearchControl searchControl = tlpTransducer_Voltage.GetControlFromPosition(1, rowIndex) as SearchControl;
                    searchControl?.SearchControlInfoProvider?.Dispose();
                    tlpTransducer_Voltage.Controls.Remove(label);
                    tlpTransducer_Voltage.Controls.Remove(searchControl);
                    Font labelFont = label?.Font;
                    label?.Dispose();
                    labelFont?.Dispose();
                    searchControl?.Dispose();
                }
                scTransducersVoltages.SearchControlInfoProvider?.Dispose();

                if ((voltageChannels != null) && useVoltageTransducers)
                {
                    tlpTransducer_Voltage.RowCount = voltageChannels.Count + 1;
                    for (int i = 0; i < voltageChannels.Count; i++)
                    {
                        IPWChannel voltageChannel = voltageChannels[i];

                        // Rows are named u_1, u_2 and so on, or just u when there is a single
                        // channel, followed by the channel name in parentheses.
                        string voltageName = $"u_{i + 1} ({voltageChannel?.Name})";
                        if (voltageChannels.Count == 1) voltageName = $"u ({voltageChannel?.Name})";
                        
                        CreateTransducerRow(tlpTransducer_Voltage, voltageChannel,
                            PWChannelType.Voltage, i + 1, voltageName, TransducersVoltageCollapsed,
                            out Label lblVoltageTransducer, out SearchControl scVoltageTransducer);

                        toolTip.SetToolTip(lblVoltageTransducer, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_VOLTAGE, voltageName, Environment.NewLine));
                        toolTip.SetToolTip(scVoltageTransducer, String.Format(Resources.IDS_TOOLTIP_TRANSDUCER_VOLTAGE, voltageName, Environment.NewLine));
                    }
                }
                else
                {
                    tlpTransducer_Voltage.RowCount = 1; // No Channels no Transducers
                }

                /* Init for combined Transducers */
                scTransducersVoltages.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(voltageChannels, PWChannelType.Voltage);

                ResumeLayout();
            });
        }

        /// <summary>
        /// With transducersAdvanced true it scans rows 1 onward and updates only the search control
        /// whose Tag is the sender, compared by reference. With false it starts at row 0 and writes
        /// the sender's sensor into every row's search control, including the combined one.
        /// Example: combined mode with two channels (RowCount 3) sets rows 0, 1 and 2.
        /// </summary>
        private void SetSearchControlTextUI(IPWChannel sender, TableLayoutPanel transducerPanel, bool transducersAdvanced)
        {
            this.InvokeOnUI(() =>
            {
                for (int rowIndex = transducersAdvanced ? 1 : 0; rowIndex < transducerPanel.RowCount; rowIndex++)
                {
                    SearchControl searchControl = transducerPanel.GetControlFromPosition(1, rowIndex) as SearchControl;
                    if (searchControl?.Tag as IPWChannel == sender || !transducersAdvanced)
                    {
                        searchControl.SetText(sender.Sensor);
                    }
                }
            });
        }

        /// <summary>
        /// Adds one channel row at rowIndex: a bold label in column 0 and a search control in
        /// column 1. Tag holds the channel so SetSearchControlTextUI can find the row. Each row
        /// gets its own provider and bold Font, which the fill methods dispose on the next rebuild.
        /// </summary>
        private static void CreateTransducerRow(DoubleBufferedTableLayoutPanel tableLayoutPanel, IPWChannel channel,
            PWChannelType channelType, int rowIndex, string channelName, bool visible, 
            out Label channelLabel, out SearchControl channelSearchControl)
        {
            // Channel Name
            channelLabel = new Label
            {
                Dock = DockStyle.Top,
                Height = 21,
                Margin = new Padding(3, 0, 3, 3),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = ColorHelper.SELDAVIK_SILVER_GRAY,
                ForeColor = Color.White,
                Text = $"{channelName}:",
            };
            channelLabel.Font = new Font(channelLabel.Font, FontStyle.Bold);
            tableLayoutPanel.Controls.Add(channelLabel, 0, rowIndex);

            // Channel Transducer Assignment
            channelSearchControl = new SearchControl
            {
                Tag = channel,
                Dock = DockStyle.Top,
                Margin = new Padding(3, 0, 3, 3),
                SearchText = Resources.IDS_TRANSDUCER_CUEBANNER,
                SearchControlInfoProvider = new PowerWizardChannelSearchControlProvider(channel, channelType)
            };
            // Shows the channel's current sensor; channel is dereferenced here, unlike the
            // null-tolerant name building in the callers.
            channelSearchControl.SetText(channel.Sensor);
            tableLayoutPanel.Controls.Add(channelSearchControl, 1, rowIndex);

            // Visibility
            channelLabel.Visible = visible;
            channelSearchControl.Visible = visible;
        }

        #endregion

        #endregion
    }
}
