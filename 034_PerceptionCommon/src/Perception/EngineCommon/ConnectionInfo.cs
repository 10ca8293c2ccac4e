namespace Perception.EngineCommon
{
    /// <summary>
    /// How mainframes are to be connected: RestoreFactoryDefaults sets their settings back to the
    /// factory's on connecting.
    /// </summary>
    public class ConnectionInfo
    {
        public bool RestoreFactoryDefaults { get; set; }
    }
}
