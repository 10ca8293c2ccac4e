namespace Perception.Sheets
{
    /// <summary>
    /// A sheet the Manage Sheets dialog does not list.
    /// </summary>
    public interface INotManageableSheet : ISheet
    {
    }
}
