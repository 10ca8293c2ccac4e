namespace Perception.Common
{
    using DataSrcManager;

    /// <summary>
    /// The program's data pool (the data-source manager), made once.
    /// </summary>
    public static class DataManagerWrapper
    {
        private static readonly DataManager s_DataManager = new DataManagerClass();

        public static DataManager DataManager
        {
            get { return s_DataManager; }
        }
    }
}
