/*
 * Lets one process signal liveness to another through a named auto-reset event in the Global
 * namespace. The watched process calls Create and then Kick, which sets the event. The watcher
 * calls Open with a timeout and then calls Kicked, which consumes a pending signal and restarts a
 * stopwatch; it reports failure only after the timeout passes with no signal. Open succeeds only
 * when the event already exists, so the watched side must create it first.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace TALBEVIO.IntegratedSystem.Control
{
    public interface IWatchDog
    {
        void Kick();
    }

    public interface IWatchDogObserver
    {
        bool Kicked();
    }

    public abstract class WatchDog : IDisposable, IWatchDog, IWatchDogObserver
    {
        #region Constructors

        protected WatchDog()
        {
            // Timing starts at construction, so an observer's timeout counts from when it was
            // opened until the first signal.
            m_Stopwatch.Restart();
        }

        #endregion

        #region Non-Public Methods

        public static IWatchDog Create<T>() where T : WatchDog, new()
        {
            var wd = new T();
            // If this call creates the event it starts signalled, so the first Kicked sees a
            // signal before any Kick.
            var eventHandle = new EventWaitHandle(true, EventResetMode.AutoReset, @"Global\" + wd.Name);
            wd.m_eventHandle = eventHandle;
            return wd;
        }

        public static IWatchDogObserver Open<T>(int nTimeoutInSeconds) where T : WatchDog, new()
        {
            bool bConstructed;
            var wd = new T();
            EventWaitHandle eventHandle = new EventWaitHandle(true, EventResetMode.AutoReset, @"Global\" + wd.Name, out bConstructed);
            // A false bConstructed means the event already existed, made by the watched side; if
            // this call created it instead, there is nothing to observe and null is returned.
            if (bConstructed == false)
            {
                wd.m_eventHandle = eventHandle;
                wd.TimeoutInSeconds = nTimeoutInSeconds;

            }
            else
            {
                wd.Dispose();
                wd = null;
            }
            return wd;
        }
        #endregion

        #region Properties and Indexers

        public abstract string Name { get; }

        #endregion

        #region Private/Protected Fields

        private EventWaitHandle m_eventHandle;
        private const int c_nPollWaitTimeout = 10 * 1000;
        private Stopwatch m_Stopwatch = new Stopwatch();
        /// <summary>
        /// Starts true so a new observer passes until its timeout elapses.
        /// </summary>
        private bool m_bLastState = true;
        private int TimeoutInSeconds
        {
            get;
            set;
        }

        private int TimeoutInMilliSeconds {
            get
            {
                // Seconds times 1000, so 180 gives 180000.
                return TimeoutInSeconds*1000;
            }
        }

        #endregion

        #region IDisposable Members

        #region IDisposable Support

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // Runs only once, because disposedValue is set on the first call.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_eventHandle != null)
                        m_eventHandle.Dispose();
                    m_eventHandle = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion

        #region IWatchdog Members

        bool IWatchDogObserver.Kicked()
        {
            // The 10 ms wait consumes a pending signal because the event is auto-reset, so several
            // Kicks between two checks count as one. With 180 seconds, no signal for over 180000
            // ms turns the state false, and it stays false until the next signal.
            if (m_eventHandle.WaitOne(10))
            {
                m_Stopwatch.Restart();
                m_bLastState = true;
            }
            else
            {
                if (m_Stopwatch.ElapsedMilliseconds > TimeoutInMilliSeconds)
                    m_bLastState = false;
            }
            
            return m_bLastState;
        }

        void IWatchDog.Kick()
        {
            // Leaves the event signalled until one Kicked call consumes it.
            m_eventHandle.Set();
        }

        #endregion
    }
}
