/*
 * Holds the element names used to read and rewrite the recording-info and mainframe-info XML
 * during a merge. The merge code finds groups, mainframes and recorders, and their names and
 * serial numbers, by these strings. Changing one of them changes which XML elements are found and
 * edited.
 */
namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        internal class PNRFTags
        {
            internal static string Mainframe = "Mainframe";
            internal static string Group = "Group";
            internal static string Groups = "Groups";
            internal static string GroupName = "GroupName";
            internal static string StorageInfo = "StorageInfo";
            internal static string Storage = "Storage";
            /// <summary>
            /// The three UTC start fields map to element names that carry a UTC prefix.
            /// </summary>
            internal static string Year = "UTCYear";
            internal static string Day = "UTCDay";
            internal static string Time = "UTCTime";
            internal static string Mainframes = "Mainframes";
            internal static string Name = "Name";
            internal static string Recorder = "Recorder";

            internal static string PhysicalName = "PhysicalName";
            internal static string SerialNumber = "SerialNumber";

            internal static string NetworkName = "NetworkName";
            internal static string IPAddress = "IPAdress";

            internal static string MainframeNetworkName = "MainframeNetworkName";
            internal static string MainframeSerialNumber = "MainframeSerialNumber";
        }
    }
}
