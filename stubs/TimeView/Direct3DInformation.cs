// Part of the TimeView stand-in: what the display renderer reports about the graphics of this
// machine. The renderer draws with Direct3D, which only Windows has.
using System;
using System.IO;

namespace TimeView
{
    public interface IDirect3DInformation
    {
        bool Direct3DSupported { get; }
        bool AllMonitorsSameRefreshRate { get; }
    }

    public class CDirect3DInformationClass : IDirect3DInformation
    {
        /// <summary>True on Windows with the Direct3D 9 runtime; false elsewhere (this machine).</summary>
        public bool Direct3DSupported
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT &&
                       File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "d3d9.dll"));
            }
        }

        /// <summary>Refresh rates cannot be read without Direct3D; the monitors count as alike.</summary>
        public bool AllMonitorsSameRefreshRate
        {
            get { return true; }
        }
    }
}
