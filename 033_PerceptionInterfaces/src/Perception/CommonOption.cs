namespace Perception
{
    /// <summary>
    /// The common commands a sheet may offer (ICommon).
    /// </summary>
    public enum CommonOption
    {
        Default,
        Cut,
        Copy,
        Paste,
        CopyToFile,
        PasteFromFile,
        Print,
    }
}
