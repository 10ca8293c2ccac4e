/*
 * Registers ASCII text recordings with the loader framework: CanLoadRecording rates a file name by
 * its extension, and LoadRecording builds an ASCIIRecording from it.
 */
using Perception.Recording.Loader.Base;
using RecordingInterface;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Perception.Recording.Loader.ASCII
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class ASCIIRecordingLoader : DataRecordingLoader, IRecordingLoader
    {
        /// <summary>
        /// Returns 50 for .txt or .asc in any letter case, and 0 for any other or missing
        /// extension; the file's content is not inspected.
        /// </summary>
        public override int CanLoadRecording(string Name)
        {
            string Ext = Path.GetExtension(Name);

            if (string.IsNullOrEmpty(Ext))
                return 0;

            if (string.Equals(Ext, ".txt", StringComparison.CurrentCultureIgnoreCase))
                return 50;

            if (string.Equals(Ext, ".asc", StringComparison.CurrentCultureIgnoreCase))
                return 50;

            return 0;
        }

        public override string Description
        {
            get { return "ASCII Recording files"; }
        }

        public override string Extension
        {
            // Pipe-separated list of the handled extensions, matching the checks in
            // CanLoadRecording.
            get { return "txt|asc"; }
        }

        public override IRecording LoadRecording(string Name)
        {
            return new ASCIIRecording(Name);
        }
    }
}
