/*
 * Grants full folder access named in command-line arguments, elevating first when needed. When the
 * process is not an administrator, it relaunches itself through RunElevated with the same
 * arguments and returns that run's success. The elevated run finds every /GRANT argument and takes
 * the path after the first colon. It then takes ownership of that path, resets its ACLs and grants
 * Everyone full inherited control, using the Windows takeown and icacls tools.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace Perception.Helpers
{
    class AccessGranter : ElevatedCommand
    {
        internal static bool ProcessGrantArgument()
        {
            return ProcessGrantArgument(System.Environment.GetCommandLineArgs());
        }

        static bool ProcessGrantArgument(string[] args)
        {
            if (!IsAdministrator())
            {

                return RunElevated(args);
            }

            // Pauses on a message box so a debugger can attach to the elevated copy before any
            // change is made.
            if (System.Array.Exists(args, a => a.ToUpperInvariant() == "/DEBUG"))
                MessageBox.Show("Attach debugger to process");

            var granted = GrantAccess(args);

            return granted;
        }

        static bool GrantAccess(string[] args)
        {
            bool granted = false;

            // Every matching argument is handled, and the result is true if at least one matched,
            // whatever each GrantAccess call returned.
            for (int n = 0; n < args.Length; n++)
            {
                if (args[n].ToUpperInvariant().Contains("/GRANT"))
                {
                    GrantAccess(args[n]);
                    granted = true;
                }
            }

            return granted;
        }

        private static bool RunCommandLineProcess(string command, string arguments)
        {
            var processStartInfo = new ProcessStartInfo(command, arguments);
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;

            Trace.WriteLine("Command " + processStartInfo.Arguments);

            var process = Process.Start(processStartInfo);

            // ReadToEnd blocks until the child closes its output, so output is drained while
            // waiting and the child cannot stall on a full pipe; the method returns true
            // regardless of exit code.
            while (!process.WaitForExit(100))
            {
                Trace.WriteLine(process.StandardOutput.ReadToEnd());
            }

            Trace.WriteLine(process.StandardOutput.ReadToEnd());

            return true;
        }

        static bool GrantAccess(string folderOrRegEntry)
        {
            // The path starts after the first colon: "/GRANT:C:\Data\" gives Splitter 6 and folder
            // "C:\Data\".
            int Splitter = folderOrRegEntry.IndexOf(':');
            if (Splitter > 0)
            {
                //Unprivileged user must be in administrators group for this !!!

                string folder = folderOrRegEntry.Substring(Splitter + 1);
                folder = folder.Replace("\"","");
                // A trailing backslash is doubled so it does not escape the closing quote added
                // below; "C:\Data\" is passed as "C:\Data\\".
                if (folder.EndsWith("\\"))
                    folder += "\\";

                RunCommandLineProcess(@"c:\windows\system32\takeown.exe", @" /F """ + folder + @""" /R /A /D Y");
                RunCommandLineProcess(@"c:\windows\system32\icacls.exe", @" """ + folder + @""" /reset /T /C");
                RunCommandLineProcess(@"c:\windows\system32\icacls.exe", @" """ + folder + @""" /grant ""Everyone"":(OI)(CI)(F) /T /C");
                return true;
            }

            Trace.WriteLine("No path found in argument");
            return false;
        }
    }
}
