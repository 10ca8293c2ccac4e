namespace Perception.Components
{
    /// <summary>
    /// A component that goes into a report.
    /// </summary>
    public interface IOfficeObject
    {
        OfficeObjectType Type { get; }
    }
}
