namespace Perception
{
    /// <summary>
    /// A component that is given the callback for its restriction IDs.
    /// </summary>
    public interface IRestrictionsID_Callback_Setter
    {
        IRestrictionsID_Callback RestrictionsID_Callback { get; set; }
    }
}
