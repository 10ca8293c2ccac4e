/*
 * A min/max subscription that can be reconfigured in place; unlike SubscribeMinMax,
 * ModifySubscription takes the trigger mode second, before the time frame.
 */
using DataSrcManager;
using RecordingInterface;

namespace Perception.DataSrc.Core.Interfaces
{
    public interface IPoolEntryMinMaxSubscription : IPoolEntrySubscription
    {
        void ModifySubscription(int iMMPairsPerBuffer,
        MonitorTriggerMode eStabilizerMode,
        double dTimeFrame,
        double dTimeShift,
        double dHistory);
    }
}
