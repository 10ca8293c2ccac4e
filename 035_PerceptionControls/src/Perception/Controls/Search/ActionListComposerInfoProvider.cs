namespace Perception.Controls.Search
{
    using System.Collections.Generic;

    /// <summary>
    /// What an action list composer offers to add, and how it names and creates actions.
    /// </summary>
    public interface ActionListComposerInfoProvider
    {
        List<ISearchControlResultObject> GetObjects(string query);

        /// <summary>
        /// A new action for the chosen hit; null when none can be made.
        /// </summary>
        object CreateAction(ISearchControlResultObject action);

        bool IsMovableAction(object action);

        string GetActionName(object action);

        string GetActionDescription(object action);
    }
}
