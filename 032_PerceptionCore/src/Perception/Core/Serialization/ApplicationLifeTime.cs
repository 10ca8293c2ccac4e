namespace Perception.Core.Serialization
{
    using System;
    using System.Threading;

    /// <summary>
    /// ApplicationExit is raised once when the program ends: when the WinForms application
    /// exits, or else when the process ends.
    /// </summary>
    public static class ApplicationLifeTime
    {
        private static int s_raised;

        static ApplicationLifeTime()
        {
            System.Windows.Forms.Application.ApplicationExit += (sender, e) => Raise(sender, e);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Raise(sender, e);
        }

        public static event EventHandler ApplicationExit;

        private static void Raise(object sender, EventArgs e)
        {
            if (Interlocked.Exchange(ref s_raised, 1) == 0)
            {
                ApplicationExit?.Invoke(sender, e);
            }
        }
    }
}
