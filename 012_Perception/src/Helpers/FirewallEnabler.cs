/*
 * Adds this assembly to the Windows firewall's allowed applications, first relaunching itself
 * elevated with the same arguments when not running as an administrator.
 */
using System.Linq;
using System.Reflection;

namespace Perception.Helpers
{
    internal class FirewallEnabler : ElevatedCommand
    {
        internal static bool EnableFirewall()
        {
            if (!IsAdministrator())
            {
                return RunElevated(System.Environment.GetCommandLineArgs());
            }

            // Skip(1) drops the executable path, so only the real arguments are searched for
            // /DEBUG.
            if (string.Join(" ", System.Environment.GetCommandLineArgs().Skip(1)).ToUpperInvariant().Contains("/DEBUG"))
                System.Windows.Forms.MessageBox.Show("Attach debugger to process");

            return FirewallAPI.Firewall.EnableApplication(Assembly.GetExecutingAssembly().Location);
        }
    }
}
