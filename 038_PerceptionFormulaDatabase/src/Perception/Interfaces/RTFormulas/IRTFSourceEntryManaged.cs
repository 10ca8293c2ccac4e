namespace Perception.Interfaces.RTFormulas
{
    public delegate void SourceChangedDelegate(object sender);
    public delegate void EntryRenamedDelegate(object sender, string newName);

    /// <summary>
    /// One name of the formula sources and the source it stands for (none while undefined).
    /// </summary>
    public interface IRTFSourceEntryManaged
    {
        event SourceChangedDelegate SourceChanged;
        event EntryRenamedDelegate EntryRenamed;

        string Name { get; }
        IRTFSourceManaged Source { get; }

        void RemoveSource(IRTFSourceManaged source);
        void Rename(string newName, out IRTFSourceEntryManaged newEntry);
    }
}
