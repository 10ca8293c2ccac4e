namespace Perception.Common
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Perception.ILO.Engine;
    using Perception.Sheets;
    using Perception.Win32;

    /// <summary>
    /// Decides whether an acquisition may start. Work that must not run beside an acquisition
    /// (exports, saving a copy, saving the workbench) blocks the start with a reason until it unblocks;
    /// the sheets registered as start clients are asked before each start (PreStart): Continue lets it
    /// go on, Message and SC_RESTRICTED stop it. StatusDescription tells why the start is blocked
    /// (empty when it is not).
    /// </summary>
    public sealed class StartManager
    {
        private static readonly StartManager s_Instance = new StartManager();
        private readonly object m_Lock = new object();
        private readonly List<KeyValuePair<object, string>> m_Blocks = new List<KeyValuePair<object, string>>();
        private readonly List<IStartClient> m_Clients = new List<IStartClient>();
        private string m_strStatusDescription = string.Empty;

        private StartManager()
        {
        }

        public event StringEventHandler StatusDescriptionChanged;

        public static StartManager Instance
        {
            get { return s_Instance; }
        }

        public string StatusDescription
        {
            get
            {
                lock (m_Lock)
                {
                    return m_strStatusDescription;
                }
            }
        }

        public void RegisterClient(IStartClient client)
        {
            lock (m_Lock)
            {
                if (client != null && !m_Clients.Contains(client))
                {
                    m_Clients.Add(client);
                }
            }
        }

        public void UnregisterClient(IStartClient client)
        {
            lock (m_Lock)
            {
                m_Clients.Remove(client);
            }
        }

        /// <summary>
        /// Blocks the start for token until Unblock(token); reason says why.
        /// </summary>
        public void Block(object token, string reason)
        {
            lock (m_Lock)
            {
                m_Blocks.Add(new KeyValuePair<object, string>(token, reason ?? string.Empty));
            }
            UpdateStatusDescription();
        }

        /// <summary>
        /// Ends the newest block of token.
        /// </summary>
        public void Unblock(object token)
        {
            lock (m_Lock)
            {
                int index = m_Blocks.FindLastIndex(block => ReferenceEquals(block.Key, token));
                if (index >= 0)
                {
                    m_Blocks.RemoveAt(index);
                }
            }
            UpdateStatusDescription();
        }

        /// <summary>
        /// Starts the group's acquisition (all recorders when group is null) unless the start is
        /// blocked or a start client stops it; the user is told why (the clients tell their own
        /// reasons). errorInfo: why it did not start; job: the engine's command when it started.
        /// </summary>
        public bool Start(IWin32Window owner, CtrlGroup group, out string errorInfo, out CtrlAsyncCommand job)
        {
            job = null;
            errorInfo = StatusDescription;
            if (!string.IsNullOrEmpty(errorInfo))
            {
                PerceptionMessageBox.Show(owner, errorInfo, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning);
                return false;
            }

            IStartClient[] clients;
            lock (m_Lock)
            {
                clients = m_Clients.ToArray();
            }
            foreach (IStartClient client in clients)
            {
                string details;
                StartCondition condition = client.PreStart(owner, out details);
                if (condition == StartCondition.Continue)
                {
                    continue;
                }
                errorInfo = details;
                if (condition == StartCondition.Message && !string.IsNullOrEmpty(details))
                {
                    PerceptionMessageBox.Show(owner, details, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Information);
                }
                percLib32.PERC_LOG("Acquisition start stopped by a sheet: " + details, percLib32.PercLogCategory.Information);
                return false;
            }

            job = (group ?? CtrlAcquisitionSystemFactory.Create().Groups.GroupAll).Run();
            return true;
        }

        private void UpdateStatusDescription()
        {
            string description;
            lock (m_Lock)
            {
                description = m_Blocks.Count == 0 ? string.Empty : m_Blocks[m_Blocks.Count - 1].Value;
                if (description == m_strStatusDescription)
                {
                    return;
                }
                m_strStatusDescription = description;
            }
            StringEventHandler handler = StatusDescriptionChanged;
            if (handler != null)
            {
                handler(description);
            }
        }
    }
}
