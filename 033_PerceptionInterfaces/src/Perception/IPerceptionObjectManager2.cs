namespace Perception
{
    /// <summary>
    /// An object manager that also sets the visibility of the docking panes.
    /// </summary>
    public interface IPerceptionObjectManager2 : IPerceptionObjectManager
    {
        /// <summary>
        /// The visibility a pane gets; SameAsBefore leaves it as it is.
        /// </summary>
        PaneVisibility Adjust(PaneType paneType, PaneVisibility currentVisibility);
    }
}
