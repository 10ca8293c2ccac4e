namespace Perception.EngineCommon.EventSubscribers.EventArgs
{
    /// <summary>
    /// An engine object (group, mainframe) has a new name.
    /// </summary>
    public class EngineComponentNameChangedEventArgs : System.EventArgs
    {
        public EngineComponentNameChangedEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
