using System;
using System.Windows.Forms;

namespace TALBEVIO.IntegratedSystem.Control
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] Args)
        {
            // The ProgramData copy is refreshed from the installed file before deciding which copy
            // runs; when this is the isolated copy, the refresh is skipped.
            RealProcessSupport.UpdateProcess();
            var eResult = RealProcessSupport.StartOrActivate(Args);
            // Started means the isolated copy was launched, Activated means a running instance was
            // signalled; in both cases this process ends.
            if (eResult != RealProcessSupport.SOAResult.Continue)
                return;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // If we are a background process because we were run at startup, don't bring the UI up automatically.
            // If the user wants to interact with us, they can re-run us.
            if (!RealProcessSupport.StartInBackground)
                RealProcessSupport.Activate();
            Application.Run(new MainForm());
        }

        static bool PerformUpgrade()
        {
            return true;
        }
    }
}
