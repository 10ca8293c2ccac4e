namespace Perception.Driver.Base
{
    /// <summary>
    /// Receives the properties a channel stores with a recording.
    /// </summary>
    public interface IRWPropertyContainer
    {
        void SetProperty(StoredProperties property, object value);
    }
}
