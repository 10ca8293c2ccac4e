namespace Perception.Common
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    /// <summary>
    /// Frees memory after large jobs (closing a workbench, loading a recording): CollectNow at once,
    /// CollectOnIdle when the user interface next has nothing to do (Init hooks the program's idle
    /// event), CollectNowAndDoEvents while keeping the windows responsive.
    /// </summary>
    public static class GCSupport
    {
        private static volatile bool s_bCollectPending;
        private static bool s_bInitialized;

        /// <summary>
        /// Called on the program's UI thread at its start.
        /// </summary>
        public static void Init()
        {
            if (s_bInitialized)
            {
                return;
            }
            s_bInitialized = true;
            Application.Idle += Application_Idle;
        }

        public static void CollectNow()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Collects on the next idle moment of the user interface (at once without Init).
        /// </summary>
        public static void CollectOnIdle()
        {
            if (!s_bInitialized)
            {
                CollectNow();
                return;
            }
            s_bCollectPending = true;
        }

        /// <summary>
        /// Collects and lets the windows handle their messages while the finalizers run, for at most
        /// timeoutMilliseconds.
        /// </summary>
        public static void CollectNowAndDoEvents(int timeoutMilliseconds)
        {
            GC.Collect();
            Stopwatch watch = Stopwatch.StartNew();
            System.Threading.Tasks.Task finalizers = System.Threading.Tasks.Task.Run(() => GC.WaitForPendingFinalizers());
            while (!finalizers.Wait(10) && watch.ElapsedMilliseconds < timeoutMilliseconds)
            {
                Application.DoEvents();
            }
            GC.Collect();
        }

        private static void Application_Idle(object sender, System.EventArgs e)
        {
            if (s_bCollectPending)
            {
                s_bCollectPending = false;
                CollectNow();
            }
        }
    }
}
