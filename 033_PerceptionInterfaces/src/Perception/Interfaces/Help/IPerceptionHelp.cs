namespace Perception.Interfaces.Help
{
    /// <summary>
    /// A control that has a help topic.
    /// </summary>
    public interface IPerceptionHelp
    {
        HelpTopicType HelpTopic { get; }
    }
}
