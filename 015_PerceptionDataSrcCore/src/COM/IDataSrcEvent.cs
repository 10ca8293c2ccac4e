/*
 * Delegate shapes for four data-source notifications; only DataAdded carries a start and end time,
 * and only InfoChanged carries a mask.
 */
using RecordingInterface;

namespace Perception.DataSrc.Core.COM
{
    public delegate void IDataSrcEvent_DataChanged();
    public delegate void IDataSrcEvent_DataAdded(double StartTime, double EndTime);
    public delegate void IDataSrcEvent_InfoChanged(RecordingInterface.DataSrcInfoMaskItem Mask);
    public delegate void IDataSrcEvent_PropertiesChanged();
}
