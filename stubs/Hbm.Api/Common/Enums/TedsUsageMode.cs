// Stand-in for the Hbm.Api device library (simulated QuantumX system): how a channel uses TEDS; numbered like ETedsUsageMode (cast by number).
namespace Hbm.Api.Common.Enums
{
    public enum TedsUsageMode
    {
        NotSupported = -1,
        Ignore = 0,
        UseIfAvailable = 1,
        UseRequired = 2,
        UseTemplateOnly = 3,
        UseManually = 100,
        Unknown = 101
    }
}
