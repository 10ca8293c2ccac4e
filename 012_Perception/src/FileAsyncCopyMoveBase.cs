using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Perception
{
    /// <summary>
    /// Copies or moves files on a worker thread (the file copy and move script actions). The caller
    /// may wait for it, with or without a timeout in milliseconds; a file that fails is logged and
    /// listed in Errors, and the others go on.
    /// </summary>
    internal abstract class FileAsyncCopyMoveBase : IDisposable
    {
        private readonly FileTransferInformation[] m_Transfers;
        private Thread m_Thread;
        private readonly List<string> m_Errors = new List<string>();

        protected FileAsyncCopyMoveBase(FileTransferInformation[] transfers, IWin32Window owner)
        {
            m_Transfers = transfers ?? new FileTransferInformation[0];
            Owner = owner;
        }

        protected IWin32Window Owner { get; private set; }

        /// <summary>True while the worker runs.</summary>
        public bool ThreadBusy { get { return m_Thread != null && m_Thread.IsAlive; } }

        /// <summary>The files that failed, with the reason.</summary>
        public string[] Errors { get { lock (m_Errors) return m_Errors.ToArray(); } }

        /// <summary>Transfers one file.</summary>
        protected abstract void Transfer(string source, string destination);

        /// <summary>
        /// Starts the worker; with wait, returns when it has finished, or false when the timeout
        /// (used only with useTimeout) ran out first.
        /// </summary>
        public bool StartAsync(bool wait, bool useTimeout, int timeout)
        {
            m_Thread = new Thread(Run) { Name = GetType().Name, IsBackground = true };
            m_Thread.Start();
            if (!wait) return true;
            if (useTimeout) return m_Thread.Join(Math.Max(0, timeout));
            m_Thread.Join();
            return true;
        }

        private void Run()
        {
            foreach (FileTransferInformation transfer in m_Transfers)
            {
                try
                {
                    Transfer(transfer.Source, transfer.Destination);
                }
                catch (Exception e)
                {
                    Trace.TraceError("{0} '{1}' -> '{2}': {3}", GetType().Name, transfer.Source, transfer.Destination, e.Message);
                    lock (m_Errors) m_Errors.Add(transfer.Source + ": " + e.Message);
                }
            }
        }

        public void Dispose()
        {
            m_Thread = null;
        }
    }
}
