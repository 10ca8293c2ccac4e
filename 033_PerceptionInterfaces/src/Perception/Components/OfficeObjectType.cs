namespace Perception.Components
{
    /// <summary>
    /// How a component goes into a report.
    /// </summary>
    public enum OfficeObjectType
    {
        Image,
    }
}
