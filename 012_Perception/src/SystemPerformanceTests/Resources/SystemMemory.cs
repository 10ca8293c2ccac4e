using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Perception.SystemPerformanceTests.Resources
{
    /// <summary>
    /// Physical memory and page file size of this computer: from the operating system's memory
    /// status where it tells it (Windows), else from /proc/meminfo.
    /// </summary>
    internal static class SystemMemory
    {
        /// <summary>Installed memory in bytes; 0 when unknown.</summary>
        public static ulong PhysicalBytes
        {
            get
            {
                try { return new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory; }
                catch (Exception) { return MemInfo("MemTotal"); }
            }
        }

        /// <summary>Page file (swap) size in bytes; 0 when there is none or it is unknown.</summary>
        public static ulong PageFileBytes
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    try
                    {
                        var info = new Microsoft.VisualBasic.Devices.ComputerInfo();
                        return info.TotalVirtualMemory > info.TotalPhysicalMemory ? info.TotalVirtualMemory - info.TotalPhysicalMemory : 0;
                    }
                    catch (Exception) { }
                }
                return MemInfo("SwapTotal");
            }
        }

        private static ulong MemInfo(string key)
        {
            try
            {
                foreach (string line in File.ReadAllLines("/proc/meminfo"))
                {
                    Match m = Regex.Match(line, "^" + key + @":\s+(\d+)\s*kB");
                    if (m.Success) return ulong.Parse(m.Groups[1].Value) * 1024;
                }
            }
            catch (Exception) { }
            return 0;
        }
    }
}
