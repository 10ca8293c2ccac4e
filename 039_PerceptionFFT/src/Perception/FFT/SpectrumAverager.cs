namespace Perception.FFT
{
    /// <summary>
    /// Combines the auto power of successive frames by the average method: Fixed takes the mean
    /// of the first FrameCount frames and then holds it, Exponential weighs each new frame 1/n
    /// (n growing to FrameCount), MaximumHold keeps the largest value of each line, None passes
    /// each frame on alone.
    /// </summary>
    public class SpectrumAverager
    {
        private readonly object m_lock = new object();
        private double[] m_average;
        private int m_count;
        private AverageMethod m_method;
        private int m_frameCount;

        public SpectrumAverager(AverageMethod method, int frameCount)
        {
            m_method = method;
            m_frameCount = System.Math.Max(1, frameCount);
        }

        public AverageMethod Method
        {
            get { return m_method; }
            set
            {
                lock (m_lock)
                {
                    if (m_method != value)
                    {
                        m_method = value;
                        Reset();
                    }
                }
            }
        }

        public int FrameCount
        {
            get { return m_frameCount; }
            set
            {
                lock (m_lock)
                {
                    value = System.Math.Max(1, value);
                    if (m_frameCount != value)
                    {
                        m_frameCount = value;
                        Reset();
                    }
                }
            }
        }

        /// <summary>
        /// The number of frames in the average.
        /// </summary>
        public int Count => m_count;

        /// <summary>
        /// The average so far; null before the first frame.
        /// </summary>
        public double[] Average => m_average;

        public void Reset()
        {
            lock (m_lock)
            {
                m_average = null;
                m_count = 0;
            }
        }

        /// <summary>
        /// Adds the auto power of a frame and gives the new average. A frame of another line
        /// count starts the average again.
        /// </summary>
        public double[] Add(double[] autoPower)
        {
            lock (m_lock)
            {
                if (m_average == null || m_average.Length != autoPower.Length || m_method == AverageMethod.None)
                {
                    m_average = (double[])autoPower.Clone();
                    m_count = 1;
                    return m_average;
                }
                if ((m_method & AverageMethod.Fixed) == AverageMethod.Fixed && m_count >= m_frameCount)
                {
                    return m_average;
                }

                var average = (double[])m_average.Clone();
                int n = System.Math.Min(m_count + 1, m_frameCount);
                for (int k = 0; k < average.Length; k++)
                {
                    if ((m_method & AverageMethod.MaximumHold) == AverageMethod.MaximumHold)
                    {
                        average[k] = System.Math.Max(average[k], autoPower[k]);
                    }
                    else if ((m_method & AverageMethod.Exponential) == AverageMethod.Exponential)
                    {
                        average[k] += (autoPower[k] - average[k]) / n;
                    }
                    else
                    {
                        average[k] = (average[k] * m_count + autoPower[k]) / (m_count + 1);
                    }
                }
                m_average = average;
                m_count++;
                return m_average;
            }
        }
    }
}
