using System;
using System.Runtime.InteropServices.ComTypes;
using DataSrcManager;
using Perception.DataSrc.Core;
using PerceptionCommon;
using RecordingInterface;

namespace Perception.UserVariables
{
    /// <summary>
    /// A variable that the program publishes as a data source in the data pool, under its pool name. Name is
    /// the name shown to the user; a hidden variable is one the user did not make. A change of value is raised
    /// as DataChanged through the source's connection point, which the pool entry hands on to its sinks.
    /// </summary>
    public abstract class UserDataSource : IDataSrc, IConnectionPointContainer
    {
        private readonly ConnectionPointContainer m_Events = new ConnectionPointContainer(typeof(_IDataSrcEvents));
        private readonly DataSrcProperties m_Properties = new DataSrcProperties();

        internal UserDataSource(string poolName, string name, bool hidden)
        {
            PoolName = poolName;
            Name = name;
            Hidden = hidden;
        }

        /// <summary>The name of the pool entry that holds this source.</summary>
        public string PoolName { get; private set; }

        public string Name { get; set; }

        public bool Hidden { get; set; }

        public abstract DataSourceDataType DataType { get; }

        protected abstract object RawValue { get; }

        object IDataSrc.Value
        {
            get { return RawValue; }
        }

        public IProperties Properties
        {
            get { return m_Properties; }
        }

        /// <summary>Sets (or adds) one property of the source.</summary>
        public void SetProperty(string name, object value)
        {
            IProperty property;
            m_Properties.AddProperty(name, out property);
            if (property != null)
                property.Value = value;
            m_Events.Fire<_IDataSrcEvents>(sink => sink.PropertiesChanged());
        }

        public void SetNumberFormatting(string numberFormatting)
        {
            SetProperty("NumberFormatting", numberFormatting);
        }

        public DataSourceStatus Status
        {
            get { return DataSourceStatus.Valid; }
        }

        public IDataSweeps Sweeps
        {
            get { return null; }
        }

        public DataSourceTimeInfo TimeInfo
        {
            get { return DataSourceTimeInfo.EQUIDISTANT; }
        }

        public string XUnit
        {
            get { return string.Empty; }
        }

        public virtual string YUnit
        {
            get { return string.Empty; }
        }

        /// <summary>A variable has one value at all times.</summary>
        public object GetValueAtTime(double Time)
        {
            return RawValue;
        }

        public void Data(double StartTime, double EndTime, out object Data)
        {
            Data = null;
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            DateTime now = DateTime.UtcNow;
            Year = now.Year;
            YearDay = now.DayOfYear;
            Time = now.TimeOfDay.TotalSeconds;
            Valid = false;
        }

        protected void RaiseDataChanged()
        {
            m_Events.Fire<_IDataSrcEvents>(sink => sink.DataChanged());
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
        }
    }
}
