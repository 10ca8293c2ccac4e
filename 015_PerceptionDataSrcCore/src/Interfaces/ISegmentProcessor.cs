using DataSrcManager;
using Perception.Data.Core.Interfaces;
using RecordingInterface;

namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary>
    /// A sample processor that can accept continguous data across the boundaries between data segments.
    /// The first segment in a call to ProcessData is referred to as the 'base segment'
    /// After each call to ProcessData, the [StartTime, EndTime] must specify the time range of data that 'could' be processed,
    /// got that is completely known to the library (e.g. ProcessData has not received all samples in that interval yet').
    /// On each call to ProcessData, StartTime must be greater than or equal to the StartTime set prior to the first call to ProcessData.
    /// </summary>
    public interface ISegmentProcessor : ISamplesProcessor
    { 
        /// <summary>
        /// The start time of the segments known so far. On each call to ProcessData, StartTime must be greater than or equal to the StartTime set prior to the first call to ProcessData.
        /// </summary>
        double StartTime {get;}
        /// <summary>
        /// The end time of the segments known so far.       
        /// </summary>
        double EndTime {get;}
        
        /// <summary>
        /// Returns true if a segment is received that is contiguous with the previously processed segment (contiguous = starttime == previousendtime + 1 time resolution)    
        /// </summary>
        bool IsContiguousWithPrevious {get; }
    }

}
