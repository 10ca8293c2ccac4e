// Stand-in for the acquisition engine (Perception.ILO): the settings of an external input (trigger in, start).
namespace Perception.ILO.Engine.Interfaces
{
    public struct ExternalInput
    {
        public ExternalInput(CtrlDirection direction, CtrlDebounceFilterTime debounceTime, CtrlExternalInputBehavior behavior)
        {
            Direction = direction;
            DebounceTime = debounceTime;
            Behavior = behavior;
        }

        public CtrlDirection Direction { get; }
        public CtrlDebounceFilterTime DebounceTime { get; }
        public CtrlExternalInputBehavior Behavior { get; }
    }
}
