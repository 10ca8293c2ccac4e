namespace Perception.Controls.Help
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Perception.Interfaces.Help;

    /// <summary>
    /// Opens the program's documentation from the Help folder beside the program: the manual
    /// (PerceptionManual.pdf), a topic's own document (named after the topic) when there is one,
    /// and the CT cabling document. Help is available when the manual is there.
    /// </summary>
    public static class PerceptionHelp
    {
        private const string c_Manual = "PerceptionManual.pdf";
        private const string c_CTCabling = "CTCabling.pdf";

        private static string HelpFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help"); }
        }

        public static bool IsHelpAvailable
        {
            get { return File.Exists(Path.Combine(HelpFolder, c_Manual)); }
        }

        /// <summary>
        /// Opens the document of the topic the caller shows, or the manual when the topic has none
        /// (or no topic is given).
        /// </summary>
        public static void OpenPerceptionManual(IPerceptionHelp help)
        {
            if (help != null)
            {
                string topic = Path.Combine(HelpFolder, help.HelpTopic + ".pdf");
                if (File.Exists(topic))
                {
                    Open(topic);
                    return;
                }
            }
            Open(Path.Combine(HelpFolder, c_Manual));
        }

        public static void OpenCTcablingDocument()
        {
            Open(Path.Combine(HelpFolder, c_CTCabling));
        }

        private static void Open(string file)
        {
            if (!File.Exists(file))
            {
                Trace.TraceWarning("Help document {0} is missing", file);
                return;
            }
            Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
        }
    }
}
