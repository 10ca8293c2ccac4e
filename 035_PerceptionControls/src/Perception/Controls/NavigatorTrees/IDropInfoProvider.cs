namespace Perception.Controls.NavigatorTrees
{
    using System.Windows.Forms;

    /// <summary>
    /// Decides about and takes what is dragged from a navigator tree onto a control.
    /// </summary>
    public interface IDropInfoProvider
    {
        bool DropAllowed(DragEventArgs drgevent);

        void HandleDrop(DragEventArgs drgevent);
    }
}
