namespace Perception
{
    /// <summary>
    /// The program's user mode. The workbench stores it by name (Options/UserMode), the settings
    /// and script actions by number: keep names and numbers stable.
    /// </summary>
    public enum UserMode
    {
        /// <summary>Operator mode: the setup is used, not changed.</summary>
        User = 0,

        /// <summary>Full setup mode; the engine runs as designer.</summary>
        Advanced = 1,

        /// <summary>Recordings are reviewed; no hardware.</summary>
        Review = 2,

        /// <summary>Simulated hardware; the engine runs as designer.</summary>
        Simulator = 3,

        Demo = 4,

        /// <summary>No licence for hardware control.</summary>
        FreeMode = 5,

        /// <summary>The program runs embedded on a mainframe.</summary>
        Genesis3i = 6,

        /// <summary>Acquisition settings are not loaded from a workbench.</summary>
        Viewer = 7,

        /// <summary>The definer edits restrictions.</summary>
        DefinerConfiguration = 8,

        Technician = 9,

        OpenEnviroment = 10,
    }
}
