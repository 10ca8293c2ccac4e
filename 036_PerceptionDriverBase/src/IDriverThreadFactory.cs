using System.Threading;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Makes the threads a driver runs its polling on.
    /// </summary>
    public interface IDriverThreadFactory
    {
        Thread CreateThread(ThreadStart start, string purpose);
    }
}
