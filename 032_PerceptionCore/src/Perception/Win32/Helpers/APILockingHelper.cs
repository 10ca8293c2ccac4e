namespace Perception.Win32.Helpers
{
    using System;
    using System.Threading;

    /// <summary>
    /// One lock for every call into the device API. `using (APILockingHelper.Lock) { ... }` holds
    /// it for the block; the thread that holds it may take it again (a call that calls another
    /// locked call), other threads wait.
    /// </summary>
    public static class APILockingHelper
    {
        private static readonly object s_apiLock = new object();

        /// <summary>
        /// Takes the lock; disposing the returned object gives it back.
        /// </summary>
        public static IDisposable Lock
        {
            get
            {
                Monitor.Enter(s_apiLock);
                return new Releaser();
            }
        }

        private sealed class Releaser : IDisposable
        {
            private int m_released;

            public void Dispose()
            {
                if (Interlocked.Exchange(ref m_released, 1) == 0)
                {
                    Monitor.Exit(s_apiLock);
                }
            }
        }
    }
}
