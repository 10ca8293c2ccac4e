/*
 * Shows the data pool's entry names as a tree whose levels are the separator-delimited parts of
 * each name. On the first handle creation it gets the pool, subscribes a PoolSink at the pool's
 * COM connection point, and fills. Every Added or Removed event then goes through PoolChanged,
 * which merges a burst into one Fill handed to RunOnTreeThread. Fill reads all names and rebuilds
 * the nodes through Refill; GetProperties looks the tagged name up in the pool again each time it
 * is asked.
 */
namespace Perception.NavigatorTrees
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;
    using DataSrcManager;
    using RecordingInterface;

    /// <summary>
    /// The variables navigator: the data sources of the data pool as a tree of their name parts (split at
    /// PathSeparator, e.g. Active.Mainframe.Recorder.Channel), following the pool as entries get or lose
    /// their data source.
    /// </summary>
    public class DataSourceExplorer : NavigatorTree
    {
        private PoolEntries m_Pool;
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Cookie returned by Advise; Dispose passes it back to Unadvise.
        /// </summary>
        private int m_Cookie;
        /// <summary>
        /// True from the moment a refill is queued until Fill starts. It is volatile because both
        /// PoolChanged and Fill read and write it.
        /// </summary>
        private volatile bool m_FillPending;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The null check keeps a recreated handle from creating a second pool and advising a
            // second sink. Fill still runs on every handle creation.
            if (m_Pool == null && !DesignMode)
            {
                m_Pool = new DataManagerClass().PoolEntries;
                IConnectionPointContainer container = m_Pool as IConnectionPointContainer;
                if (container != null)
                {
                    Guid events = typeof(_IPoolEntriesEvents).GUID;
                    container.FindConnectionPoint(ref events, out m_ConnectionPoint);
                    if (m_ConnectionPoint != null)
                    {
                        m_ConnectionPoint.Advise(new PoolSink(this), out m_Cookie);
                    }
                }
            }
            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_ConnectionPoint != null)
            {
                m_ConnectionPoint.Unadvise(m_Cookie);
                m_ConnectionPoint = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>The pool changed: one refill for a burst of changes.</summary>
        private void PoolChanged()
        {
            if (m_FillPending)
            {
                return;
            }
            m_FillPending = true;
            RunOnTreeThread(Fill);
        }

        private void Fill()
        {
            // Cleared before the names are read, so a pool change that arrives while this fill
            // runs queues another fill instead of being dropped.
            m_FillPending = false;
            if (m_Pool == null || !IsHandleCreated)
            {
                return;
            }

            Array names;
            m_Pool.GetNames("*", PoolEntryType.Invalid, out names);
            // Falls back to "." when PathSeparator is null or empty.
            string separator = string.IsNullOrEmpty(PathSeparator) ? "." : PathSeparator;
            Refill(() =>
            {
                foreach (string name in names.Cast<string>().OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
                {
                    TreeNodeCollection level = Nodes;
                    TreeNode node = null;
                    foreach (string part in name.Split(new[] { separator }, StringSplitOptions.None))
                    {
                        // Nodes are reused by exact text match, so "A.B.C" and "A.B.D" share the A
                        // and B nodes. The match is case-sensitive even though the sort ignores
                        // case. Split always yields at least one part, so node is set after this
                        // loop.
                        node = level.Cast<TreeNode>().FirstOrDefault(n => n.Text == part) ?? level.Add(part);
                        level = node.Nodes;
                    }
                    // Only the last node of a name gets the Tag. An intermediate node that is not
                    // itself a name keeps a null Tag and shows no properties.
                    node.Tag = name;
                    node.ToolTipText = name;
                }
            });
        }

        protected override IDictionary<string, string> GetProperties(TreeNode node)
        {
            string name = node.Tag as string;
            // Also returns null when the entry was removed after the last fill.
            if (name == null || m_Pool == null || !m_Pool.EntryExists(name))
            {
                return null;
            }
            PoolEntry entry = m_Pool[name];
            IDataSrc source = entry.DataSource;
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties["Data source"] = name;
            properties["Entry type"] = entry.EntryType.ToString();
            if (source != null)
            {
                properties["Data type"] = source.DataType.ToString();
                properties["Y unit"] = source.YUnit;
                properties["X unit"] = source.XUnit;
            }
            return properties;
        }

        /// <summary>Receives the pool's Added and Removed events.</summary>
        private class PoolSink : _IPoolEntriesEvents
        {
            private readonly DataSourceExplorer m_Tree;

            internal PoolSink(DataSourceExplorer tree)
            {
                m_Tree = tree;
            }

            /// <summary>
            /// The Names argument is not used; any change leads to a full refill.
            /// </summary>
            public void Added(object Names)
            {
                m_Tree.PoolChanged();
            }

            public void Removed(object Names)
            {
                m_Tree.PoolChanged();
            }
        }
    }
}
