namespace Perception.PowerWizard.Interfaces
{
    using Perception.DataSrc.Core;
    using System;
    using System.Drawing;

    /// <summary>
    /// Wraps a live recording data source by name; it supplies type, colour and units, but its data
    /// calls return nothing, and providing is never allowed.
    /// </summary>
    public class ActiveRecordingDataSourceDataProvider: IPWDataProvider, IPWDataNotifier, ISourceNamesProvider
    {
        private DataProviderProperties _props;

        /// <summary>
        /// The provider of the pool entry dataSourceName (e.g. "Active.RTFormulas.P1"), in the
        /// group groupName; its ID is the entry's name without the device prefix.
        /// </summary>
        public ActiveRecordingDataSourceDataProvider(string dataSourceName, string groupName)
        {
            ID = BuildID(dataSourceName);
            Name = dataSourceName;
            DataSourceName = dataSourceName;
            GroupName = groupName;
            CreateProperties(ID);
        }

        private string BuildID(string dataSourceName)
        {
            // DataSrcManager might prefix our data source name with device information (like a serial number)
            if (string.IsNullOrEmpty(dataSourceName))
            {
                // A null or empty name comes back as is.
                return dataSourceName;
            }

            string[] names = dataSourceName.Split('.');
            // Names with fewer than five dot-separated parts have no prefix to strip and are used
            // unchanged.
            if (names.Length < 5)
            {
                return dataSourceName;
            }

            string id = string.Empty;

            // The first three parts and the last two are skipped; only the middle parts form the
            // start of the id.
            for (int i = 3; i < names.Length - 2; i++)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    id += '.';
                }

                id += names[i];
            }

            // Second to last name will always be the data source name, last will be time, unless we hit a compatibility issue
            var dataSourceID = names[names.Length - 2];
            var dataSourceTime = names[names.Length - 1];

            // A-side and B-side are reversed here to work with LegacyCompatibility and ElementalLoadSeries 
            if (dataSourceID.Equals("A_side") || dataSourceID.Equals("B_side"))
            {
                // For the A_side and B_side names the separators are swapped, giving
                // middle_name.time instead of middle.name_time.
                if (!string.IsNullOrEmpty(id))
                {
                    id += "_";
                }

                id += dataSourceID;
                id += ".";
                id += dataSourceTime;
            }
            else
            {
                if (!string.IsNullOrEmpty(id))
                {
                    id += ".";
                }
                id += dataSourceID;
                id += "_";
                id += dataSourceTime;
            }

            System.Diagnostics.Debug.WriteLine("BuildID: " + dataSourceName + " > " + id);

