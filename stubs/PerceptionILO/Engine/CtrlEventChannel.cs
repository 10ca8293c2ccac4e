// Stand-in for the acquisition engine (Perception.ILO): the event (digital input) channel of a recorder.
namespace Perception.ILO.Engine
{
    public class CtrlEventChannel
    {
        internal CtrlEventChannel(CtrlRecorder recorder, int bits)
        {
            Recorder = recorder;
            EventBits = new CtrlEventBits();
            for (int i = 1; i <= bits; i++)
                EventBits.Add(new CtrlEventBit(this, i));
        }

        public CtrlRecorder Recorder { get; }
        public CtrlEventBits EventBits { get; }

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlEventChannelCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlEventChannelCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlEventChannelCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlEventChannelCapabilities>.Unregister(CapabilitiesUpdater);
    }
}
