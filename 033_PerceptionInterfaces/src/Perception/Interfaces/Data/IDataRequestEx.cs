namespace Perception.Interfaces.Data
{
    /// <summary>
    /// A data request that knows the frames around its own.
    /// </summary>
    public interface IDataRequestEx
    {
        void GetCurrent(out double start, out double end);

        void GetNextAndPrevious(out double next, out double previous);
    }
}
