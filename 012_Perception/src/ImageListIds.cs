using System;

namespace Perception
{
    /// <summary>
    /// Helper class used to store a bunch of imagelist Ids in one spot.
    /// </summary>
    internal abstract class ImageListIds
    {
        /// <summary>
        /// Protected constructor keeps this abstract holder from being created; only the static
        /// arrays are used.
        /// </summary>
        protected ImageListIds() { }

        /// <summary>
        /// Array of imagelist Ids for the Acquisition Control Group
        /// </summary>
        public static readonly int[] AcqControlIds = new int[] { 3011, 3012, 3013, 3014, 3015, 3021 };
        /// <summary>
        /// Imagelist ids for the Book Icon Group
        /// </summary>
        public static readonly int[] BooksIds = new int[] { 1011, 1012, -1, 1013 };
        /// <summary>
        /// Imagelist Ids for the File menu.
        /// </summary>
        public static readonly int[] FileMenuIds = new int[] { 1001, 1023, 1002, 1021, 1003, 1004 };
        /// <summary>
        /// Imagelist Ids for the additional File menu items.
        /// </summary>
        public static readonly int[] FileMenuMoreIds = new int[] { -1, -1, -1 };
        /// <summary>
        /// Imagelist Ids for the Misc. Group
        /// </summary>
        public static readonly int[] MiscIds = new int[] { 1033, 1041, -1, 5008, 1051, 5009 };
        /// <summary>
        /// Imagelist Ids for the Sheet menu.
        /// </summary>
        public static readonly int[] SheetMenuIds = new int[] { 1014 };
        /// <summary>
        /// Imagelist Ids for the Systems Group
        /// </summary>
        public static readonly int[] SystemIds = new int[] { 3031 };
        /// <summary>
        /// Imagelist Ids for the Tools Group
        /// </summary>
        public static readonly int[] ToolsIds = new int[] { -1, -1, -1, -1 };
        /// <summary>
        /// Imagelist Ids for the Automation Group
        /// </summary>
        public static readonly int[] AutomationIds = new int[] { -1, 4007, 4009, 4008, 4004, 4006 };

    }
}
