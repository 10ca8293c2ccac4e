namespace Perception.Core.FileSystem
{
    /// <summary>
    /// What a file name is built from (e.g. a recording): its name, its trigger number, and the
    /// replacement of the placeholders it knows in a formatted name.
    /// </summary>
    public interface IFileNameBuildInfo
    {
        string RecordingName { get; }

        int TriggerNumber { get; }

        /// <summary>
        /// The formatted text with this source's placeholders replaced.
        /// </summary>
        string ReplacePlaceHolders(string formatted);
    }
}
