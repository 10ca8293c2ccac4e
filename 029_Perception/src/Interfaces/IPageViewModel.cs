namespace Perception.Interfaces
{
    /// <summary>
    /// A page of a spectral display as its page list shows it.
    /// </summary>
    public interface IPageViewModel
    {
        string Name { get; }

        IWPFBasePage Page { get; }
    }
}
