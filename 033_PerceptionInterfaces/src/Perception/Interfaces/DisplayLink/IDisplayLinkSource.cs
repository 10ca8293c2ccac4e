namespace Perception.Interfaces.DisplayLink
{
    /// <summary>
    /// A display other displays can link their time to.
    /// </summary>
    public interface IDisplayLinkSource
    {
        string Name { get; }
    }
}
