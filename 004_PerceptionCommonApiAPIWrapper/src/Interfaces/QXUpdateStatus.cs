/*
 * Carries one device's update progress to an UpdateStatusCallback, with fields in declared order
 * and strings marshalled as Unicode.
 */
using System.Runtime.InteropServices;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public delegate void UpdateStatusCallback(int DevId, ref QXUpdateStatus pStatus);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct QXUpdateStatus
    {
        public string TaskName;
        public double TaskProgress;
        public double OverallProgress;
        /// <summary>
        /// I1 marshals each bool as one byte instead of the default four-byte Win32 BOOL, keeping
        /// the field offsets aligned.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool Success;
        [MarshalAs(UnmanagedType.I1)]
        public bool Rebooting;
        public string ErrorMessage;
        [MarshalAs(UnmanagedType.I1)]
        public bool Finished; // true if device has finished the udpate process (Success = false if update aborted)
    }
}
