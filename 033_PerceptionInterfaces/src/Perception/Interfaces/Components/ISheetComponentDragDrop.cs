namespace Perception.Interfaces.Components
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A component that passes drag and drop on to its sheet.
    /// </summary>
    public interface ISheetComponentDragDrop
    {
        event DragEventHandler ComponentDragEnter;

        event DragEventHandler ComponentDragOver;

        event DragEventHandler ComponentDragDrop;

        event EventHandler ComponentDragLeave;
    }
}
