/*
 * Pairs each connection's start and finish under a counter-based id and reports them through the
 * Connection events. Disconnection and group-change phases carry IntPtr.Zero because they belong
 * to no connection. A finish report needs a start report before it to carry a real id.
 */
namespace Perception.EngineCommon
{
    using System;
    using Perception.EngineCommon.CustomEventArgs;

    /// <summary>
    /// Marks the phases of the hardware's connection (connecting while a workbench loads,
    /// disconnecting, changing the groups) in the connection log: each phase's start and end are
    /// reported through Connection, the connection's start and end under one id.
    /// </summary>
    public static class ConnectionTracer
    {
        private const string c_Name = "Engine";
        private static readonly object s_Lock = new object();
        /// <summary>
        /// Id of the connection begun last and not yet finished; IntPtr.Zero while none is open.
        /// </summary>
        private static IntPtr s_ConnectionId = IntPtr.Zero;
        private static int s_NextId;

        public static void FireConnectionStartedEvent(object sender)
        {
            IntPtr id;
            lock (s_Lock)
            {
                // Ids count up from 1: the first start gets 1, the next gets 2, and a later finish
                // reports the newest one.
                s_ConnectionId = id = new IntPtr(++s_NextId);
            }
            Progress(sender, id, "Connection started.");
        }

        public static void FireConnectionFinishedEvent(object sender)
        {
            IntPtr id;
            lock (s_Lock)
            {
                // Reading and clearing under one lock means a second finish without a new start
                // reports IntPtr.Zero.
                id = s_ConnectionId;
                s_ConnectionId = IntPtr.Zero;
            }
            Connection.FireConnectionFinished(sender, new ConnectionFinishedEventArgs(id, ActionResult.Success, c_Name));
        }

        public static void FireDisconnectionStartedEvent(object sender)
        {
            Progress(sender, IntPtr.Zero, "Disconnection started.");
        }

        public static void FireDisconnectionFinishedEvent(object sender)
        {
            Progress(sender, IntPtr.Zero, "Disconnection finished.");
        }

        public static void FireGroupChangeStartedEvent(object sender)
        {
            Progress(sender, IntPtr.Zero, "Group change started.");
        }

        public static void FireGroupChangeFinishedEvent(object sender)
        {
            Progress(sender, IntPtr.Zero, "Group change finished.");
        }

        private static void Progress(object sender, IntPtr id, string action)
        {
            // The same text goes in as both the invariant and the user-language action, and every
            // step is reported as Success.
            Connection.FireConnectionProgress(sender, new ConnectionProgressEventArgs(id, ActionResult.Success, action, action, c_Name));
        }
    }
}
