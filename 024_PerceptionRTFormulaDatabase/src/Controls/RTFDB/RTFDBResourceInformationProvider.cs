using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.RTFormulaDatabase;

namespace Perception.Controls.RTFDB
{
    /// <summary>
    /// The resources the real-time formula tables use on their mainframes: the CPU load that the
    /// engine reports with each node's deployment status, summed per place of deployment, for the
    /// status panel and the Power Wizard's deploy control; and a window with the details.
    /// </summary>
    public sealed class RTFDBResourceInformationProvider
    {
        static readonly RTFDBResourceInformationProvider s_Instance = new RTFDBResourceInformationProvider();

        /// <summary>Per table, per node: where it is deployed and its CPU load.</summary>
        readonly Dictionary<RTFormulas, Dictionary<int, KeyValuePair<int, double>>> m_NodeLoads =
            new Dictionary<RTFormulas, Dictionary<int, KeyValuePair<int, double>>>();

        Form m_Details;

        RTFDBResourceInformationProvider()
        {
        }

        public static RTFDBResourceInformationProvider Instance
        {
            get { return s_Instance; }
        }

        /// <summary>Raised when the resource usage of a table changed.</summary>
        public event EventHandler RTFDBResourceInformationChanged;

        /// <summary>
        /// The resource usage of every formula table of the connected mainframes; tables with no
        /// deployed node have an empty list.
        /// </summary>
        public ReadOnlyDictionary<RTFormulas, List<RTFDBResourceUsage>> GetList()
        {
            var list = new Dictionary<RTFormulas, List<RTFDBResourceUsage>>();
            foreach (var formulas in RTFormulasManager.Instance.GetFormulas())
            {
                Dictionary<int, KeyValuePair<int, double>> nodes;
                lock (m_NodeLoads)
                {
                    m_NodeLoads.TryGetValue(formulas, out nodes);
                    nodes = nodes == null ? new Dictionary<int, KeyValuePair<int, double>>() : new Dictionary<int, KeyValuePair<int, double>>(nodes);
                }
                // Nodes of formulas that were deleted since they were deployed no longer count.
                var deployed = formulas.GetRTFormulas();
                list[formulas] = nodes.Where(n => deployed.Any(f => f.ContainsNode(n.Key)))
                    .GroupBy(n => n.Value.Key, n => n.Value.Value)
                    .OrderBy(g => g.Key)
                    .Select(g => new RTFDBResourceUsage(FormatLocation(g.Key), g.Sum()))
                    .ToList();
            }
            return new ReadOnlyDictionary<RTFormulas, List<RTFDBResourceUsage>>(list);
        }

        /// <summary>Takes the CPU load that the engine reported for a node of the table.</summary>
        internal void SetNodeLoad(RTFormulas formulas, int nodeId, int deploymentLocation, double cpuLoad)
        {
            lock (m_NodeLoads)
            {
                Dictionary<int, KeyValuePair<int, double>> nodes;
                if (!m_NodeLoads.TryGetValue(formulas, out nodes))
                    m_NodeLoads.Add(formulas, nodes = new Dictionary<int, KeyValuePair<int, double>>());
                var load = new KeyValuePair<int, double>(deploymentLocation, cpuLoad);
                KeyValuePair<int, double> old;
                if (nodes.TryGetValue(nodeId, out old) && old.Equals(load))
                    return;
                nodes[nodeId] = load;
            }
            RTFDBResourceInformationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Forgets a table that is gone.</summary>
        internal void Remove(RTFormulas formulas)
        {
            bool removed;
            lock (m_NodeLoads)
                removed = m_NodeLoads.Remove(formulas);
            if (removed)
                RTFDBResourceInformationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Shows the details window, or brings it to the front when it is open.</summary>
        public void ShowOrActivateDetails(IWin32Window owner)
        {
            if (m_Details != null && !m_Details.IsDisposed)
            {
                m_Details.Activate();
                return;
            }

            var view = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            view.Columns.Add("Mainframe", 160);
            view.Columns.Add("Location", 120);
            view.Columns.Add("CPU load", 90, HorizontalAlignment.Right);
            m_Details = new Form
            {
                Text = "Real-time formula resources",
                ClientSize = new System.Drawing.Size(400, 220),
                StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false
            };
            m_Details.Controls.Add(view);

            EventHandler refresh = (s, e) => view.InvokeOnUI(() => Fill(view));
            RTFDBResourceInformationChanged += refresh;
            m_Details.FormClosed += (s, e) => RTFDBResourceInformationChanged -= refresh;
            Fill(view);
            m_Details.Show(owner);
        }

        void Fill(ListView view)
        {
            view.BeginUpdate();
            view.Items.Clear();
            foreach (var pair in GetList())
            {
                string mainframe = RTFormulasManager.Instance.GetMainframe(pair.Key)?.Name ?? pair.Key.MainFrame?.MainFrameName;
                foreach (var usage in pair.Value)
                    view.Items.Add(new ListViewItem(new[] { mainframe, usage.Location, usage.CPULoad.ToString("0.##", CultureInfo.CurrentCulture) + "%" }));
            }
            view.EndUpdate();
        }

        /// <summary>A negative location is the mainframe; otherwise its low byte is the recorder (0: A).</summary>
        static string FormatLocation(int location)
        {
            return location < 0 ? "Mainframe" : string.Format("Recorder {0}", (char)('A' + (location & 0xFF)));
        }
    }
}
