// Stand-in for the licence dongle's API: the results of its calls. Ok is never returned here.
namespace LicenseDongle
{
    public enum DongleStatus
    {
        Ok = 0,
        KeyNotFound = 1,
        UpdateRefused = 2
    }
}
