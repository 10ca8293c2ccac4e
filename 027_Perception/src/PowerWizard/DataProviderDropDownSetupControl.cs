/*
 * Shows the data providers as a checkable tree grouped by group name, and keeps the setup's
 * selected-provider collection in step with what the user checks. InitSettings detaches the check
 * handler, rebuilds the tree through SetupDataSources and then reattaches it. SetupDataSources
 * gathers available and selected providers into dictionaries keyed by ID. It adds a node for every
 * available provider, plus an "unavailable" node for each selected provider that is missing from
 * that list, then sizes the control to fit the expanded tree. A check event walks down to the leaf
 * nodes and adds or removes each leaf's provider in the selected collection.
 */
using Perception.Controls.Extended_Controls;
using Perception.Controls.Interfaces;
using Perception.Controls.UserControls;
using Perception.Controls.UserControls.ChannelsInfo;
using Perception.Core.Extensions;
using Perception.Interfaces.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    class DataProviderDropDownSetupControl : BaseDropDownControl
    {
        /// <summary>
        /// Source of the selected-provider collection that the tree reads on rebuild and that check
        /// events modify; set to null on dispose.
        /// </summary>
        private IPWDataProvidersSetup _dataProvidersSetup;
        /// <summary>
        /// Supplies the available providers through GetAvailableDataProviders; set to null on
        /// dispose.
        /// </summary>
        private IPWDataProvidersSource _dataProvidersSource;

        private IContainer components;
        protected ThreeStateTreeView tvDataSources;

        public DataProviderDropDownSetupControl() :
            this(null, null)
        {
        }

        /// <summary>
        /// Either argument may be null; a null setup leaves the tree empty and makes check events
        /// do nothing.
        /// </summary>
        public DataProviderDropDownSetupControl(IPWDataProvidersSetup dataProvidersSetup, IPWDataProvidersSource dataProvidersSource)
        {
            InitializeComponent();

            _dataProvidersSetup = dataProvidersSetup;
            _dataProvidersSource = dataProvidersSource;

            this.Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUIControls();

            _dataProvidersSetup = null;
            _dataProvidersSource = null;
        }

        /// <summary>
        /// The handler is detached first so that rebuilding the tree and setting node check states
        /// cannot run tvDataSources_AfterCheck and write those states back into the selection.
        /// </summary>
        protected override void InitSettings()
        {
            UnhookUIControls();

            base.InitSettings();

            SetupDataSources(_dataProvidersSetup, _dataProvidersSource);

            HookUIControls();
        }

        /// <summary>
        /// A null result makes SetupDataSources skip both dictionaries, so the tree comes out empty
        /// even when providers are selected.
        /// </summary>
        protected virtual IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource == null)
            {
                return null;
            }

            return dataProvidersSource.AvailableAsyncDataProviders;
        }

        /// <summary>
        /// Removes every entry with the same ID, not only the given instance, so duplicates sharing
        /// an ID all disappear.
        /// </summary>
        protected virtual void RemoveItem(RangeObservableCollection<IPWDataProvider> dataProviders, IPWDataProvider dataProvider)
        {
            if (dataProvider != null &&
                dataProviders != null)
            {
                dataProviders.RemoveRange(dataProviders.Where(s => s.ID == dataProvider.ID).ToList());
            }
        }

        private void SetupDataSources(IPWDataProvidersSetup dataProvidersSetup, IPWDataProvidersSource dataProvidersSource)
        {
            tvDataSources.Nodes.Clear();

            // A missing setup or selection leaves the tree cleared and skips the resizing below.
            var selectedDataProviders = dataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection;
            if (selectedDataProviders == null)
            {
                return;
            }

            // Concurrent dictionaries are used because Parallel.ForEach fills them from several
            // threads; TryAdd keeps whichever provider with a repeated ID gets there first.
            ConcurrentDictionary<string, Tuple<string, IPWDataProvider>> dicAvailableDataProviders = new ConcurrentDictionary<string, Tuple<string, IPWDataProvider>>();
            ConcurrentDictionary<string, Tuple<string, IPWDataProvider>> dicSelectedDataProviders = new ConcurrentDictionary<string, Tuple<string, IPWDataProvider>>();

            List<string> lstProviders = new List<string>();
            // Keyed by group name, so the header nodes come out in the dictionary's sorted key
            // order.
            SortedDictionary<string, List<TreeNode>> dicDataProviders = new SortedDictionary<string, List<TreeNode>>();

            // Both dictionaries are read straight after this call, so the tree depends on the
            // lambda having finished by the time it returns.
            Task.Factory.StartInMtaAndWait(() =>
            {
                var availableDataProviders = GetAvailableDataProviders(dataProvidersSource);
                if (availableDataProviders == null)
                {
                    return; 
                }

                Parallel.ForEach(availableDataProviders, dataProvider =>
                  {                      
                      string description = dataProvider.Name;
                      dicAvailableDataProviders.TryAdd(dataProvider.ID, new Tuple<string, IPWDataProvider>(description, dataProvider));
                  });

                Parallel.ForEach(selectedDataProviders, dataProvider =>
                {             
                    string description = dataProvider.Name;
                    dicSelectedDataProviders.TryAdd(dataProvider.ID, new Tuple<string, IPWDataProvider>(description, dataProvider));
                });
            });

            // Setup the tree nodes
            foreach (var item in dicAvailableDataProviders)
            {
                var id = item.Key;
                var description = item.Value.Item1;
                var dataProvider = item.Value.Item2; 

                // Within this loop the keys are distinct and the list starts empty, so this branch
                // can't be reached here.
                if (lstProviders.Contains(id))
                {
                    Debug.Assert(false);
                    continue;
                }

                TreeNode node = new TreeNode(description);
                node.Checked = dicSelectedDataProviders.ContainsKey(id);
                node.Tag = dataProvider;

                // SortedDictionary rejects a null key, so a provider with a null GroupName throws
                // here.
                string key = dataProvider.GroupName;
                if (!dicDataProviders.ContainsKey(key))
                {
                    dicDataProviders.Add(key, new List<TreeNode>());
                }
                dicDataProviders[key].Add(node);

                // Mark this one as a completed one, no need to handle it later
                lstProviders.Add(id);
            }

            // Add unplugged Data Providers, otherwise the spectrum would be displayed incorrectly
            foreach (var item in dicSelectedDataProviders)
            {
                var id = item.Key;
                var description = item.Value.Item1;
                var dataProvider = item.Value.Item2;

                // Selected providers that are already shown as available, and any
                // SpecialDataProvider, get no extra node.
                if (lstProviders.Contains(id) || dataProvider is SpecialDataProvider /*is not available, even unplugged*/)
                {
                    continue;
                }

                TreeNode node = new TreeNode(String.Format(Resources.IDS_DATAPROVIDER_UNAVAILABLE, description));
                // Always true, because the id comes from dicSelectedDataProviders; so an
                // unavailable selected provider always starts out checked.
                node.Checked = dicSelectedDataProviders.ContainsKey(id);
                node.Tag = dataProvider;

                string key = dataProvider.GroupName;
                if (!dicDataProviders.ContainsKey(key))
                {
                    dicDataProviders.Add(key, new List<TreeNode>());
                }
                dicDataProviders[key].Add(node);

                // Mark this one as a completed one, no need to handle it later
                lstProviders.Add(id);
            }

            // Each group becomes a top-level header node, with its provider nodes under it sorted
            // by text.
            foreach (var item in dicDataProviders)
            {
                // Create the head category

                TreeNode headerNode = new TreeNode(item.Key);

                tvDataSources.Nodes.Add(headerNode);

                var arrNodes = SortItems(item.Value.ToArray());

                // Create a node and sets its properties
                headerNode.Nodes.AddRange(arrNodes);
            }

            // The tree is expanded before measuring, so that child nodes have real Bounds.
            tvDataSources.ExpandAll();
            tvDataSources.Initialize();

            // Adjusting the layout
            var nodesMaxWidth = MeasureMaxNodeWidth(tvDataSources.Nodes, tvDataSources.PreferredSize.Width);
            // For example, if the widest node's right edge is 220 and the left and right padding
            // are 10 each, Width = 220 + 30 + 20 = 270.
            this.Width = nodesMaxWidth + 30 + this.Padding.Horizontal;
            if (tvDataSources.Nodes.Count > 0)
            {
                var firstNodeTop = tvDataSources.Nodes[0].Bounds.Top;
                var lastNode = tvDataSources.Nodes[tvDataSources.Nodes.Count - 1];
                // Follows the last expanded branch down to the bottom-most visible node, so the
                // height covers the whole expanded tree.
                while (lastNode.IsExpanded && lastNode.Nodes.Count > 0)
                {
                    lastNode = lastNode.Nodes[lastNode.Nodes.Count - 1];
                }
                var lastNodeBottom = lastNode.Bounds.Bottom;
                // Please refer to the implementation of the DropDownControlWindow. 30 is approximately equal to the title height ToolStripDropDownControl.
                this.Height = tvDataSources.Top + (lastNodeBottom - firstNodeTop) + this.Padding.Bottom + 30;
            }
        }

        /// <summary>
        /// Recursively returns the largest value among the seed width and the right edge of every
        /// node at any depth.
        /// </summary>
        private int MeasureMaxNodeWidth(TreeNodeCollection nodes, int width)
        {
            foreach (TreeNode n in nodes)
            {
                width = Math.Max(width, n.Bounds.Right);
                if (n.Nodes.Count > 0)
                {
                    width = MeasureMaxNodeWidth(n.Nodes, width);
                }
            }
            return width;
        }

        /// <summary>
        /// Returns a sorted copy, ascending by node Text, and leaves the input array unchanged.
        /// </summary>
        private TreeNode[] SortItems(TreeNode[] unsortedItems)
        {
            // Copy the unsorted array to the sorted array
            TreeNode[] sortedItems = new TreeNode[unsortedItems.Length];
            unsortedItems.CopyTo(sortedItems, 0);
            // Sort the items
            Array.Sort(sortedItems, new TreeNodeItemSorter(SortOrder.Ascending));

            return sortedItems;
        }

        protected virtual void HookUIControls()
        {
            tvDataSources.AfterCheck += tvDataSources_AfterCheck;
        }

        protected virtual void UnhookUIControls()
        {
            tvDataSources.AfterCheck -= tvDataSources_AfterCheck;
        }

        /// <summary>
        /// A checked header reaches all of its leaves through ItemChecked; all of those edits
        /// happen between SuspendNotifications and ResumeNotifications.
        /// </summary>
        private void tvDataSources_AfterCheck(object sender, TreeViewEventArgs e)
        {
            var node = e.Node;
            if (node == null)
            {
                return;
            }

            var dataProviders = _dataProvidersSetup?.SelectedDataProviders;
            if (dataProviders == null)
            {
                return;
            }

            dataProviders.SuspendNotifications();
            ItemChecked(node, node.Checked, dataProviders);
            dataProviders.ResumeNotifications();
        }

        private void ItemChecked(TreeNodeCollection treeNodes, bool itemChecked, RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            foreach (TreeNode node in treeNodes)
            {
                ItemChecked(node, itemChecked, dataProviders);
            }
        }

        /// <summary>
        /// Nodes with children only recurse, so checking a group header adds or removes every
        /// provider under it; only leaf Tags are treated as providers.
        /// </summary>
        private void ItemChecked(TreeNode treeNode, bool itemChecked, RangeObservableCollection<IPWDataProvider> dataProviders)
        {
            if (treeNode.Nodes.Count > 0)
            {
                // Sub-items
                ItemChecked(treeNode.Nodes, itemChecked, dataProviders);
            }
            else
            {
                IPWDataProvider dataProvider = treeNode.Tag as IPWDataProvider;
                if (itemChecked)
                {
                    // The new provider goes in just before the header that follows its own group's
                    // header. For example, in [H"A", p1, H"B", p2], checking a group A provider
                    // inserts it at index 2, giving [H"A", p1, new, H"B", p2]. If the group's
                    // header is last or missing, newIndex stays -1 and the provider is appended.
                    if (!dataProviders.Contains(dataProvider))
                    {
                        // Find it's header
                        int newIndex = -1;
                        bool headerFound = false;
                        foreach (var provider in dataProviders)
                        {
                            if (provider is HeaderDataProvider)
                            {
                                // Stops if it's the next header
                                if (headerFound)
                                {
                                    newIndex = dataProviders.IndexOf(provider);
                                    break;
                                }

                                var headerProperties = provider?.Properties;
                                if (headerProperties == null)
                                {
                                    // A header with null Properties ends the whole add, so the
                                    // provider is not inserted.
                                    return;
                                }

                                if (String.Compare(headerProperties.Text, dataProvider.GroupName) == 0)
                                {
                                    headerFound = true;
                                }
                            }
                        }

                        if (newIndex > 0)
                        {
                            dataProviders.Insert(newIndex, dataProvider);
                        }
                        else
                        {
                            dataProviders.Add(dataProvider);
                        }
                    }
                }
                else
                {
                    // Removal goes through the overridable RemoveItem, which matches by ID.
                    RemoveItem(dataProviders, dataProvider);
                }
            }
        }

        #region Disposing

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region  InitializeComponent

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataProviderDropDownSetupControl));
            this.tvDataSources = new ThreeStateTreeView();
            this.SuspendLayout();
            // 
            // tvDataSources
            // 
            resources.ApplyResources(this.tvDataSources, "tvDataSources");
            this.tvDataSources.Name = "tvDataSources";
            // 
            // DataProviderDropDownSetupControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tvDataSources);
            this.Name = "DataProviderDropDownSetupControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion
    }

    //****************************************
    // List Item Sorter
    //****************************************
    class TreeNodeItemSorter : System.Collections.IComparer
    {
        /// <summary>
        /// SortOrder.Ascending gives String.Compare order on Text; any other value reverses it by
        /// negating the result.
        /// </summary>
        private SortOrder order;

        public TreeNodeItemSorter(SortOrder theOrder)
        {
            order = theOrder;
        }

        public int Compare(Object x, Object y)
        {
            // Both arguments are cast to TreeNode, so a non-TreeNode item throws
            // InvalidCastException.
            int retVal = String.Compare(((TreeNode)x).Text, ((TreeNode)y).Text);

            if (order == SortOrder.Ascending)
                return retVal;
            else
                return -retVal;
        }
    }
}
