namespace Perception.Core.ExtensionMethods
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Runs code on a control's UI thread: InvokeOnUI waits for it, QueueOnUI does not. On the UI
    /// thread itself the code runs at once. Initialize, called on the program's UI thread at the
    /// start, lets calls from other threads reach that thread even for a control whose window is
    /// not created yet. Nothing runs for a disposed control.
    /// </summary>
    public static class UIInvokers
    {
        private static SynchronizationContext s_uiContext;
        private static int s_uiThreadId = -1;

        /// <summary>
        /// Remembers the calling thread as the UI thread.
        /// </summary>
        public static void Initialize()
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            }
            s_uiContext = SynchronizationContext.Current;
            s_uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void InvokeOnUI(this Control control, Action action)
        {
            if (action == null || control == null || control.IsDisposed)
            {
                return;
            }
            if (control.IsHandleCreated)
            {
                if (control.InvokeRequired)
                {
                    control.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            else if (IsOtherThread())
            {
                s_uiContext.Send(state => action(), null);
            }
            else
            {
                action();
            }
        }

        public static void QueueOnUI(this Control control, Action action)
        {
            if (action == null || control == null || control.IsDisposed)
            {
                return;
            }
            if (control.IsHandleCreated)
            {
                control.BeginInvoke(action);
            }
            else if (s_uiContext != null)
            {
                s_uiContext.Post(state => action(), null);
            }
            else
            {
                action();
            }
        }

        private static bool IsOtherThread()
        {
            return s_uiContext != null && Thread.CurrentThread.ManagedThreadId != s_uiThreadId;
        }
    }
}
