using System;
using System.Linq;
using System.Runtime.InteropServices;



// Warning!!!! This is a hardcoded directory to the version of matlab runtime we are using... If we get a new version of matlab this must change

namespace Perception.MATLAB
{
    public class MatlabSupport
    {
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        static extern IntPtr LoadLibrary(string filename);

        /// <summary>
        /// Runs once, on first use of this class, so the flag cannot change for the life of the
        /// process.
        /// </summary>
        static IntPtr s_hMatlabLib = LoadMatlabDlls();
        static IntPtr LoadMatlabDlls()
        {

            // The switch is matched case-insensitively anywhere in the command line.
            if (Environment.CommandLine.ToUpper().Contains("/NOMATLAB"))
            {
                // Don't call LoadLibrary if we are in trace mode because it will put up a popup if any of the runtime wasn't found
                return IntPtr.Zero;
            }
            // A zero handle, returned on load failure, makes IsMATLABSupported false.
            return LoadLibrary("mclmcrrt9_1.dll");
        }
        public static bool IsMATLABSupported
        {
            get
            {
                return s_hMatlabLib != IntPtr.Zero;
            }
        }
    }
}
