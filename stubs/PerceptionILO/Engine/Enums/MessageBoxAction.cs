// Stand-in for the acquisition engine (Perception.ILO): enum of the messages the engine asks the program to show.

namespace Perception.ILO.Engine
{
    public enum MessageBoxAction
    {
        Sample_Width,
        UnsupportedMainframe,
        ILO_QX_MESSAGEBOXACTION_SHOW_UNSUPPORTED
    }
}
