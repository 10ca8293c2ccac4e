/*
 * Creates a MinMaxSubscription on the pool entry looked up by source name, passing the group,
 * history, length, interval and result count through unchanged.
 */
using Perception.DataSrc.Core;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class SubscriptionFactory : ISubscriptionFactory
    {
        public const double MAX_TIME_HISTORY = 20;

        public IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, double history, double lengthInSeconds, double intervalLength, int numberOfResults)
        {
            return new MinMaxSubscription(PoolEntryEx.GetPoolEntry(sourceName), groupName, history, lengthInSeconds, intervalLength, numberOfResults);
        }
    }
}
