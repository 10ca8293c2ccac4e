/*
 * A one-out-of-N subscription that can be reconfigured in place; ModifySubscription keeps the
 * argument order of SubscribeOneOutOfN, with the reduction factor last.
 */
using DataSrcManager;
using RecordingInterface;

namespace Perception.DataSrc.Core.Interfaces
{
    public interface IPoolEntryOneOutOfNSubscription : IPoolEntrySubscription
    {
        void ModifySubscription(int iMMPairsPerBuffer, MonitorTriggerMode eStabilizerMode, double dTimeShift, double dHistory, int nReduction);
    }
}
