namespace Perception.Common
{
    using System;
    using System.Collections.Generic;
    using Perception.Common.EventArgs;

    /// <summary>
    /// Hands progress of a named job from whoever does the work (a sheet loading its settings) to
    /// whoever shows it (the workbench's load progress): Notify reaches the callbacks registered under
    /// the job's name; with none registered nothing happens.
    /// </summary>
    public static class ProgressNotifier
    {
        private static readonly Dictionary<string, ProgressNotifierDelegate> s_Callbacks = new Dictionary<string, ProgressNotifierDelegate>();

        public static void RegisterCallBack(string job, ProgressNotifierDelegate callback)
        {
            lock (s_Callbacks)
            {
                ProgressNotifierDelegate existing;
                s_Callbacks.TryGetValue(job, out existing);
                s_Callbacks[job] = (ProgressNotifierDelegate)Delegate.Combine(existing, callback);
            }
        }

        public static void UnregisterCallBack(string job, ProgressNotifierDelegate callback)
        {
            lock (s_Callbacks)
            {
                ProgressNotifierDelegate existing;
                if (s_Callbacks.TryGetValue(job, out existing))
                {
                    existing = (ProgressNotifierDelegate)Delegate.Remove(existing, callback);
                    if (existing == null)
                    {
                        s_Callbacks.Remove(job);
                    }
                    else
                    {
                        s_Callbacks[job] = existing;
                    }
                }
            }
        }

        public static void Notify(string job, ProgressNotifierEventArgs args)
        {
            ProgressNotifierDelegate callback;
            lock (s_Callbacks)
            {
                s_Callbacks.TryGetValue(job, out callback);
            }
            if (callback != null)
            {
                callback(job, args);
            }
        }
    }
}
