/*
 * Read-only settings: a fetch size and a number of cores.
 */
namespace Perception.Data.Core.Interfaces
{
    public interface IFetchConfig
    {
        int FetchSize { get; }

        int NumerOfCores { get; }
    }
}
