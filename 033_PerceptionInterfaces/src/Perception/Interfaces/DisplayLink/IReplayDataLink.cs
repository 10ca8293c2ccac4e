namespace Perception.Interfaces.DisplayLink
{
    using Perception.DataSrc.Core.Interfaces;
    using Perception.Interfaces.Data;

    /// <summary>
    /// The data behind a replayed display: its time range and the requests for its frames.
    /// </summary>
    public interface IReplayDataLink
    {
        double DataStartTime { get; }

        double DataEndTime { get; }

        object Data { get; }

        IDataRequest CreateDataRequest(IDataRequestInfo request);
    }
}
