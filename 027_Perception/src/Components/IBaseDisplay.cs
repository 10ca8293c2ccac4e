using TimeDisplayLib;

namespace Perception.Components
{
    /// <summary>
    /// A display that follows a time display (spectral or XY): its layout, which names the linked
    /// time display.
    /// </summary>
    public interface IBaseDisplay : ISheetComponent
    {
        IBaseDisplayLayout Layout { get; }
    }

    /// <summary>
    /// The layout of an IBaseDisplay: the time display it follows, or null.
    /// </summary>
    public interface IBaseDisplayLayout
    {
        ITimeDisplay LinkedDisplay { get; set; }
    }
}
