/*
 * Lists the problem providers and their problems as a tree that is rebuilt in full whenever
 * something changes. Fill first detaches from every provider it subscribed to in the previous
 * fill. ProviderNode and AddChildProviders then walk the providers recursively, subscribing to
 * each one and recording it in m_Hooked. Provider events and mainframe connect or disconnect
 * events all just hand Fill to RunOnTreeThread, and Dispose detaches from both the providers and
 * the mainframes.
 */
namespace Perception.NavigatorTrees.ProblemTree
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using Perception.ILO.Engine;
    using Perception.Interfaces;

    /// <summary>
    /// The problems navigator: the problem providers of the acquisition system (the system itself when it
    /// provides problems, else each connected mainframe that owns providers) with their child providers and
    /// their problems, errors in red and warnings in dark orange. It is built again whenever a provider
    /// reports a problem added or removed or a new name, and when mainframes connect or disconnect.
    /// </summary>
    public class ProblemTree : NavigatorTree
    {
        /// <summary>
        /// Holds every provider subscribed during the current fill, so Unhook can detach them
        /// before a rebuild. Without it, each rebuild would add another subscription and one event
        /// would trigger several refills.
        /// </summary>
        private readonly List<IProblemProvider> m_Hooked = new List<IProblemProvider>();
        private CtrlAcquisitionSystem m_System;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The guard keeps a recreated handle from subscribing to the mainframe events twice.
            if (m_System == null && !DesignMode)
            {
                m_System = CtrlAcquisitionSystemFactory.Create();
                m_System.MainFrames.MainFrameConnected += MainFrames_Changed;
                m_System.MainFrames.MainFrameDisconnected += MainFrames_Changed;
            }
            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhook runs even when m_System is null, detaching any providers left from an
                // earlier fill.
                Unhook();
                if (m_System != null)
                {
                    m_System.MainFrames.MainFrameConnected -= MainFrames_Changed;
                    m_System.MainFrames.MainFrameDisconnected -= MainFrames_Changed;
                    m_System = null;
                }
            }
            base.Dispose(disposing);
        }

        private void MainFrames_Changed(object sender, CtrlMainFrame mainFrame)
        {
            RunOnTreeThread(Fill);
        }

        private void Provider_ProblemChanged(IProblemProvider provider, IProblem problem)
        {
            RunOnTreeThread(Fill);
        }

        private void Provider_NameChanged(IProblemProvider provider, string newName)
        {
            RunOnTreeThread(Fill);
        }

        private void Unhook()
        {
            foreach (IProblemProvider provider in m_Hooked)
            {
                provider.ProblemAdded -= Provider_ProblemChanged;
                provider.ProblemRemoved -= Provider_ProblemChanged;
                provider.AggregateProblemAdded -= Provider_ProblemChanged;
                provider.AggregateProblemRemoved -= Provider_ProblemChanged;
                provider.ProviderNameChanged -= Provider_NameChanged;
            }
            // Cleared so the next fill starts a fresh list.
            m_Hooked.Clear();
        }

        private void Fill()
        {
            if (m_System == null || !IsHandleCreated)
            {
                return;
            }

            // Must come before the rebuild, because ProviderNode subscribes again to every
            // provider it adds.
            Unhook();
            BeginUpdate();
            try
            {
                Nodes.Clear();
                // Nodes removed by Clear are also dropped from the selection.
                SelectedNodes.Clear();
                // When the system itself provides problems, it is the only root. Otherwise each
                // connected mainframe that owns providers gets a root node with no Tag, for which
                // GetProperties returns null.
                IProblemProvider system = m_System as IProblemProvider;
                if (system != null)
                {
                    Nodes.Add(ProviderNode(system));
                }
                else
                {
                    foreach (CtrlMainFrame mainFrame in m_System.MainFrames)
                    {
                        IProblemProviderOwner owner = mainFrame as IProblemProviderOwner;
                        if (owner != null)
                        {
                            TreeNode node = Nodes.Add(mainFrame.Name);
                            AddChildProviders(node, owner);
                            node.Expand();
                        }
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
            // Set after EndUpdate, so no node is active after a rebuild.
            ActiveNode = null;
        }

        private TreeNode ProviderNode(IProblemProvider provider)
        {
            m_Hooked.Add(provider);
            provider.ProblemAdded += Provider_ProblemChanged;
            provider.ProblemRemoved += Provider_ProblemChanged;
            provider.AggregateProblemAdded += Provider_ProblemChanged;
            provider.AggregateProblemRemoved += Provider_ProblemChanged;
            provider.ProviderNameChanged += Provider_NameChanged;

            // The bracketed count includes child providers; for example, provider P with an
            // aggregate count of 3 shows as "P (3)". With a count of 0, only the name is shown.
            TreeNode node = new TreeNode(provider.AggregateProblemCount > 0
                ? string.Format(CultureInfo.CurrentCulture, "{0} ({1})", provider.Name, provider.AggregateProblemCount)
                : provider.Name);
            node.Tag = provider;
            // Problems are fetched by 1-based index from 1 to ProblemCount, and null entries are
            // skipped.
            for (int i = 1; i <= provider.ProblemCount; i++)
            {
                IProblem problem = provider.Problem(i);
                if (problem == null)
                {
                    continue;
                }
                TreeNode problemNode = node.Nodes.Add(problem.ID.ToString());
                problemNode.Tag = problem;
                // IsError decides between red and dark orange; every problem that is not an error
                // counts as a warning.
                problemNode.ForeColor = problem.ID.IsError() ? Color.Red : Color.DarkOrange;
                problemNode.ToolTipText = problem.ID.IsError() ? "Error" : "Warning";
            }

            IProblemProviderOwner owner = provider as IProblemProviderOwner;
            if (owner != null)
            {
                AddChildProviders(node, owner);
            }
            // Only providers with problems, in themselves or below, start expanded.
            if (provider.AggregateProblemCount > 0)
            {
                node.Expand();
            }
            return node;
        }

        private void AddChildProviders(TreeNode node, IProblemProviderOwner owner)
        {
            // The owner fills the list it is given; null children are skipped.
            List<IProblemProvider> children = new List<IProblemProvider>();
            owner.GetChildProblemProviders(children);
            foreach (IProblemProvider child in children)
            {
                if (child != null)
                {
                    node.Nodes.Add(ProviderNode(child));
                }
            }
        }

        protected override IDictionary<string, string> GetProperties(TreeNode node)
        {
            IProblemProvider provider = node.Tag as IProblemProvider;
            IProblem problem = node.Tag as IProblem;
            Dictionary<string, string> properties = new Dictionary<string, string>();
            if (provider != null)
            {
                properties["Provider"] = provider.Name;
                properties["Type"] = provider.ProviderType.ToString();
                properties["Problems"] = provider.ProblemCount.ToString(CultureInfo.CurrentCulture);
                properties["Problems, with children"] = provider.AggregateProblemCount.ToString(CultureInfo.CurrentCulture);
            }
            else if (problem != null)
            {
                properties["Problem"] = problem.ID.ToString();
                properties["Severity"] = problem.ID.IsError() ? "Error" : "Warning";
            }
            else
            {
                return null;
            }
            return properties;
        }
    }
}
