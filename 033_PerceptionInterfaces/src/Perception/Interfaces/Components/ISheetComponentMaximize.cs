namespace Perception.Interfaces.Components
{
    /// <summary>
    /// A component that can fill its sheet.
    /// </summary>
    public interface ISheetComponentMaximize
    {
        bool MaximizeEnabled { get; set; }

        bool MaximizeVisible { get; set; }

        void Maximize();

        void Restore();
    }
}
