using System.Collections.Generic;
using DataSrcManager;
using RecordingInterface;

namespace Perception.ManagedExport.ExportFramework.Helpers
{
    /// <summary>Data sources by name, from the data-source manager's pool.</summary>
    public static class DataSourceHelper
    {
        /// <summary>The data sources of these names; names not in the pool are left out.</summary>
        public static IDataSrc[] GetDataSrcFromDataSourceArray(string[] names)
        {
            List<IDataSrc> sources = new List<IDataSrc>();
            DataManagerClass manager = new DataManagerClass();
            foreach (string name in names ?? new string[0])
            {
                var entry = manager.PoolEntries[name];
                if (entry != null && entry.DataSource != null) sources.Add(entry.DataSource);
            }
            return sources.ToArray();
        }
    }
}
