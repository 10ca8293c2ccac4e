/*
 * Gives typed access to the merge window's strings and icon, read by name from the resources of
 * this class's assembly. A resource name that isn't found returns null instead of failing at build
 * time.
 */
namespace Perception.PNRF_Merger
{
    /// <summary>
    /// Texts and image of the merge window (Merger).
    /// </summary>
    internal class Merger_Resource
    {
        private static global::System.Resources.ResourceManager s_ResourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and then reused. Its base name must match
                // the resource set's namespace-qualified name.
                return s_ResourceManager ?? (s_ResourceManager = new global::System.Resources.ResourceManager("Perception.PNRF_Merger.Merger_Resource", typeof(Merger_Resource).Assembly));
            }
        }

        /// <summary>
        /// Null, the default, makes every lookup use the thread's current UI culture. Setting it
        /// fixes the language for all the strings below.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>The recording {0} is the reference recording of the merge.{1}Remove it anyway?</summary>
        internal static string IDS_CONFIRM_MASTER_REMOVE { get { return ResourceManager.GetString("IDS_CONFIRM_MASTER_REMOVE", Culture); } }
        /// <summary>Remove reference recording</summary>
        internal static string IDS_CONFIRM_MASTER_REMOVE_TITLE { get { return ResourceManager.GetString("IDS_CONFIRM_MASTER_REMOVE_TITLE", Culture); } }
        /// <summary>pnrf</summary>
        internal static string IDS_FILE_OPEN_DEFAULT_EXTENSION { get { return ResourceManager.GetString("IDS_FILE_OPEN_DEFAULT_EXTENSION", Culture); } }
        /// <summary>Recordings (*.pnrf)|*.pnrf|All files (*.*)|*.*</summary>
        internal static string IDS_FILE_OPEN_FILTER { get { return ResourceManager.GetString("IDS_FILE_OPEN_FILTER", Culture); } }
        /// <summary>Add recordings to merge</summary>
        internal static string IDS_FILE_OPEN_TITLE { get { return ResourceManager.GetString("IDS_FILE_OPEN_TITLE", Culture); } }
        /// <summary>pnrf</summary>
        internal static string IDS_FILE_SAVE_DEFAULT_EXTENSION { get { return ResourceManager.GetString("IDS_FILE_SAVE_DEFAULT_EXTENSION", Culture); } }
        /// <summary>Recordings (*.pnrf)|*.pnrf</summary>
        internal static string IDS_FILE_SAVE_FILTER { get { return ResourceManager.GetString("IDS_FILE_SAVE_FILTER", Culture); } }
        /// <summary>Save the merged recording as</summary>
        internal static string IDS_FILE_SAVE_TITLE { get { return ResourceManager.GetString("IDS_FILE_SAVE_TITLE", Culture); } }
        /// <summary>Merging...</summary>
        internal static string IDS_STATUS_MERGING_BUSY { get { return ResourceManager.GetString("IDS_STATUS_MERGING_BUSY", Culture); } }
        /// <summary>Merge complete.</summary>
        internal static string IDS_STATUS_MERGING_COMPLETE { get { return ResourceManager.GetString("IDS_STATUS_MERGING_COMPLETE", Culture); } }
        /// <summary>
        /// GetObject returns the stored object, which is cast to Bitmap here; an entry of another
        /// type would make the cast throw.
        /// </summary>
        internal static System.Drawing.Bitmap MergeTo_icon { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("MergeTo_icon", Culture); } }
    }
}
