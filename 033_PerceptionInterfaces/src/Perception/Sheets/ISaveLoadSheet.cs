namespace Perception.Sheets
{
    /// <summary>
    /// A sheet whose configuration can be saved to and loaded from a file.
    /// </summary>
    public interface ISaveLoadSheet : ISheet
    {
        /// <summary>
        /// The file dialog filter of its configuration files.
        /// </summary>
        string Filter { get; }

        bool Save(string Location);

        bool Load(string Location);
    }
}
