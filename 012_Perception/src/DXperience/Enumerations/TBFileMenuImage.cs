namespace Perception.DXperience.Enumerations
{
    /// <summary>
    /// The images of the File menu and tool bar (ImageManager keys).
    /// </summary>
    public enum TBFileMenuImage
    {
        File_New,
        File_Load,
        File_Open,
        File_Save,
        File_SaveAs,
        File_Revert,
        File_Archives,
        File_LoadRecording,
    }
}
