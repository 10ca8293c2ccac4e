// Part of the Windows API stand-in: the record of the system actions that must not happen on this machine
// (reboot, moves scheduled for the next reboot, firewall rules). Each request is appended as one line to
// SystemActions.log in the folder that the environment variable PERCEPTION_WIN32_RECORDS names, else in
// <local application data>/Perception.Win32, and reported through Trace and on the standard error; the action
// itself is never done.
using System;
using System.Diagnostics;
using System.IO;

namespace Perception.Win32
{
    internal static class SystemActions
    {
        private static readonly object s_lock = new object();

        internal static string LogFile
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PERCEPTION_WIN32_RECORDS");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Perception.Win32");
                return Path.Combine(folder, "SystemActions.log");
            }
        }

        internal static void Record(string action)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} pid {1}: {2} (recorded, not done on this machine)",
                DateTime.Now, Process.GetCurrentProcess().Id, action);
            lock (s_lock)
            {
                string file = LogFile;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, line + Environment.NewLine);
            }
            Trace.TraceWarning(line);
            Console.Error.WriteLine(line);
        }
    }
}
