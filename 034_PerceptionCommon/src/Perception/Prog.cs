namespace Perception
{
    /// <summary>
    /// The programs a licence key knows; the numbers are odd, from Perception = 1 on.
    /// </summary>
    public enum Prog
    {
        Perception = 1,
        PerceptionExports = 3,
        TeamProView = 5,
        DataViewer = 7,
        DemoProgrammer = 9,
        VisionNet = 11,
        PerceptionExtended = 13,
        GEN3t = 15,
        DSPAcquisitionBoard = 17,
        EngineeringTooling = 19,
        Calibration = 21
    }
}
