namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// The scaling of a channel's samples from a time on (value = Y0 + YStep * sample) and the range a display
    /// shows.
    /// </summary>
    public class DataVNorm
    {
        public DataVNorm(double Time, double Y0, double YStep)
        {
            this.Time = Time;
            this.Y0 = Y0;
            this.YStep = YStep;
            DisplayFrom = double.NaN;
            DisplayTo = double.NaN;
        }

        public double Time { get; private set; }

        public double Y0 { get; private set; }

        public double YStep { get; private set; }

        public double DisplayFrom { get; set; }

        public double DisplayTo { get; set; }
    }
}
