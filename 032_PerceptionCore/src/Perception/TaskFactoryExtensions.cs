namespace Perception
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs work in the multi-threaded apartment (thread-pool threads), where the engine's
    /// objects may be called from, e.g. from the UI thread (STA). In the root namespace, so that
    /// every part's classes find them on Task.Factory.
    /// </summary>
    public static class TaskFactoryExtensions
    {
        public static Task StartNewInMta(this TaskFactory factory, Action action)
        {
            return factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Runs the action after the previous task has ended (at once when there is none).
        /// </summary>
        public static Task StartNewInMta(this TaskFactory factory, Task previous, Action action)
        {
            if (previous == null)
            {
                return factory.StartNewInMta(action);
            }
            return previous.ContinueWith(t => action(), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Runs the action in the MTA and waits for it; on an MTA thread it runs directly.
        /// Exceptions reach the caller.
        /// </summary>
        public static void StartInMtaAndWait(this TaskFactory factory, Action action)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
                action();
                return;
            }
            factory.StartNewInMta(action).GetAwaiter().GetResult();
        }

        public static T StartInMtaAndReturnResult<T>(this TaskFactory factory, Func<T> function)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
                return function();
            }
            return factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).GetAwaiter().GetResult();
        }
    }
}
