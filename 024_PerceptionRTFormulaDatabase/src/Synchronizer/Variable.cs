/*
 * Immutable description of an input variable. DataSubscriber uses Name as the subscription source
 * and key, passes ExcludeFromSubscription to SubscribeMinMax, and stores Identifier with the
 * subscription.
 */
namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal class Variable
    {
        public Variable(string name, object identifier, bool waveForm, bool createDataSource, bool excludeFromSubscription)
        {
            this.Name = name;
            this.Identifier = identifier;
            this.WaveForm = waveForm;
            this.CreateDataSource = createDataSource;
            this.ExcludeFromSubscription = excludeFromSubscription;
        }

        public string Name { get; }
        public object Identifier { get; }
        public bool WaveForm { get; }
        public bool CreateDataSource { get; }
        public bool ExcludeFromSubscription { get; }
    }
}
