// Part of the Windows API stand-in: the Windows Installer (msi) queries for an installed component. There is
// no installer database here: the environment variable PERCEPTION_MSI_COMPONENTS lists the installed
// components as "{component code}=path" entries separated by ';', e.g.
//   PERCEPTION_MSI_COMPONENTS="{77D72379-6464-0282-BBAA-2B6F0E8172EA}=/opt/perception/TALBEVIO.IntegratedSystem.Control.exe"
// Each listed component stands as its own product, whose product code is the component code. An unknown
// component gives "".
using System;

namespace Perception.Win32.Extensions
{
    public static class Msi
    {
        /// <summary>The product that installed the component, or "".</summary>
        public static string MsiGetProductCode(string szComponent)
        {
            return FindComponentPath(szComponent) != null ? szComponent : string.Empty;
        }

        /// <summary>The installed path of the component of the product, or "".</summary>
        public static string MsiGetComponentPath(string szProduct, string szComponent)
        {
            if (!string.Equals(szProduct, szComponent, StringComparison.OrdinalIgnoreCase))
                return string.Empty;
            return FindComponentPath(szComponent) ?? string.Empty;
        }

        private static string FindComponentPath(string component)
        {
            string setting = Environment.GetEnvironmentVariable("PERCEPTION_MSI_COMPONENTS") ?? string.Empty;
            foreach (string entry in setting.Split(';'))
            {
                int equals = entry.IndexOf('=');
                if (equals > 0 && string.Equals(entry.Substring(0, equals).Trim(), component, StringComparison.OrdinalIgnoreCase))
                    return entry.Substring(equals + 1).Trim();
            }
            return null;
        }
    }
}
