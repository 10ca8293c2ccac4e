namespace Perception.Sheets
{
    /// <summary>
    /// A sheet the user may delete.
    /// </summary>
    public interface IRemovableSheet : ISheet
    {
    }
}
