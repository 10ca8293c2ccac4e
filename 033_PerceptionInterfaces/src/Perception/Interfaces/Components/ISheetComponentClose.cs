namespace Perception.Interfaces.Components
{
    /// <summary>
    /// A component that can be closed by the user.
    /// </summary>
    public interface ISheetComponentClose
    {
        bool CloseEnabled { get; set; }

        bool CloseVisible { get; set; }

        void Close();
    }
}
