/*
 * Holds one process-wide IAsyncSampleConverter, created lazily, behind a singleton that is also
 * created lazily. Instance and Convertor both use double-checked locking on the same lock. The
 * converter is static, so every Instance shares it. By default it is a CAsyncSampleConverterClass
 * wrapped in ConvertorWrapper. The setter can replace it with any converter, null included, in
 * which case the next get builds a new default. DestroyInstance clears both, so the next access
 * rebuilds them.
 */
using RecordingLoaders;

namespace Perception.DataSrc.Core.Waveform
{
    public class AsyncSampleConvertor
    {
        public static AsyncSampleConvertor Instance
        {
            get
            {
                // The unlocked check returns the existing instance; the lock is taken only while
                // no instance exists.
                if (s_Instance != null) return s_Instance;
                lock (s_lock)
                {
                    if (s_Instance == null)
                        s_Instance = new AsyncSampleConvertor();
                }
                return s_Instance;
            }
        }

        public static void DestroyInstance()
        {
            lock (s_lock)
            {
                s_AsyncSampleConvertor = null;
                s_Instance = null;
            }
        }

        public IAsyncSampleConverter Convertor
        {
            get
            {
                if (s_AsyncSampleConvertor != null) return s_AsyncSampleConvertor;
                lock (s_lock)
                {
                    if (s_AsyncSampleConvertor == null)
                    {
                        // The as cast gives null if the object does not implement the interface,
                        // and the wrapper then returns null data instead of failing.
                        var Async = new CAsyncSampleConverterClass() as IAsyncSampleConverter;
                        s_AsyncSampleConvertor = new ConvertorWrapper(Async);
                    }
                }
                return s_AsyncSampleConvertor;
            }
            set
            {
                lock (s_lock)
                {
                    s_AsyncSampleConvertor = value;
                }
            }
        }
        private AsyncSampleConvertor() { }

        private static AsyncSampleConvertor s_Instance = null;
        private static object s_lock = new object();
        private static RecordingLoaders.IAsyncSampleConverter s_AsyncSampleConvertor = null;

        private class ConvertorWrapper : RecordingLoaders.IAsyncSampleConverter
        {
            private RecordingLoaders.IAsyncSampleConverter m_RealConvertor;
            public ConvertorWrapper(RecordingLoaders.IAsyncSampleConverter realConvertor)
            {
                m_RealConvertor = realConvertor;
            }

            public void ConvertSamples(RecordingInterface.IDataSegment itfSegment, RecordingInterface.DataSourceResultType ResultType, int FirstSample,
                                        int ResultCount, int Reduction, ConversionMode Mode, double dTimeBefore, double dValueBefore, double dTimeAfter,
                                        double dValueAfter, out object OutData)
            {
                // With no real converter the wrapper sets OutData to null rather than throwing.
                if (m_RealConvertor != null)
                {
                    m_RealConvertor.ConvertSamples(itfSegment, ResultType, FirstSample, ResultCount, Reduction, Mode,
                                        dTimeBefore, dValueBefore, dTimeAfter, dValueAfter, out OutData);
                }
                else
                    OutData = null;
            }
        }
    }
}
