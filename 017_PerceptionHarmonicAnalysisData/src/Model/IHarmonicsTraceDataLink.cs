/*
 * Ties a trace to its data source and data time range; DataRequest reads DataSource to load frames
 * and writes the results to Trace.Data.
 */
namespace Perception.HarmonicAnalysis.Data.Model
{
    using System.ComponentModel;
    using Perception.HarmonicAnalysis.Data.Interfaces;
    using RecordingInterface;

    public interface IHarmonicsTraceDataLink : INotifyPropertyChanged
    {
        IHATrace Trace { get; }
        IDataSrc DataSource { get; }
        TimeRange DataTimeRange { get; }
    }
}
