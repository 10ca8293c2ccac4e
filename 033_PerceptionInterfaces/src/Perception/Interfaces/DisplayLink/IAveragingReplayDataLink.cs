namespace Perception.Interfaces.DisplayLink
{
    /// <summary>
    /// Replayed data averaged over a range, requested by hand.
    /// </summary>
    public interface IAveragingReplayDataLink
    {
        void ManualRequest(double starttime, double averageStart, double requestStart, bool clearCache);
    }
}
