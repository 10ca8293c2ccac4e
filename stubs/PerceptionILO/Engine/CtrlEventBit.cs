// Stand-in for the acquisition engine (Perception.ILO): one bit of an event channel.
namespace Perception.ILO.Engine
{
    public class CtrlEventBit
    {
        internal CtrlEventBit(CtrlEventChannel channel, int number)
        {
            EventChannel = channel;
            Number = number;
        }

        public CtrlEventChannel EventChannel { get; }

        /// <summary>The 1-based bit number.</summary>
        internal int Number { get; }

        public bool Enabled { get; set; } = true;

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlEventBitCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlEventBitCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlEventBitCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlEventBitCapabilities>.Unregister(CapabilitiesUpdater);
    }
}
