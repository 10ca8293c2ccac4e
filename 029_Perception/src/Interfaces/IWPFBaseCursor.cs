namespace Perception.Interfaces
{
    /// <summary>
    /// A cursor of a spectral display as its linked cursor moves it.
    /// </summary>
    public interface IWPFBaseCursor
    {
        double Value { get; set; }
    }
}
