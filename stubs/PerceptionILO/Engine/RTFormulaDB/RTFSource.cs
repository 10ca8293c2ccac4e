// Stand-in for the acquisition engine (Perception.ILO): a source real-time formulas can use: a channel of the
// mainframe (1-based recorder and channel index) or a formula result (channel index = the formula's top node).
namespace Perception.ILO.Engine
{
    public class RTFSource
    {
        public delegate void PrimaryColorChangedDelegate(object sender, uint primaryColor);

        public event PrimaryColorChangedDelegate PrimaryColorChanged;

        uint m_Color;

        internal RTFSource(string name, RTFSourceType type, int recorderIndex, int channelIndex, uint color)
        {
            Name = name;
            Type = type;
            RecorderIndex = recorderIndex;
            ChannelIndex = channelIndex;
            m_Color = color;
        }

        public string Name { get; }
        public RTFSourceType Type { get; }
        public int RecorderIndex { get; }
        public int ChannelIndex { get; }

        /// <summary>The trace colour (OLE RGB).</summary>
        public uint PrimaryColor
        {
            get => m_Color;
            internal set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                PrimaryColorChanged?.Invoke(this, value);
            }
        }
    }
}
