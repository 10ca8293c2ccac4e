/*
 * Wraps one input's name together with a SampleData that DataSubscriber.CollectData fills.
 * Available looks only at the equidistant Data; time-stamped data is reported by
 * SampleData.AsyncDataAvailable.
 */
namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal class InputData
    {
        public InputData(string name)
        {
            SampleData = new SampleData();
            Name = name;
        }

        public SampleData SampleData
        {
            get;
            private set;
        }

        public bool Available
        {
            get
            {
                return SampleData.DataAvailable;
            }
        }

        public string Name {  get; }
    }
}
