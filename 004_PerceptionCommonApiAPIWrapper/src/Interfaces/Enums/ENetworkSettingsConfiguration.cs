/*
 * How a device gets its network settings; no member is zero, so
 * default(ENetworkSettingsConfiguration) is unnamed.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum ENetworkSettingsConfiguration
    {
        Dhcp     = 1,
        Static   = 2
    }
}
