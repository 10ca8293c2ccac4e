/*
 * Exposes one read-only flag, IsLicensed, for callers to query.
 */
namespace Perception.SpectralDisplay.Data.Model
{
    public interface ILicenseProvider
    {
        bool IsLicensed { get; }
    }
}
