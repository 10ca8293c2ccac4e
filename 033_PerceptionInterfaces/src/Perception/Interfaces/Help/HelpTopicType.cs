namespace Perception.Interfaces.Help
{
    /// <summary>
    /// The help topics of the program's controls.
    /// </summary>
    public enum HelpTopicType
    {
        StatusControl,
        QXDreamPortBackwardsCompatibility,
    }
}
