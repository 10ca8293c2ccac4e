/*
 * Looks up engine texts by resource name. Each property passes its own name to Get, which asks a
 * ResourceManager, created on first use, for the string in Culture.
 */
namespace Perception.EngineCommon.Settings
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The engine-related texts (Strings.resx): the names of the real-time formula types and the
    /// texts of the engine's enum values (TypeName_Member, for EnumFormatter).
    /// </summary>
    public static class Strings
    {
        private static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                // The lazy creation takes no lock; two threads that read it first at the same
                // moment may each build a manager, and the last assignment stays.
                if (s_ResourceManager == null)
                {
                    // The base name must match the embedded resource's name; otherwise the first
                    // lookup throws MissingManifestResourceException.
                    s_ResourceManager = new ResourceManager("Perception.EngineCommon.Settings.Strings", typeof(Strings).Assembly);
                }
                return s_ResourceManager;
            }
        }

        /// <summary>
        /// While Culture is null, GetString uses the current thread's UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string IDS_RTFDB_TYPE_UNKNOWN { get { return Get("IDS_RTFDB_TYPE_UNKNOWN"); } }

        public static string IDS_RTFDB_TYPE_SCALAR { get { return Get("IDS_RTFDB_TYPE_SCALAR"); } }

        public static string IDS_RTFDB_TYPE_SYNC_ANALOG { get { return Get("IDS_RTFDB_TYPE_SYNC_ANALOG"); } }

        public static string IDS_RTFDB_TYPE_TC_ANGLE { get { return Get("IDS_RTFDB_TYPE_TC_ANGLE"); } }

        public static string IDS_RTFDB_TYPE_SYNC_EVENT { get { return Get("IDS_RTFDB_TYPE_SYNC_EVENT"); } }

        public static string IDS_RTFDB_TYPE_SYNC_SAMPLES { get { return Get("IDS_RTFDB_TYPE_SYNC_SAMPLES"); } }

        public static string IDS_RTFDB_TYPE_ASYNC_SAMPLES { get { return Get("IDS_RTFDB_TYPE_ASYNC_SAMPLES"); } }

        public static string IDS_RTFDB_TYPE_CYCLES { get { return Get("IDS_RTFDB_TYPE_CYCLES"); } }

        public static string IDS_RTFDB_TYPE_FILTERED_SYNC_ANALOG_INPUT { get { return Get("IDS_RTFDB_TYPE_FILTERED_SYNC_ANALOG_INPUT"); } }

        public static string IDS_RTFDB_TYPE_SYNC_BOOL { get { return Get("IDS_RTFDB_TYPE_SYNC_BOOL"); } }

        public static string IDS_RTFDB_TYPE_ASYNC_BOOL { get { return Get("IDS_RTFDB_TYPE_ASYNC_BOOL"); } }

        public static string IDS_RTFDB_TYPE_CAN_SAMPLES { get { return Get("IDS_RTFDB_TYPE_CAN_SAMPLES"); } }

        private static string Get(string name)
        {
            // A name missing from the resources yields null rather than an exception, so callers
            // can receive null from any property.
            return ResourceManager.GetString(name, Culture);
        }
    }
}
