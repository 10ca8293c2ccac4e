/*
 * Presents the acquisition system's configured mainframes, with recorders and optionally channels
 * under the connected ones, and lets the user connect and disconnect them. On the first handle
 * creation it creates the system and Hook subscribes to the configuration and connection events.
 * Every such event hands Fill to RunOnTreeThread, and Fill rebuilds all nodes through Refill. The
 * view mode and the auto-close setting are properties that raise change events. The context menu
 * and a double click change these settings or call Connect and Disconnect, and both calls do
 * nothing while the checker set by SetAutoMergeChecker answers true.
 */
namespace Perception.NavigatorTrees
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Dialogs;
    using Perception.EngineCommon;
    using Perception.ILO.Engine;

    /// <summary>
    /// The hardware navigator: the mainframes of the acquisition system's configuration (connected ones in
    /// bold) with the recorders and, in the full view, the channels of the connected ones. It follows the
    /// engine's events (mainframes found, gone, connected, disconnected, occupied, freed). Its context menu
    /// connects a mainframe through the mainframe connection dialog, disconnects one, scans for mainframes,
    /// switches the view and asks for the properties pane; a double click connects an available mainframe.
    /// </summary>
    public class HardwareTree : NavigatorTree
    {
        /// <summary>
        /// Created once on the first handle creation and released in Dispose. While it is null
        /// (design mode, or after Dispose), Fill returns at once and the menu offers no connect or
        /// disconnect items.
        /// </summary>
        private CtrlAcquisitionSystem m_System;
        private bool m_AutoCloseConnectionDialog;
        private bool m_ShowAllRecordersInOneGroupWarning = true;
        private HardwareViewMode m_HardwareViewMode = HardwareViewMode.Full;
        private Func<bool> m_AutoMergeChecker;

        public event EventHandler AutoCloseConnectionDialogChanged;

        public event EventHandler ShowAllRecordersInOneGroupWarningChanged;

        public event EventHandler HardwareViewModeChanged;

        /// <summary>Raised when the user asks for the properties of the selected hardware.</summary>
        public event EventHandler PropertiesRequested;

        /// <summary>Whether the connection dialog closes by itself once the mainframes are connected.</summary>
        [DefaultValue(false)]
        public bool AutoCloseConnectionDialog
        {
            get { return m_AutoCloseConnectionDialog; }
            set
            {
                // Each setter returns early on an unchanged value, so its change event fires only
                // on a real change.
                if (m_AutoCloseConnectionDialog == value)
                {
                    return;
                }
                m_AutoCloseConnectionDialog = value;
                AutoCloseConnectionDialogChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Whether the user is warned before all recorders are put into one group.</summary>
        [DefaultValue(true)]
        public bool ShowAllRecordersInOneGroupWarning
        {
            get { return m_ShowAllRecordersInOneGroupWarning; }
            set
            {
                if (m_ShowAllRecordersInOneGroupWarning == value)
                {
                    return;
                }
                m_ShowAllRecordersInOneGroupWarning = value;
                ShowAllRecordersInOneGroupWarningChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [DefaultValue(HardwareViewMode.Full)]
        public HardwareViewMode HardwareViewMode
        {
            get { return m_HardwareViewMode; }
            set
            {
                if (m_HardwareViewMode == value)
                {
                    return;
                }
                m_HardwareViewMode = value;
                // Refills before raising the event, so handlers already see the nodes of the new
                // mode.
                Fill();
                HardwareViewModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets the check that runs before a mainframe is connected or disconnected: while it answers true
        /// (an automatic merge is pending) the tree changes nothing.
        /// </summary>
        public void SetAutoMergeChecker(Func<bool> checker)
        {
            // Passing null removes the check; AutoMergePending then always answers false.
            m_AutoMergeChecker = checker;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The guard keeps a recreated handle from creating a second system and subscribing to
            // its events twice.
            if (m_System == null && !DesignMode)
            {
                m_System = CtrlAcquisitionSystemFactory.Create();
                Hook(true);
            }
            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_System != null)
            {
                // Unhooks before dropping the reference, because Hook(false) reads its event
                // sources from m_System.
                Hook(false);
                m_System = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// True subscribes and false unsubscribes the same handlers on the same two sources, so
        /// calls must come in matching pairs or handlers are left attached.
        /// </summary>
        private void Hook(bool hook)
        {
            CfgConfiguration configuration = m_System.Configuration;
            CtrlMainFrames mainFrames = m_System.MainFrames;
            if (hook)
            {
                configuration.MainFrameAdded += Configuration_Changed;
                configuration.MainFrameRemoved += Configuration_Changed;
                configuration.MainframeFree += Configuration_Changed;
                configuration.MainframeChanged += Configuration_Changed;
                configuration.MainframeOccupied += Configuration_Occupied;
                mainFrames.MainFrameConnected += MainFrames_Changed;
                mainFrames.MainFrameDisconnected += MainFrames_Changed;
            }
            else
            {
                configuration.MainFrameAdded -= Configuration_Changed;
                configuration.MainFrameRemoved -= Configuration_Changed;
                configuration.MainframeFree -= Configuration_Changed;
                configuration.MainframeChanged -= Configuration_Changed;
                configuration.MainframeOccupied -= Configuration_Occupied;
                mainFrames.MainFrameConnected -= MainFrames_Changed;
                mainFrames.MainFrameDisconnected -= MainFrames_Changed;
            }
        }

        /// <summary>
        /// None of the three handlers uses its event arguments; every configuration or connection
        /// change rebuilds the whole tree.
        /// </summary>
        private void Configuration_Changed(object sender, CfgMainFrame mainFrame)
        {
            RunOnTreeThread(Fill);
        }

        private void Configuration_Occupied(object sender, CfgMainFrame mainFrame, string userName, string workstation)
        {
            RunOnTreeThread(Fill);
        }

        private void MainFrames_Changed(object sender, CtrlMainFrame mainFrame)
        {
            RunOnTreeThread(Fill);
        }

        /// <summary>Builds the nodes again from the engine, keeping the expanded and the active node.</summary>
        private void Fill()
        {
            if (m_System == null || !IsHandleCreated)
            {
                return;
            }

            // One bold variant of the control's font is shared by all connected mainframe nodes of
            // this fill.
            Font bold = new Font(Font, FontStyle.Bold);
            Refill(() =>
            {
                foreach (CfgMainFrame configured in m_System.Configuration)
                {
                    // The text is the configured name and type, for example "MF1 (T)" for name MF1
                    // and type T. The Tag keeps the configuration object for GetProperties, the
                    // menu and the double click.
                    TreeNode mainFrameNode = new TreeNode(configured.Name + " (" + configured.Type + ")");
                    mainFrameNode.Tag = configured;
                    mainFrameNode.ToolTipText = configured.CommunicationStatus.ToString();
                    Nodes.Add(mainFrameNode);

                    // Looking the name up among the connected mainframes gives null for a
                    // mainframe that is configured but not connected. Such a node keeps the normal
                    // font and gets no children.
                    CtrlMainFrame connected = m_System.MainFrames[configured.Name];
                    if (connected == null)
                    {
                        continue;
                    }
                    mainFrameNode.NodeFont = bold;
                    foreach (CtrlRecorder recorder in connected.Recorders)
                    {
                        TreeNode recorderNode = mainFrameNode.Nodes.Add(recorder.Name);
                        recorderNode.Tag = recorder;
                        recorderNode.ToolTipText = recorder.RecorderType;
                        // In any mode other than Full, recorders are listed without their
                        // channels.
                        if (m_HardwareViewMode != HardwareViewMode.Full)
                        {
                            continue;
                        }
                        foreach (CtrlChannel channel in recorder.Channels)
                        {
                            TreeNode channelNode = recorderNode.Nodes.Add(channel.Name);
                            channelNode.Tag = channel;
                            channelNode.ToolTipText = channel.PhysicalName;
                            if (!channel.Enabled)
                            {
                                // Disabled channels stay in the tree but are drawn in the gray
                                // text color.
                                channelNode.ForeColor = SystemColors.GrayText;
                            }
                        }
                    }
                }
            });
        }

        protected override IDictionary<string, string> GetProperties(TreeNode node)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // For a node built by Fill, at most one of the three casts succeeds. A node with any
            // other tag gets null, so no properties are shown for it.
            CfgMainFrame mainFrame = node.Tag as CfgMainFrame;
            CtrlRecorder recorder = node.Tag as CtrlRecorder;
            CtrlChannel channel = node.Tag as CtrlChannel;
            if (mainFrame != null)
            {
                properties["Mainframe"] = mainFrame.Name;
                properties["Type"] = mainFrame.Type;
                properties["Status"] = mainFrame.CommunicationStatus.ToString();
                // User and workstation are listed only for a mainframe that is in use.
                if (mainFrame.InUse)
                {
                    properties["User"] = mainFrame.ActiveUser;
                    properties["Workstation"] = mainFrame.ActiveWorkstation;
                }
            }
            else if (recorder != null)
            {
                properties["Recorder"] = recorder.PhysicalName;
                properties["Type"] = recorder.RecorderType;
                properties["Channels"] = recorder.Channels.Count.ToString(CultureInfo.CurrentCulture);
                // A recorder without a group shows an empty value.
                properties["Group"] = recorder.Group == null ? string.Empty : recorder.Group.Name;
                properties["Enabled"] = recorder.Enabled.ToString();
            }
            else if (channel != null)
            {
                properties["Channel"] = channel.Name;
                properties["Physical name"] = channel.PhysicalName;
                properties["Enabled"] = channel.Enabled.ToString();
                // The span is formatted in the current culture and followed by the scaling units;
                // for example, span 10 with units V gives "10 V".
                properties["Span"] = channel.Span.ToString(CultureInfo.CurrentCulture) + " " + channel.ScalingUnits;
            }
            else
            {
                return null;
            }
            return properties;
        }

        protected override void BuildContextMenu(TreeNode node, ToolStripItemCollection items)
        {
            // node is null when the menu opens over no node. In that case only the general items
            // are added, without Properties.
            CfgMainFrame mainFrame = node == null ? null : node.Tag as CfgMainFrame;
            if (mainFrame != null && m_System != null)
            {
                CtrlMainFrame connected = m_System.MainFrames[mainFrame.Name];
                if (connected == null)
                {
                    // Connect acts on all available selected mainframes, not only the clicked one.
                    // The flag passed here is false when the clicked mainframe is in use.
                    items.Add(MenuItem("Connect", () => Connect(SelectedMainFrames()), !mainFrame.InUse));
                }
                else
                {
                    // Disconnect acts on the clicked mainframe only.
                    items.Add(MenuItem("Disconnect", () => Disconnect(connected)));
                }
                items.Add(new ToolStripSeparator());
            }

            items.Add(MenuItem("Scan for mainframes", () => { if (m_System != null) m_System.Configuration.ScanForMainframes(); }));
            // Toggles between Full and Compact; the last argument tells whether channels are
            // currently shown.
            items.Add(MenuItem("Show channels", () => HardwareViewMode = HardwareViewMode == HardwareViewMode.Full ? HardwareViewMode.Compact : HardwareViewMode.Full,
                true, HardwareViewMode == HardwareViewMode.Full));
            items.Add(MenuItem("Close connection dialog automatically", () => AutoCloseConnectionDialog = !AutoCloseConnectionDialog,
                true, AutoCloseConnectionDialog));
            if (node != null)
            {
                items.Add(new ToolStripSeparator());
                items.Add(MenuItem("Properties", () => PropertiesRequested?.Invoke(this, EventArgs.Empty)));
            }
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            CfgMainFrame mainFrame = e.Node.Tag as CfgMainFrame;
            // Only a left double click on a mainframe node that is not in use connects anything,
            // and then only that one mainframe.
            if (e.Button == MouseButtons.Left && mainFrame != null && !mainFrame.InUse)
            {
                Connect(new[] { mainFrame });
            }
        }

        /// <summary>The available mainframes among the selected nodes.</summary>
        private CfgMainFrame[] SelectedMainFrames()
        {
            // Drops nodes that are not mainframes and mainframes that are in use. Distinct keeps
            // each mainframe once, and the result may be an empty array.
            return SelectedNodes.Select(n => n.Tag as CfgMainFrame).Where(m => m != null && !m.InUse).Distinct().ToArray();
        }

        private bool AutoMergePending()
        {
            return m_AutoMergeChecker != null && m_AutoMergeChecker();
        }

        private void Connect(CfgMainFrame[] mainFrames)
        {
            // An empty array or a pending automatic merge leaves everything unchanged.
            if (mainFrames.Length == 0 || AutoMergePending())
            {
                return;
            }
            using (MainframeConnectionDialog dialog = new MainframeConnectionDialog())
            {
                // The setting goes into the dialog and its final value is read back. A change made
                // in the dialog therefore persists here and raises
                // AutoCloseConnectionDialogChanged.
                dialog.AutoClose = AutoCloseConnectionDialog;
                dialog.Connect(FindForm(), mainFrames, new ConnectionInfo());
                AutoCloseConnectionDialog = dialog.AutoClose;
            }
        }

        private void Disconnect(CtrlMainFrame mainFrame)
        {
            if (AutoMergePending())
            {
                return;
            }
            mainFrame.Disconnect();
        }
    }
}
