// Stand-in for the acquisition engine (Perception.ILO): enum of the kind of a mainframe notification.

namespace Perception.ILO.Engine
{
    public enum CtrlNfyType
    {
        ctrlNfyNone,
        ctrlNfyWarning,
        ctrlNfyError
    }
}
