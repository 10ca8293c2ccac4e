/*
 * Builds STA worker threads that carry the creating thread's culture and UI culture and register
 * their name with percLib32 while the start delegate runs. The two factory methods differ only in
 * the name. The wrapper forwards a few Thread members and converts implicitly to Thread, so
 * callers can pass it wherever a Thread is expected.
 */
namespace Perception.Common
{
    using System.Globalization;
    using System.Threading;
    using Perception.Win32;

    /// <summary>
    /// A worker thread that may show windows: a single-threaded-apartment thread with the creating
    /// thread's cultures, known to the program's log by its name. It converts to the Thread it wraps.
    /// </summary>
    public sealed class PerceptionThread
    {
        private readonly Thread m_Thread;

        private PerceptionThread(ThreadStart start, string name)
        {
            // Both cultures are read here, on the thread that creates the wrapper rather than when
            // Start is later called, and are applied first inside the new thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            m_Thread = new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                percLib32.PERCRegisterThreadName(name);
                // The finally unregisters the name even when start throws.
                try
                {
                    start();
                }
                finally
                {
                    percLib32.PERCUnregisterThreadName();
                }
            });
            // The apartment state can only be set before Start, so it is fixed in the constructor.
            m_Thread.SetApartmentState(ApartmentState.STA);
            if (name != null)
            {
                m_Thread.Name = name;
            }
        }

        public static PerceptionThread CreateUIThread(ThreadStart start)
        {
            return new PerceptionThread(start, null);
        }

        public static PerceptionThread CreateUIThread(ThreadStart start, string name)
        {
            return new PerceptionThread(start, name);
        }

        public bool IsBackground
        {
            get { return m_Thread.IsBackground; }
            set { m_Thread.IsBackground = value; }
        }

        public ThreadPriority Priority
        {
            get { return m_Thread.Priority; }
            set { m_Thread.Priority = value; }
        }

        public bool IsAlive
        {
            get { return m_Thread.IsAlive; }
        }

        public void Start()
        {
            m_Thread.Start();
        }

        public void Join()
        {
            m_Thread.Join();
        }

        public static implicit operator Thread(PerceptionThread thread)
        {
            return thread == null ? null : thread.m_Thread;
        }
    }
}
