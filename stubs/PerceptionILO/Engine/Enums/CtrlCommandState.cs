// Stand-in for the acquisition engine (Perception.ILO): enum of the state of an asynchronous command.

namespace Perception.ILO.Engine
{
    public enum CtrlCommandState
    {
        comCmdPending,
        comCmdExecuting,
        comCmdExecuted
    }
}
