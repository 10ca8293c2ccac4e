/*
 * Every subscription is itself a pool entry and adds only explicit cancellation.
 */
namespace Perception.DataSrc.Core.Interfaces
{
    public interface IPoolEntrySubscription : IPoolEntryEx
    {
        void CancelSubscription();
    }
}
