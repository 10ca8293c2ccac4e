// Stand-in for the acquisition engine (Perception.ILO): enum of the state of the system sequencer.

namespace Perception.ILO.Engine
{
    public enum SequencerStatus
    {
        CtrlSysSeqStatus_NotPresent,
        CtrlSysSeqStatus_Ready,
        CtrlSysSeqStatus_Busy
    }
}
