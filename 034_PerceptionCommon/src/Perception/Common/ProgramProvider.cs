namespace Perception.Common
{
    using System.Threading;

    /// <summary>
    /// Holds the running program for the parts: the program sets Program at its start, the parts
    /// reach its managers, workbench and settings through it. SilentMode is set while the program runs
    /// remote-controlled batch work: no message box waits for a user then.
    /// </summary>
    public static class ProgramProvider
    {
        private static volatile bool s_bSilentMode;

        public static IProgram Program { get; set; }

        public static bool SilentMode
        {
            get { return s_bSilentMode; }
            set { s_bSilentMode = value; }
        }

        /// <summary>
        /// Gives the calling thread the program's user-interface culture.
        /// </summary>
        public static void UpdateThreadCulture()
        {
            IProgram program = Program;
            if (program != null && program.UICulture != null)
            {
                Thread.CurrentThread.CurrentUICulture = program.UICulture;
                Thread.CurrentThread.CurrentCulture = program.UICulture;
            }
        }
    }
}
