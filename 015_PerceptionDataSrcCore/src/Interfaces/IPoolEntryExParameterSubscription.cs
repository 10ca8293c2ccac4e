/*
 * A parameter subscription whose measurement interval can be changed after SubscribeParameter has
 * created it.
 */
namespace Perception.DataSrc.Core.Interfaces
{
    public interface IPoolEntryExParameterSubscription : IPoolEntrySubscription
    {
        void ModifySubscription(double measurementInterval);
    }
}
