// Part of the Windows API stand-in: the Windows firewall API. A rule that lets a program through the
// firewall is recorded (SystemActions), never made on this machine.
using Perception.Win32;

namespace FirewallAPI
{
    public static class Firewall
    {
        /// <summary>Returns true once the rule for the program is recorded.</summary>
        public static bool EnableApplication(string applicationPath)
        {
            SystemActions.Record(string.Format("Firewall.EnableApplication: allow \"{0}\" through the firewall", applicationPath));
            return true;
        }
    }
}
