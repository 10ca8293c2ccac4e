namespace Perception
{
    /// <summary>
    /// Hands out the base restriction ID of an item (a sheet, a component).
    /// </summary>
    public interface IRestrictionsID_Callback
    {
        /// <summary>
        /// The item's base restriction ID; negative when it has none.
        /// </summary>
        int GetRestrictionsID(object item);
    }
}
