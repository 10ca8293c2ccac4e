namespace Perception.Controls
{
    /// <summary>
    /// Hands on a yes/no value that changed.
    /// </summary>
    public delegate void OnBooleanValueChangedEventHandler(bool bValue);
}
