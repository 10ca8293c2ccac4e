/// <summary>
/// Immutable pair of source and destination strings, set only through the constructor.
/// </summary>
struct FileTransferInformation
{
    public FileTransferInformation( string source, string destination )
    {
        Source = source;
        Destination = destination;
    }

    public string Source { get; private set; }
    public string Destination { get; private set; }
}
