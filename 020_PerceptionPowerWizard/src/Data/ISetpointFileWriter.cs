namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// An interface for classes that can write away Power Wizard setpoints.
    /// </summary>
    internal interface ISetpointFileWriter
    {
        /// <summary>
        /// Gets the file name that the setpoints are written to.
        /// </summary>
        string FileName { get; }
    }
}
