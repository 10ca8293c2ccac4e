/*
 * Holds one input's data as an equidistant DataSegment, a time-stamped AsyncDataSegment, or
 * neither, together with its start time and unit. Each availability flag is true only for a
 * non-null segment whose freshly built Section is valid.
 */
namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal class SampleData
    {
        public DataSegment Data
        {
            get;
            set;
        }

        public AsyncDataSegment AsyncData
        {
            get;
            set;
        }

        public double StartTime
        {
            get;
            internal set;
        }

        public bool DataAvailable
        {
            get
            {
                return (Data != null && Data.Section.Valid);
            }
        }

        public bool AsyncDataAvailable
        {
            get
            {
                return (AsyncData != null && AsyncData.Section.Valid);
            }
        }

        public string YUnit
        {
            get;
            set;
        }
    }
}
