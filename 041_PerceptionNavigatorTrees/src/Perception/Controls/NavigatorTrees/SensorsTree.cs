/*
 * Shows the sensor manager's databases as a tree of groups and sensors, and rebuilds the whole
 * tree on every change. Changes include the deleted-sensor filter, the database view, the
 * expanded-group list, handle creation and a database collection change from the manager. Fill
 * runs only once the handle exists and OnHandleCreated has attached the manager, so setters called
 * earlier just store their value. Expanded groups are tracked by group index, which lets them
 * survive each rebuild. The context menu switches the view and the filter, and dragging sends the
 * selected sensor nodes.
 */
namespace Perception.Controls.NavigatorTrees
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.NavigatorTrees;
    using Perception.SensorManagement;

    /// <summary>
    /// The sensors navigator: the sensor databases of the sensor manager with their groups and sensors
    /// (all databases, or the one the database view names), deleted sensors only with ShowAllSensors.
    /// Sensors are dragged as a list of their nodes in the "SensorTreeNodeList" format.
    /// </summary>
    public class SensorsTree : NavigatorTree
    {
        /// <summary>The drag-and-drop format of dragged sensors: a List&lt;TreeNode&gt; of SensorNodes.</summary>
        private const string DragFormat = "SensorTreeNodeList";

        private SensorManager m_Manager;
        private bool m_ShowAllSensors;
        private string m_DatabaseView = string.Empty;
        /// <summary>
        /// Indexes of the groups to show expanded; kept across Fill, which rebuilds every node.
        /// </summary>
        private HashSet<int> m_ExpandedGroups = new HashSet<int>();

        /// <summary>Whether sensors deleted from their database are listed too.</summary>
        public bool ShowAllSensors
        {
            get { return m_ShowAllSensors; }
            set
            {
                // Assigning the same value skips the rebuild.
                if (m_ShowAllSensors == value)
                {
                    return;
                }
                m_ShowAllSensors = value;
                Fill();
            }
        }

        /// <summary>The indexes of the expanded groups, comma-separated (as the settings keep them).</summary>
        public string GetExpandedGroupIndexes()
        {
            // Sorted ascending so that equal sets give equal text, e.g. {7, 2} becomes "2,7".
            return string.Join(",", m_ExpandedGroups.OrderBy(i => i).Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }

        public void SetExpandedGroupIndexes(string indexes)
        {
            // A new set replaces the old one. Parts that don't parse as integers are skipped, so
            // "2, x,,7" keeps 2 and 7.
            m_ExpandedGroups = new HashSet<int>();
            foreach (string part in (indexes ?? string.Empty).Split(','))
            {
                int index;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                {
                    m_ExpandedGroups.Add(index);
                }
            }
            Fill();
        }

        /// <summary>The name of the database shown; empty when all databases are shown.</summary>
        public string GetDatabaseView()
        {
            return m_DatabaseView;
        }

        public void SetDatabaseView(string databaseName)
        {
            // A null name means all databases; a name that matches no database also shows all of
            // them, as Fill decides.
            m_DatabaseView = databaseName ?? string.Empty;
            Fill();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The manager is attached only once, and never in design mode.
            if (m_Manager == null && !DesignMode)
            {
                m_Manager = SensorManager.Instance;
                m_Manager.DatabaseCollectionChanged += Manager_DatabaseCollectionChanged;
            }
            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Manager != null)
            {
                // Unsubscribing stops the manager's event from reaching this control and from
                // holding a reference to it after disposal.
                m_Manager.DatabaseCollectionChanged -= Manager_DatabaseCollectionChanged;
                m_Manager = null;
            }
            base.Dispose(disposing);
        }

        private void Manager_DatabaseCollectionChanged(ISensorDatabase database)
        {
            // The changed database is not used: every change rebuilds the whole tree.
            RunOnTreeThread(Fill);
        }

        private void Fill()
        {
            // Before the handle exists or without a manager there is nothing to fill;
            // OnHandleCreated calls Fill again later.
            if (m_Manager == null || !IsHandleCreated)
            {
                return;
            }

            IList<ISensorDatabase> databases = m_Manager.DatabaseCollections;
            // True when no database bears the view's name. E.g. view "Lab", with databases "Lab"
            // and "Field", lists only Lab's groups at the top level; view "" shows both as
            // database nodes.
            bool all = databases.All(d => d.Name != m_DatabaseView);
            // Painting waits until the tree is rebuilt, and the finally block ends the update even
            // when reading a database throws.
            BeginUpdate();
            try
            {
                Nodes.Clear();
                // The old nodes are gone, so the selection that referred to them is cleared too.
                SelectedNodes.Clear();
                foreach (ISensorDatabase database in databases)
                {
                    TreeNodeCollection level = Nodes;
                    if (all)
                    {
                        TreeNode databaseNode = Nodes.Add(database.Name);
                        databaseNode.Tag = database;
                        databaseNode.Expand();
                        level = databaseNode.Nodes;
                    }
                    else if (database.Name != m_DatabaseView)
                    {
                        continue;
                    }
                    foreach (SensorGroup group in database.Groups)
                    {
                        AddGroup(level, group);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
            // No node is active after a rebuild, because the previous active node was removed.
            ActiveNode = null;
        }

        private void AddGroup(TreeNodeCollection nodes, SensorGroup group)
        {
            // Subgroups come before the group's own sensors, and each subgroup is filled
            // recursively.
            TreeNode node = nodes.Add(group.Name);
            node.Tag = group;
            foreach (SensorGroup child in group.Groups)
            {
                AddGroup(node.Nodes, child);
            }
            foreach (ISensor sensor in group.Sensors)
            {
                // Deleted is one flag within Status; without ShowAllSensors, a sensor with that
                // flag set is left out.
                if (m_ShowAllSensors || (sensor.Status & SensorStatus.Deleted) == 0)
                {
                    node.Nodes.Add(new SensorNode(sensor));
                }
            }
            // Expansion is restored by group index, so it carries over between rebuilds and,
            // through the settings string, between sessions.
            if (m_ExpandedGroups.Contains(group.Index))
            {
                node.Expand();
            }
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            SensorGroup group = e.Node.Tag as SensorGroup;
            if (group != null)
            {
                // Only group nodes are remembered; database and sensor nodes are expanded or
                // collapsed without being tracked.
                m_ExpandedGroups.Add(group.Index);
            }
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            SensorGroup group = e.Node.Tag as SensorGroup;
            if (group != null)
            {
                m_ExpandedGroups.Remove(group.Index);
            }
        }

        protected override IDictionary<string, string> GetProperties(TreeNode node)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // A sensor node is recognised by its type, while groups and databases are recognised
            // by their Tag.
            SensorNode sensorNode = node as SensorNode;
            SensorGroup group = node.Tag as SensorGroup;
            ISensorDatabase database = node.Tag as ISensorDatabase;
            if (sensorNode != null)
            {
                ISensor sensor = sensorNode.Sensor;
                properties["Sensor"] = node.Text;
                properties["Kind"] = sensor.GetType().Name;
                properties["Group"] = sensor.Group == null ? string.Empty : sensor.Group.Name;
                properties["Unique sensor"] = sensor.UniqueSensor.ToString();
                // DateTime.MinValue stands for no date and shows as empty text.
                properties["Calibration date"] = sensor.CalibrationDate == DateTime.MinValue ? string.Empty : sensor.CalibrationDate.ToShortDateString();
                properties["Calibration expires"] = sensor.CalibrationExpiration == DateTime.MinValue ? string.Empty : sensor.CalibrationExpiration.ToShortDateString();
                properties["Status"] = sensor.Status.ToString();
            }
            else if (group != null)
            {
                properties["Group"] = group.Name;
                properties["Sensors"] = group.Sensors.Count.ToString(CultureInfo.CurrentCulture);
            }
            else if (database != null)
            {
                properties["Database"] = database.Name;
                properties["Read only"] = database.ReadOnly.ToString();
            }
            else
            {
                // A node of no known kind gets null instead of an empty dictionary.
                return null;
            }
            return properties;
        }

        protected override void BuildContextMenu(TreeNode node, ToolStripItemCollection items)
        {
            // The last argument is true only for the entry that matches the current view.
            items.Add(MenuItem("All databases", () => SetDatabaseView(string.Empty), true, m_DatabaseView.Length == 0));
            if (m_Manager != null)
            {
                foreach (ISensorDatabase database in m_Manager.DatabaseCollections)
                {
                    // Copied into a local so that each entry's lambda keeps its own database name.
                    string name = database.Name;
                    items.Add(MenuItem(name, () => SetDatabaseView(name), true, name == m_DatabaseView));
                }
            }
            items.Add(new ToolStripSeparator());
            items.Add(MenuItem("Show deleted sensors", () => ShowAllSensors = !ShowAllSensors, true, ShowAllSensors));
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            // The selection is taken before the dragged node is checked. A sensor dragged from
            // outside the selection is sent alone, e.g. just that one while three others are
            // selected.
            List<TreeNode> sensors = SelectedNodes.OfType<SensorNode>().Cast<TreeNode>().ToList();
            // Only sensor nodes start a drag; groups and databases do not.
            if (!(e.Item is SensorNode))
            {
                return;
            }
            if (!sensors.Contains((TreeNode)e.Item))
            {
                sensors = new List<TreeNode> { (TreeNode)e.Item };
            }
            DataObject data = new DataObject();
            data.SetData(DragFormat, sensors);
            // Receivers get the List<TreeNode> under DragFormat and can copy or link it.
            DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Link);
        }
    }
}
