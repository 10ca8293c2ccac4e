namespace Perception.Controls.Interfaces
{
    using System;

    /// <summary>
    /// A control (a navigator tree, the status bar) with a current item whose properties the
    /// properties pane shows.
    /// </summary>
    public interface IItemContainer
    {
        event EventHandler CurrentItemChanged;

        IItemProperties CurrentItem { get; }
    }
}
