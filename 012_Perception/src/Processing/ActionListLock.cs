using System;
using System.Threading;

namespace Perception.Processing
{
    /// <summary>
    /// Holds the lock of an action list for the time of a using block.
    /// </summary>
    public sealed class ActionListLock : IDisposable
    {
        private readonly ActionList m_List;

        public ActionListLock(ActionList list)
        {
            m_List = list;
            Monitor.Enter(m_List.SyncRoot);
        }

        public void Dispose()
        {
            Monitor.Exit(m_List.SyncRoot);
        }
    }
}
