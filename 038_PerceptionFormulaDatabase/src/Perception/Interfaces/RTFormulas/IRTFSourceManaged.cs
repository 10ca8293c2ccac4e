using Perception.ILO.Engine;

namespace Perception.Interfaces.RTFormulas
{
    public delegate void PrimaryColorChangedDelegate(object sender, uint primaryColor);

    /// <summary>
    /// A source of the formulas: a channel of the mainframe (1-based recorder and channel index) or
    /// a formula result (channel index: the formula's top node).
    /// </summary>
    public interface IRTFSourceManaged
    {
        event PrimaryColorChangedDelegate PrimaryColorChanged;

        string Name { get; }
        RTFSourceType Type { get; }
        int RecorderIndex { get; }
        int ChannelIndex { get; }
        /// <summary>The trace colour (OLE RGB).</summary>
        uint PrimaryColor { get; }
    }
}
