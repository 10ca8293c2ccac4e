namespace Perception.Interfaces
{
    /// <summary>
    /// The state of a user button.
    /// </summary>
    public enum UserButtonState
    {
    }
}
