// Stand-in for the Hbm.Api device library (simulated QuantumX system): addressing of a device; numbered like ENetworkSettingsConfiguration.
namespace Hbm.Api.Common.Enums
{
    public enum NetworkSettingsConfiguration
    {
        Automatic = 1,
        Manual = 2
    }
}
