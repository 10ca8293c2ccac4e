/*
 * Wraps an existing IDataSrc so it can be used from COM as a dispatch-only class that raises the
 * _IDataSrcEvents source interface. Every IDataSrc member is implemented explicitly and forwards
 * unchanged to Source, so the wrapper keeps no data of its own. Owning code raises the four
 * internal events through the Fire* methods, and each of these does nothing when no handler is
 * attached. Disposal only sets IsDisposed; it releases nothing and does not stop the forwarding.
 */
using RecordingInterface;
using System;
using System.Runtime.InteropServices;


namespace Perception.DataSrc.Core.COM
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDataSrcEvents))]
    [ComVisible(true)]
    public class DataSrcIDispatchWrapper : IDataSrc, IDisposable
    {
        /// <summary>
        /// Source is assigned first and checked afterwards, and a null source throws a plain
        /// Exception, so no instance ever holds a null Source and the forwarding members need no
        /// null checks.
        /// </summary>
        public DataSrcIDispatchWrapper(IDataSrc src)
        {
            Source = src;
            if (Source == null)
                throw new Exception("DataSource shouldn't be null");
        }
        public IDataSrc Source { get; private set; }

        /// <summary>
        /// The finalizer calls Dispose(false), which, like the explicit Dispose, only sets
        /// IsDisposed.
        /// </summary>
        ~DataSrcIDispatchWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// COM interop matches these event names to the methods of the _IDataSrcEvents interface
        /// named in ComSourceInterfaces, so renaming one breaks delivery to COM sinks.
        /// </summary>
        internal event IDataSrcEvent_DataAdded DataAdded;
        internal event IDataSrcEvent_DataChanged DataChanged;
        internal event IDataSrcEvent_InfoChanged InfoChanged;
        internal event IDataSrcEvent_PropertiesChanged PropertiesChanged;

        public void FirePropertiesChanged()
        {
            PropertiesChanged?.Invoke();
        }

        public void FireDataChanged()
        {
            DataChanged?.Invoke();
        }

        public void FireInfoChanged(DataSrcInfoMaskItem Mask)
        {
            InfoChanged?.Invoke(Mask);
        }

        public void FireDataAdded(double StartTime, double EndTime)
        {
            DataAdded?.Invoke(StartTime, EndTime);
        }

        /// <summary>
        /// The out value is whatever Source produces; the wrapper does not wrap or convert it.
        /// </summary>
        void IDataSrc.Data(double StartTime, double EndTime, out object Data)
        {
            Source.Data(StartTime, EndTime, out Data);
        }

        DataSourceDataType IDataSrc.DataType
        {
            get
            {
                return Source.DataType;
            }
        }

        void IDataSrc.GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            Source.GetUTCTime(out Year, out YearDay, out Time, out Valid);
        }

        object IDataSrc.GetValueAtTime(double Time)
        {
            return Source.GetValueAtTime(Time);
        }

        string IDataSrc.Name
        {
            get
            {
                return Source.Name;
            }
        }

        IProperties IDataSrc.Properties
        {
            get
            {
                return Source.Properties;
            }
        }

        DataSourceStatus IDataSrc.Status
        {
            get
            {
                return Source.Status;
            }
        }

        IDataSweeps IDataSrc.Sweeps
        {
            get
            {
                return Source.Sweeps;
            }
        }

        DataSourceTimeInfo IDataSrc.TimeInfo
        {
            get
            {
                return Source.TimeInfo;
            }
        }

        object IDataSrc.Value
        {
            get
            {
                return Source.Value;
            }
        }

        string IDataSrc.XUnit
        {
            get
            {
                return Source.XUnit;
            }
        }

        string IDataSrc.YUnit
        {
            get
            {
                return Source.YUnit;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        internal bool IsDisposed { get; private set; }

        /// <summary>
        /// The flag is ignored and both paths only mark the object disposed.
        /// </summary>
        private void Dispose(bool dispose)
        {
            IsDisposed = true;
        }
    }
}
