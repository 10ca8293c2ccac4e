namespace Perception.Sheets
{
    /// <summary>
    /// A sheet the user may rename.
    /// </summary>
    public interface IRenamableSheet : ISheet
    {
    }
}