            return id;
        }

        string IPWDataProvider.ID
        {
            get { return this.ID; }
        }

        string IPWDataProvider.Name
        {
            get { return this.Name; }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                return this.GroupName;
            }
            set
            {
                this.GroupName = value;
            }
        }

        bool IPWDataProvider.Enabled
        {
            get
            {
                return true;
            }
        }

        PWDataType IPWDataProvider.DataType
        {
            get
            {
                // Looked up fresh on every access, so the result follows the current pool
                // contents.
                RecordingInterface.IDataSrc dataSrc = this.GetDataSource();

                // A missing source is reported as Steady.
                return (dataSrc != null && dataSrc.TimeInfo == RecordingInterface.DataSourceTimeInfo.TriggerDeltaTime)
                    ? PWDataType.Calculated_async : PWDataType.Raw;
            }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get
            {
                return PWSignalType.Unknown;
            }
        }

        Color IPWDataProvider.Color
        {
            get
            {
                RecordingInterface.IDataSrc dataSrc = this.GetDataSource();
                // Only used as the output of GetPrimaryColor; the Empty return below covers a
                // missing source.
                Color color = new Color();
                if (dataSrc != null)
                {
                    DataSrc.Core.Extensions.IDataSrcExtensions.GetPrimaryColor(dataSrc, out color);
                    return color;
                }

                return Color.Empty;
            }
        }

        private RecordingInterface.IDataSrc GetDataSource()
        {
            var entries = Common.DataManagerWrapper.DataManager.PoolEntries;
            if (entries != null)
            {
                // Pool entries are keyed by Name.
                DataSrcManager.PoolEntry entry = entries[this.Name];

                if (entry != null)
                {
                    return entry.DataSource;
                }
            }

            return null;
        }

        string IPWDataProvider.Units
        {
            get
            {
                RecordingInterface.IDataSrc dataSrc = this.GetDataSource();
                return (dataSrc != null) ? dataSrc.YUnit : string.Empty;
            }
        }

        double IPWDataProvider.DisplayFrom
        {
            get { return 0; }
        }

        double IPWDataProvider.DisplayTo
        {
            get { return 0; }
        }

        // should be relevant in Slicer to all analysis
        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get
            {
                return PWSlicerRelevanceType.High;
            }
        }

        /// <summary>
        /// bind an EventHandler to this event that need data. called when new data are available.
        /// </summary>
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            // Handlers are discarded, so subscribers never receive DataAdded from this provider.
            add { }
            remove { }
        }

        /// <summary>
        /// get the data between the given times as two arrays. one for the values and one for the times.<br/>
        /// all available data within the time span will be provided, even if they do not agree to the span borders.
        /// </summary>
        /// <param name="startTime">absolute begin time</param>
        /// <param name="endTime">absolute end time</param>
        /// <param name="values">the data series</param>
        /// <param name="times">the time values of the data series</param>
        /// <param name="triggerTimes">the trigger times of the data series</param>
        void IPWDataProvider.GetData(
            double startTime,
            double endTime,
            out double[] values,
            out double[] times,
            out double[] triggerTimes)
        {
            // Empty arrays rather than null, so callers can iterate without a null check.
            values = new double[0];
            times = new double[0];
            triggerTimes = new double[0];
        }

        /// <summary>
        /// Get chart data for given time range.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="average"></param>
        /// <param name="values"></param>
        /// <param name="xStep"></param>
        /// <param name="triggerTimes"></param>
        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            // Unlike the other overload, this one returns null arrays and NaN.
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
        }

        /// <summary>
        /// Gets the X (time) increment of the data for the specified range.
        /// X(t) = X(0) + (t * XStep)
        /// </summary>
        /// <param name="startTime">Start time of range; this is a time relative to X(0).</param>
        /// <param name="endTime">End time of range; this is a time relative to X(0).</param>
        /// <returns></returns>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            // NaN signals that no step is known.
            return double.NaN;
        }

        void IPWDataNotifier.StartProviding() { }

        void IPWDataNotifier.StopProviding() { }

        /// <summary>
        /// e.g. taken from Perception's settings
        /// </summary>
        string IPWDataProvider.NumberFormatting
        {
            get; set;

        }

        /// <summary>
        /// Get or set the data provider's properties
        /// </summary>
        DataProviderProperties IPWDataProvider.Properties
        {
            get
            {
                return _props;
            }
            set
            {
                _props= value;
            }
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Derived classes call this to set the properties from an id.
        /// </summary>
        protected void CreateProperties(string id)
        {
            _props = new DataProviderProperties(id);
        }

        private string ID { get; set; }
        private string Name { get; set; }
        private string GroupName { get; set; }

        /// <summary>
        /// The key value for data provider
        /// </summary>
        /// <value>
        /// The key value for data provider.
        /// </value>
        private string DataSourceName { get; set; }

        #region ISourceNamesProvider

        string ISourceNamesProvider.RealTimeFormulaSourceName
        {
            get
            {
                return DataSourceName;
            }
        }

        string ISourceNamesProvider.DataSourceName
        {
            get
            {
                return DataSourceName;
            }
        }

        #endregion
    }
}
