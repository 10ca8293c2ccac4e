namespace Perception.Common
{
    /// <summary>
    /// The program's data folders (CommonApplicationData, Diagnostics) under the name the parts
    /// use; the names are built by Perception.Core's Folders.
    /// </summary>
    public class Folders : Core.FileSystem.Folders
    {
        protected Folders()
        {
        }
    }
}
