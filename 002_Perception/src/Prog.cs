namespace Perception
{
    /// <summary>
    /// An enumeration of all different Perception Programs
    /// </summary>
    enum Prog
    {
        /// <summary>
        /// Program ids are odd, stepping by two from 1; deprecated entries keep their numbers, so
        /// 3, 5 and 11 stay taken.
        /// </summary>
        Perception = 1,
        PerceptionExports = 3,              // DEPRECATED - Perception Exports
        TeamProView = 5,                    // DEPRECATED - Team Pro View - Formally TPC.View
        DataViewer = 7,                     // Perception Data Viewer
        DemoProgrammer = 9,                 // Perception Demo Programmer
        VisionNet = 11,                     // DEPRECATED - Vision Net
        PerceptionExtended = 13,            // Perception extended programs (STLWin, CSIWin, etc...)
        GEN3t = 15,                         // GEN3t
        DSPAcquisitionBoard = 17,           // HASPBoards that only acquire raw data
        EngineeringTooling = 19,            // EngineeringTooling - Perception 2016
        Calibration = 21,                   // Static Calibration Tool
    }
}
