/*
 * Builds and prints a view of the in-use receiver channels of a setup's diagram, arranged as
 * logical module, then channel key, then channel entry with user name and sensor. The constructor
 * loads three detail levels into the combo and fills the list; committing a new combo choice
 * refills it from the stored setup. The outer FillChannelAssignment walks each block's inputs and
 * then outputs, passing one nested sorted dictionary by ref to the connector overload, which adds
 * channels and, in Connector mode, also emits the groups. Component mode emits one group per
 * block, while None mode emits one ungrouped list after all blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using BrightIdeasSoftware;
using System.Drawing;

namespace Perception.PowerWizard
{
    public partial class ChannelAssignmentForm : PerceptionForm
    {
        /// <summary>
        /// Setup used by every refill from the combo; set in the constructor and set to null on
        /// disposal.
        /// </summary>
        private IPWSetup _powerWizardSetup;

        public ChannelAssignmentForm(IPWSetup powerWizardSetup)
        {
            InitializeComponent();
            SetPowerWizardSetup(powerWizardSetup);
            cmbDetail.Items.Add(new ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail.None, Resources.IDS_SORT_MAINFRAME));
            cmbDetail.Items.Add(new ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail.Component, Resources.IDS_SORT_COMPONENT));
            cmbDetail.Items.Add(new ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail.Connector, Resources.IDS_SORT_CONNECTOR));
            // Index 0 is the None entry added just above, so the first fill shows the flat,
            // ungrouped list.
            cmbDetail.SelectedIndex = 0;
            var detail = cmbDetail.SelectedItem as ComboBoxChannelAssignmentDetailFormatter;
            FillChannelAssignment(_powerWizardSetup, detail.Value);
            // Handlers are attached only after the first fill, and the fill is called directly
            // rather than through the combo event.
            HookUIControls();
            // Disposal drops the setup reference and detaches the control handlers attached here.
            Disposed += OnDisposed;
        }

        void OnDisposed(object sender, EventArgs e)
        {
            SetPowerWizardSetup(null);
            UnhookUIControls();
        }

        void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Rebuilds the whole list for one detail level; both Items and Groups are cleared first,
        /// so repeated calls never stack old rows or groups.
        /// </summary>
        private void FillChannelAssignment(IPWSetup powerWizardSetup, ChannelAssignmentDetail channelAssignmentDetail)
        {
            lvChannelAssignment.Items.Clear();
            lvChannelAssignment.Groups.Clear();
            // With no setup, diagram or block list, the list is left empty.
            if ((powerWizardSetup?.Diagram?.Blocks) is null)
            {
                return;
            }
            // Slow-rate channel groups are gathered once per fill from all measurement points,
            // then used to label channel keys.
            var slowSampleRateGroups = GetSlowSampleRateChannelGroups(powerWizardSetup?.Diagram?.SortedMeasurementPoints);
            var blocks = new List<IPWBlock>(powerWizardSetup?.Diagram?.Blocks);
            // Null until the connector overload creates it on the first connector that has
            // channels; in None mode it is never reset, so every block's channels merge into one
            // tree.
            SortedDictionary<string, SortedDictionary<string, SortedDictionary<string, Tuple<string, string>>>> channelAssignment = null;
            foreach (var block in blocks)
            {
                // Component mode starts a fresh tree for each block so each group holds only that
                // block's channels.
                if (channelAssignmentDetail == ChannelAssignmentDetail.Component)
                {
                    channelAssignment = null;
                }
                var blockInputs = block?.Inputs;
                if (blockInputs != null)
                {
                    var inputs = new List<IPWBlockConnector>(blockInputs);
                    FillChannelAssignment(inputs, ref channelAssignment, channelAssignmentDetail, slowSampleRateGroups);
                }
                var blockOutputs = block?.Outputs;
                if (blockOutputs != null)
                {
                    var outputs = new List<IPWBlockConnector>(blockOutputs);
                    FillChannelAssignment(outputs, ref channelAssignment, channelAssignmentDetail, slowSampleRateGroups);
                }
                // Count > 0 keeps blocks whose connectors had channel lists but no in-use channels
                // from producing empty groups.
                if (channelAssignment != null && channelAssignmentDetail == ChannelAssignmentDetail.Component && channelAssignment.Count > 0)
                {
                    var gp = new ListViewGroup(block?.Name ?? "");
                    lvChannelAssignment.Groups.Add(gp);
                    foreach (var mainframe in channelAssignment)
                    {
                        // Items.Add returns the new item, which is then also assigned to the
                        // group; leading spaces (0, 5 and 10) show the three hierarchy levels in
                        // the first column.
                        gp.Items.Add(lvChannelAssignment.Items.Add(mainframe.Key ?? ""));
                        foreach (var combo in mainframe.Value)
                        {
                            gp.Items.Add(lvChannelAssignment.Items.Add("     " + combo.Key));
                            foreach (var channel in combo.Value)
                            {
                                var item = new ListViewItem(new[]
                                {
                                    "          " + channel.Key,
                                    channel.Value.Item1,
                                    channel.Value.Item2
                                });
                                gp.Items.Add(lvChannelAssignment.Items.Add(item));
                            }
                        }
                    }
                }
            }
            // None mode writes the merged tree once, after every block has been visited, without
            // groups.
            if (channelAssignmentDetail == ChannelAssignmentDetail.None && channelAssignment != null)
            {
                foreach (var mainframe in channelAssignment)
                {
                    lvChannelAssignment.Items.Add(mainframe.Key ?? "");
                    foreach (var combo in mainframe.Value)
                    {
                        lvChannelAssignment.Items.Add("     " + combo.Key);
                        foreach (var channel in combo.Value)
                        {
                            var item = new ListViewItem(new[]
                            {
                                "          " + channel.Key,
                                channel.Value.Item1,
                                channel.Value.Item2
                            });
                            lvChannelAssignment.Items.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the passed in receiver the network of channels (logical channel names then supported sensors), sorted.
        /// </summary>
        /// <param name="blockConnectors"> List of BlockConnectors </param>
        /// <param name="channelAssignment"> Hierarchical mapping of ports, logical channels, list of supported sensors </param>
        /// <param name="channelAssignmentDetail"> Level of hierarchy up which measurmement points are nested/grouped </param>
        /// <param name="slowSampleRateGroups"> List of channel groups which are slow sample rate </param>
        private void FillChannelAssignment(IReadOnlyList<IPWBlockConnector> blockConnectors,
            ref SortedDictionary<string, SortedDictionary<string, SortedDictionary<string, Tuple<string, string>>>> channelAssignment,
            ChannelAssignmentDetail channelAssignmentDetail, List<IPWChannelGroup> slowSampleRateGroups)
        {

            // Channels are merged into the caller's tree, so its keys and sort order span all
            // connectors passed in, unless Connector mode resets it.
            if (blockConnectors == null)
            {
                return;
            }
            foreach (var blockConnector in blockConnectors)
            {
                // Connector mode starts a fresh tree per connector; a connector with no channel
                // list is skipped and adds no group.
                if (channelAssignmentDetail == ChannelAssignmentDetail.Connector)
                {
                    channelAssignment = null;
                }
                var receiverChannels = blockConnector?.MeasurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
                if (receiverChannels == null)
                {
                    continue;
                }
                if (channelAssignment == null)
                {
                    channelAssignment = new SortedDictionary<string, SortedDictionary<string, SortedDictionary<string, Tuple<string, string>>>>();
                }
                foreach (var receiverChannel in receiverChannels)
                {
                    // Only non-null channels with InUse set are listed.
                    if (receiverChannel is not null && receiverChannel.InUse)
                    {
                        var identifier = receiverChannel?.Identification?.Identifier;
                        string logicalModule = string.Empty;
                        string key1 = string.Empty;
                        string key2 = identifier ?? string.Empty;
                        if (!string.IsNullOrEmpty(identifier))
                        {
                            // The identifier is split on '~': "M~C~X" gives module "M", key "C",
                            // entry "X"; "M" alone gives module "M", key "" and entry "M"; an
                            // empty or null identifier puts the entry under module "" and key "".
                            var rc = identifier.Split('~');
                            if (rc.Length > 0)
                            {
                                logicalModule = rc[0];
                            }
                            if (rc.Length > 1)
                            {
                                key1 = rc[1];
                                // Whether to mark the key as slow rate is decided for the whole
                                // measurement method of the connector, so all its channels with a
                                // key get the same suffix; the suffix makes such keys distinct
                                // from unmarked ones with the same text.
                                if (PartOfSlowSampleRateChannelGroups(slowSampleRateGroups, blockConnector?.MeasurementPoint?.MeasurementMethod))
                                {
                                    key1 += " (" + Resources.IDS_SLOWRATE + ")"; ;
                                }
                            }
                            if (rc.Length > 2)
                            {
                                key2 = rc[2];
                            }
                        }
                        if (!channelAssignment.ContainsKey(logicalModule))
                        {
                            channelAssignment.Add(logicalModule, new SortedDictionary<string, SortedDictionary<string, Tuple<string, string>>>());
                        }
                        var mainframe = channelAssignment[logicalModule];
                        if (!mainframe.ContainsKey(key1))
                        {
                            mainframe.Add(key1, new SortedDictionary<string, Tuple<string, string>>());
                        }
                        var combo = mainframe[key1];
                        // When two channels map to the same module, key and entry, the first one
                        // added is kept and later ones are dropped.
                        if (!combo.ContainsKey(key2))
                        {
                            combo.Add(key2, new Tuple<string, string>(receiverChannel.UserName, receiverChannel.Sensor));
                        }
                    }
                }
                // In Connector mode the group is emitted here, titled "Block.Connector"; a null
                // block or connector name leaves that side empty around the dot.
                if (channelAssignmentDetail == ChannelAssignmentDetail.Connector && channelAssignment.Count > 0)
                {
                    var gp = new ListViewGroup((blockConnector?.Block?.Name) + "." + (blockConnector?.Name));
                    lvChannelAssignment.Groups.Add(gp);
                    foreach (var mainframe in channelAssignment)
                    {
                        gp.Items.Add(lvChannelAssignment.Items.Add(mainframe.Key ?? ""));
                        foreach (var combo in mainframe.Value)
                        {
                            gp.Items.Add(lvChannelAssignment.Items.Add("     " + combo.Key));
                            foreach (var channel in combo.Value)
                            {
                                var item = new ListViewItem(new[]
                                {
                                    "          " + channel.Key,
                                    channel.Value.Item1,
                                    channel.Value.Item2
                                });
                                gp.Items.Add(lvChannelAssignment.Items.Add(item));
                            }
                        }
                    }
                }
            }
        }

        /// <param name="measurementPoints"> The entire list of measurement points </param>
        private List<IPWChannelGroup> GetSlowSampleRateChannelGroups(IReadOnlyList<IPWMeasurementPoint> measurementPoints)
        {
            // Returns an empty list, never null, so the Contains checks in
            // PartOfSlowSampleRateChannelGroups need no null guard.
            var slowSampleRateChannelGroups = new List<IPWChannelGroup>();
            if (measurementPoints != null)
            {
                foreach (var measurementPoint in measurementPoints)
                {
                    // Only measurement points whose optional formulas include the value cast here
                    // contribute channel groups; == true also skips points where any link in the
                    // chain is null.
                    if (measurementPoint?.MeasurementMethod?.OptionalFormulas?.Contains((PWOptionalFormulas)(-1)) == true) // channel referencing: not among 022's formulas
                    {
                        var channels = measurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
                        if (channels != null)
                        {
                            foreach (var channel in channels)
                            {
                                var channelGroup = channel?.ChannelGroup;
                                // Each group is added once; repeats are detected with the list's
                                // Contains equality.
                                if (channelGroup is not null && !slowSampleRateChannelGroups.Contains(channelGroup))
                                {
                                    slowSampleRateChannelGroups.Add(channelGroup);
                                }
                            }
                        }
                    }
                }
            }
            return slowSampleRateChannelGroups;
        }

        /// <summary>
        /// Determines whether measurement method is owner of the measurement points associated with slow sample rate channel groups.
        /// </summary>
        private bool PartOfSlowSampleRateChannelGroups(List<IPWChannelGroup> slowSampleRateGroups, IPWMeasurementMethod measurementMethod)
        {
            // A method with no channel list is treated as not slow rate.
            var channels = measurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels;
            if (channels == null)
            {
                return false;
            }
            foreach (var channel in channels)
            {
                var channelGroup = channel?.ChannelGroup;
                // Returns on the first channel whose group is in the slow-rate list.
                if (channelGroup is not null && slowSampleRateGroups.Contains(channelGroup))
                {
                    return true;
                }
            }
            return false;
        }

        private void PrintChannelAssignment(bool preview)
        {
            // The printer is disposed when printing or preview returns.
            using (var lp = new ListViewPrinter())
            {
                lp.ListView = lvChannelAssignment;
                // Text-only output with shrink-to-fit prints the list's strings scaled to fit the
                // page width.
                lp.IsTextOnly = true;
                lp.IsShrinkToFit = true;
                // Formatters
                lp.ListHeaderFormat.Font = lvChannelAssignment.Font;
                lp.ListHeaderFormat.CanWrap = false;
                lp.ListHeaderFormat.TopBorderColor = Color.Black;
                lp.ListHeaderFormat.BottomBorderColor = Color.Black;
                lp.ListHeaderFormat.LeftBorderColor = Color.Black;
                lp.ListHeaderFormat.RightBorderColor = Color.Black;
                lp.HeaderFormat.Font = lvChannelAssignment.Font;
                lp.HeaderFormat.CanWrap = false;
                lp.HeaderFormat.TopBorderColor = Color.Black;
                lp.HeaderFormat.BottomBorderColor = Color.Black;
                lp.HeaderFormat.LeftBorderColor = Color.Black;
                lp.HeaderFormat.RightBorderColor = Color.Black;
                lp.CellFormat.Font = lvChannelAssignment.Font;
                lp.CellFormat.CanWrap = false;
                lp.CellFormat.TopBorderColor = Color.Black;
                lp.CellFormat.BottomBorderColor = Color.Black;
                lp.CellFormat.LeftBorderColor = Color.Black;
                lp.CellFormat.RightBorderColor = Color.Black;
                // Preview opens a preview window; otherwise a print dialog is shown before
                // printing.
                if (preview)
                {
                    lp.PrintPreview();
                }
                else
                {
                    lp.PrintWithDialog();
                }
            }
        }

        /// <summary>
        /// Must stay paired with UnhookUIControls so every handler attached here is detached on
        /// disposal.
        /// </summary>
        private void HookUIControls()
        {
            // Buttons
            btnPrint.Click += btnPrint_Click;
            btnPrintPreview.Click += btnPrintPreview_Click;
            // Combo Boxes
            cmbDetail.SelectionChangeCommitted += cmbDetail_SelectionChangeCommitted;
        }

        private void UnhookUIControls()
        {
            // Buttons
            btnPrint.Click -= btnPrint_Click;
            btnPrintPreview.Click -= btnPrintPreview_Click;
            // Combo Boxes
            cmbDetail.SelectionChangeCommitted -= cmbDetail_SelectionChangeCommitted;
        }

        #region UI Event Handler

        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintChannelAssignment(false);
        }

        private void btnPrintPreview_Click(object sender, EventArgs e)
        {
            PrintChannelAssignment(true);
        }

        /// <summary>
        /// Refills from the stored setup; the cast relies on every combo item being a
        /// ComboBoxChannelAssignmentDetailFormatter, as added in the constructor.
        /// </summary>
        private void cmbDetail_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var detail = cmbDetail.SelectedItem as ComboBoxChannelAssignmentDetailFormatter;
            FillChannelAssignment(_powerWizardSetup, detail.Value);
        }

        #endregion

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking with KeyCode makes Escape close the form even when modifier keys are held;
            // returning true marks the key as handled.
            if ((keyData & Keys.KeyCode) == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// The designer container is disposed only on an explicit dispose, not from finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Combo item that pairs a detail level with its display text.
    /// </summary>
    internal class ComboBoxChannelAssignmentDetailFormatter
    {        
        public ComboBoxChannelAssignmentDetailFormatter(ChannelAssignmentDetail channelAssignmentDetail, string userFriendlyText)
        {
            Value = channelAssignmentDetail;
            UserFriendlyText = userFriendlyText;
        }

        internal ChannelAssignmentDetail Value { get; set; }

        internal string UserFriendlyText { get; set; }

        /// <summary>
        /// The combo shows each item through ToString, so this text is what the user sees.
        /// </summary>
        public override string ToString()
        {
            return UserFriendlyText;
        }        
    }
}
