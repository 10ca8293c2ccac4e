using DataSrcManager;

namespace Perception.UserVariables
{
    /// <summary>
    /// The program's pool variables: each one is put into the data pool under its pool name (an existing entry
    /// of that name gets the new source) as a global parameter entry, and taken out again when it is removed.
    /// </summary>
    public class UserDataSources
    {
        private static readonly UserDataSources s_Instance = new UserDataSources();

        private UserDataSources()
        {
        }

        public static UserDataSources Instance
        {
            get { return s_Instance; }
        }

        public NumericalDataSource CreateNumber(string poolName, string name, bool hidden)
        {
            NumericalDataSource source = new NumericalDataSource(poolName, name, hidden);
            Publish(source, PoolEntryType.Double | PoolEntryType.Parameter | PoolEntryType.GLOBAL);
            return source;
        }

        public StringDataSource CreateString(string poolName, string name, bool hidden)
        {
            StringDataSource source = new StringDataSource(poolName, name, hidden);
            Publish(source, PoolEntryType.STRING | PoolEntryType.Parameter | PoolEntryType.GLOBAL);
            return source;
        }

        /// <summary>Takes the source out of the pool; null or a source no longer in the pool is passed over.</summary>
        public void RemoveDatasource(UserDataSource source)
        {
            if (source == null)
                return;
            PoolEntries entries = new DataManagerClass().PoolEntries;
            if (entries.EntryExists(source.PoolName))
                entries[source.PoolName].RemoveDataSource(source);
        }

        private static void Publish(UserDataSource source, PoolEntryType type)
        {
            PoolEntry entry = new DataManagerClass().PoolEntries[source.PoolName];
            entry.EntryType = type;
            entry.DataSource = source;
        }
    }
}
