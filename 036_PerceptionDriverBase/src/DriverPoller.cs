/*
 * Runs a background thread that calls Poll on every registered client about once a second until
 * disposed. Registration and the poll loop share the client list under one lock, and each round
 * works on a copy, so clients can join or leave at any time. An exception from one client is
 * reported and the round goes on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Perception.Win32;

namespace Perception.Driver.Base
{
    /// <summary>
    /// The driver's poll thread: once a second it polls every registered client (the configuration
    /// monitor and the connected mainframes). A client that throws is logged and polled again next
    /// round.
    /// </summary>
    public class DriverPoller : IDisposable
    {
        const int PollIntervalInMs = 1000;

        readonly List<IPollClient> m_Clients = new List<IPollClient>();
        readonly ManualResetEvent m_Stop = new ManualResetEvent(false);
        readonly Thread m_Thread;

        public DriverPoller(IDriverThreadFactory factory)
        {
            m_Thread = factory.CreateThread(Run, "poll");
            m_Thread.Start();
        }

        public void RegisterClient(IPollClient client)
        {
            lock (m_Clients)
            {
                // Duplicates are ignored, so each client is polled at most once per round.
                if (!m_Clients.Contains(client))
                    m_Clients.Add(client);
            }
        }

        public void UnRegisterClient(IPollClient client)
        {
            lock (m_Clients)
            {
                m_Clients.Remove(client);
            }
        }

        void Run()
        {
            // WaitOne returns true once the stop event is set, which ends the loop. Otherwise it
            // times out after 1000 ms and a round runs.
            while (!m_Stop.WaitOne(PollIntervalInMs))
            {
                IPollClient[] clients;
                lock (m_Clients)
                {
                    // Because the round uses this snapshot, a client unregistered mid-round may
                    // still be polled once in that round.
                    clients = m_Clients.ToArray();
                }
                foreach (IPollClient client in clients)
                {
                    try
                    {
                        client.Poll();
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            }
        }

        public void Dispose()
        {
            m_Stop.Set();
            // If Dispose is called on the poll thread itself, such as from within a Poll, joining
            // would make that thread wait on itself forever.
            if (Thread.CurrentThread != m_Thread)
                m_Thread.Join();
        }
    }
}
