namespace Perception.Common
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Perception.Win32;

    /// <summary>
    /// Runs the program's main code so that an exception escaping it leaves a crash report in the
    /// diagnostics folder (Crash_yyyyMMdd_HHmmss.txt: the exception, the last user input) before it
    /// ends the program as usual.
    /// </summary>
    public static class ExceptionUtils
    {
        public static void ExecuteWithDump(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                WriteDump(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the crash report; the name of the file written, null when it could not be written.
        /// </summary>
        public static string WriteDump(Exception exception)
        {
            try
            {
                Directory.CreateDirectory(Folders.Diagnostics);
                string file = Path.Combine(Folders.Diagnostics, "Crash_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".txt");
                StringBuilder report = new StringBuilder();
                report.AppendLine("Time: " + DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
                report.AppendLine("Thread: " + percLib32.CurrentThreadName);
                if (!string.IsNullOrEmpty(Interceptor.LastInput))
                {
                    report.AppendLine("Last input: " + Interceptor.LastInput + " at " + Interceptor.LastInputTime.ToString("o", CultureInfo.InvariantCulture));
                }
                report.AppendLine();
                report.AppendLine(exception.ToString());
                File.WriteAllText(file, report.ToString());
                return file;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
