// Stand-in for the acquisition engine (Perception.ILO): a CAN channel of a recorder; the simulated recorders
// have none.
namespace Perception.ILO.Engine
{
    public class CtrlCANChannel
    {
        internal CtrlCANChannel(CtrlRecorder recorder, string name)
        {
            Recorder = recorder;
            Name = name;
        }

        public CtrlRecorder Recorder { get; }
        public string Name { get; }
    }
}
