using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Perception.Win32;
using Perception.Win32.Extensions;

namespace TALBEVIO.IntegratedSystem.Control
{
    /// <summary>
    /// Only the copy under the ProgramData folder runs the UI. The installed copy refreshes that
    /// copy, launches it and exits, so Windows Installer can replace the installed file while the
    /// copy runs.
    /// </summary>
    class RealProcessSupport
    {
        /// <summary>
        /// Used both as the MSI component code for finding the installed file and as the name of
        /// the single-instance event.
        /// </summary>
        private const string c_szComponentCode = "{77D72379-6464-0282-BBAA-2B6F0E8172EA}";
        private static readonly string c_szIntegratedSystemFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SELDAVIK", "IntegratedSystem");

        // Hard coded guid for this process
        // Since we are checking to see if the SAME file is running twice, since
        // this process is also checking for being ALREADY run, it won't know which
        // version is running (well, it could, with slightly more brute force, but
        // let's go with the simpler method for now.
        //
        // If two different versions of the same file are run simultaneaously, only the
        // first will be running, the second one will fail.
        //
        // This only happens:
        // - Due an admin explicitly trying to run it twice, in which case it's failing
        // correctly
        // - Due to autorun at startup, AND due to a user running it at startup, which
        // is a fine, acceptable failure mode
        //

        #region Enums

        internal enum SOAResult
        {
            Started,
            Activated,
            Continue
        };

        #endregion

        #region Private/Protected Fields

        private static EventWaitHandle m_eventHandle;

        #endregion

        #region Non-Public Methods

        internal static SOAResult StartOrActivate(string[] args)
        {
            // We run our child process from ProgramData now
            if (IsIsolatedProcess)
            {
                // AlreadyRunning creates or opens m_eventHandle as a side effect, so Activate here
                // signals the instance that owns the event.
                if (AlreadyRunning)
                {
                    Activate();
                    return SOAResult.Activated;
                }
                return SOAResult.Continue;
            }

            // We are not the isolated process... so kick off the real one
            RunIsolated(args);
            return SOAResult.Started;
        }

        internal static void Activate()
        {
            if (m_eventHandle != null)
            {
                m_eventHandle.Set();
            }
        }

        /// <summary>
        /// This runs the program instance we run from a base location (ProgramData) so that
        /// we can be updated by Windows Installer
        /// </summary>
        private static void RunIsolated(string[] args)
        {
            // Run the other program
            var strArgs = string.Empty;
            // Arguments are joined unquoted, each preceded by a space: { "-autorun", "x" } gives "
            // -autorun x".
            for (var i = 0; i < args.Length; ++i)
            {
                strArgs = strArgs + " " + args[i];
            }

            Process.Start(RunPath, strArgs);
        }

        /// <summary>
        /// Refreshes the isolated copy from the installed version - the isolated instance itself skips this
        /// </summary>
        internal static bool UpdateProcess()
        {
            // Paths are upper-cased only for comparing because Windows paths are case-insensitive.
            var szShouldRunPath = RunPath.ToUpperInvariant();
            var szCurrentlyRunningPath = CurrentlyRunningPath.ToUpperInvariant();

            // We are the isolated process... so return false
            if (szShouldRunPath == szCurrentlyRunningPath)
                return false;

            var bUpdateRunPath = false;
            // If either file is missing, the copy is attempted without comparing versions.
            if (File.Exists(InstallPath) && File.Exists(RunPath))
            {
                // If the install path is a newer version, replace the file
                var fviInstallPath = FileVersionInfo.GetVersionInfo(InstallPath);
                var fviRunPath = FileVersionInfo.GetVersionInfo(RunPath);
                var lInstallVersion = SetupDI.SetupDiVersionStringToLong(fviInstallPath.FileVersion);
                var lCurrentVersion = SetupDI.SetupDiVersionStringToLong(fviRunPath.FileVersion);
                // Only a strictly newer installed version replaces the copy; an equal or older one
                // leaves it in place.
                if (lCurrentVersion < lInstallVersion)
                    bUpdateRunPath = true;
            }
            else
                bUpdateRunPath = true;

            if (bUpdateRunPath)
            {
                ReplaceFile(RunPath, InstallPath);
            }
            // true means this is not the isolated copy, whether or not the copy succeeded.
            return true;
        }

        /// <summary>
        /// Tries the direct overwrite first, creating the ProgramData folder if needed. Returns
        /// true on the first route that does not throw, and false if both throw.
        /// </summary>
        private static bool ReplaceFile(string strShouldRun, string strInstall)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strShouldRun));
                File.Copy(strInstall, strShouldRun, true);
                return true;
            }
            catch (Exception) {}

            try
            {
                // A copy beside the target, moved over it at the next reboot.
                var strDestination = strShouldRun + ".new";
                File.Copy(strInstall, strDestination, true);
                Kernel32.MoveFileEx(strDestination, strShouldRun, Kernel32.MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT|Kernel32.MoveFileFlags.MOVEFILE_REPLACE_EXISTING);
                return true;
            }
            catch (Exception)
            {}
            return false;
        }

        public static string CurrentlyRunningPath
        {
            get { return Assembly.GetExecutingAssembly().Location; }
        }

        /// <summary>
        /// Keeps the running executable's file name under the fixed folder, so the installed copy
        /// and the isolated copy share a name.
        /// </summary>
        public static string RunPath
        {
            get
            {
                string strExeName = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
                return Path.Combine(c_szIntegratedSystemFolder, strExeName);
            }
        }
        
        public static string InstallPath
        {
            get
            {
                return Msi.MsiGetComponentPath(Msi.MsiGetProductCode(RealProcessSupport.c_szComponentCode), RealProcessSupport.c_szComponentCode);
            }
        }
        
        internal static bool IsIsolatedProcess
        {
            get
            {
                var szShouldRunPath = RunPath.ToUpperInvariant();
                var szCurrentlyRunningPath = CurrentlyRunningPath.ToUpperInvariant();

                if (szShouldRunPath == szCurrentlyRunningPath)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// This getter has a side effect: it creates or opens the named auto-reset event and stores
        /// it in m_eventHandle. createdNew false means another process already holds the name.
        /// </summary>
        private static bool AlreadyRunning
        {
            get
            {
                // Try to open a well known resource, so that we can determine if we are already running
                bool bAlreadyCreated;
                m_eventHandle = new EventWaitHandle(false, EventResetMode.AutoReset, c_szComponentCode, out bAlreadyCreated);
                return (bAlreadyCreated == false);
            }
        }


        /// <summary>
        /// Waits at most 1 ms. A successful wait resets the auto-reset event, so each Activate is
        /// seen once. Returns false before AlreadyRunning has run.
        /// </summary>
        internal static bool Activated
        {
            get {
                var hSignal = m_eventHandle;
                if (hSignal == null)
                    return false;
                return hSignal.WaitOne(1);
            }
        }
        
        /// <summary>
        /// We need to start up on login to be available for the monitors that might run into trouble, so we will
        /// use a special command line to start in the background
        /// </summary>
        public static bool StartInBackground
        {
            get
            {
                // This is a case-insensitive substring match over the whole command line,
                // including the executable path.
                if (Environment.CommandLine.ToUpper().Contains("-AUTORUN"))
                    return true;
                return false;
            }
        }
        #endregion
    }
}
