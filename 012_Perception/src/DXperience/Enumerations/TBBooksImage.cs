namespace Perception.DXperience.Enumerations
{
    /// <summary>
    /// The images of the workbook commands (ImageManager keys).
    /// </summary>
    public enum TBBooksImage
    {
        Book_New,
        Book_Duplicate,
        Book_Delete,
    }
}
