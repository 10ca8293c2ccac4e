namespace Perception.Core.FileSystem
{
    using System;
    using System.IO;

    /// <summary>
    /// The program's data folders on this machine. The names are only built here: a folder is
    /// created by whoever writes into it, so a missing data folder still tells that the program
    /// has not run here yet. The class is not static so that another library can derive a class
    /// of its own name from it and reach the same folders.
    /// </summary>
    public class Folders
    {
        private const string c_Company = "SELDAVIK";
        private const string c_Product = "Perception";
        private const string c_Diagnostics = "Diagnostics";

        protected Folders()
        {
        }

        /// <summary>
        /// The data folder shared by every user of this machine: SELDAVIK\Perception below the
        /// common application data folder.
        /// </summary>
        public static string CommonApplicationData
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), c_Company, c_Product);
            }
        }

        /// <summary>
        /// The folder that takes the log files, the asserts and the diagnostics metadata.
        /// </summary>
        public static string Diagnostics
        {
            get { return Path.Combine(CommonApplicationData, c_Diagnostics); }
        }
    }
}
