namespace Perception.Sheets
{
    /// <summary>
    /// The application's own sheet, which the program informs of its actions.
    /// </summary>
    public interface IApplicationSheet : ISheet
    {
        /// <summary>
        /// Returns false when the sheet refuses the action.
        /// </summary>
        bool PerformAction(ActionState state, Action action, params object[] args);
    }
}
