namespace Perception.Interfaces.EngineCommon
{
    /// <summary>
    /// The sheet that shows the status of the remote probes.
    /// </summary>
    public interface IProbeStatusSheet
    {
    }
}
