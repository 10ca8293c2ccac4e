namespace Perception
{
    /// <summary>
    /// Switches of the program's command line that change how the main window presents itself.
    /// </summary>
    internal static class CommandLineSupport
    {
        /// <summary>
        /// /HideVersion: the window title leaves out the program's version.
        /// </summary>
        public static bool HideVersionNumber
        {
            get { return Program.IsParameterPresent("/HideVersion", false); }
        }
    }
}
