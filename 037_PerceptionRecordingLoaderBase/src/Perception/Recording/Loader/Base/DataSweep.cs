using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>A run of Count equidistant samples: the first at X0 seconds, one every XStep seconds.</summary>
    public class DataSweep : IDataSweep
    {
        public DataSweep(double X0, double XStep, long Count)
        {
            this.X0 = X0;
            this.XStep = XStep;
            this.Count = Count;
            TriggerSource = TriggerSourceInfo.C_TRIGGER_SOURCE_NONE;
        }

        public double X0 { get; private set; }

        public double XStep { get; private set; }

        public long Count { get; private set; }

        public double StartTime
        {
            get { return X0; }
        }

        /// <summary>The end of the last sample's interval.</summary>
        public double EndTime
        {
            get { return X0 + Count * XStep; }
        }

        public double TriggerTime { get; private set; }

        public TriggerSourceInfo TriggerSource { get; private set; }

        /// <summary>A loaded sweep is complete.</summary>
        public bool Finished
        {
            get { return true; }
        }

        public void SetTriggerInfo(double Time, TriggerSourceInfo Source)
        {
            TriggerTime = Time;
            TriggerSource = Source;
        }
    }
}
