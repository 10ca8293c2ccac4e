/*
 * Base helpers for commands that need administrator rights: a role check of the current Windows
 * identity and an elevated relaunch of this executable.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;

namespace Perception.Helpers
{
    class ElevatedCommand
    {
        internal static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Relaunches the current executable with the "runas" verb, wrapping each argument in
        /// quotes; it waits for that process to exit and returns true only for exit code 0.
        /// </summary>
        internal static bool RunElevated(string[] args)
        {
            string filename = Process.GetCurrentProcess().MainModule.FileName;

            string commandLine_arguments = string.Empty;
            for (int n = 0; n < args.Length; n++)
            {
                commandLine_arguments += " \"" + args[n] + "\"";
            }
            commandLine_arguments = commandLine_arguments.Trim();
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(filename, commandLine_arguments) { Verb = "runas" }))
                {
                    // Process.Start can return null when no new process is started, which is
                    // treated as failure.
                    if (process == null)
                        return false;
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Win32Exception)
            {
                // Starting with runas throws Win32Exception when elevation is refused, for example
                // when the user declines the consent prompt, and that counts as failure.
                return false;
            }
        }
    }
}
