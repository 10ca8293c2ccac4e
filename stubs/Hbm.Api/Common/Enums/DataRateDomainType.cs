// Stand-in for the Hbm.Api device library (simulated QuantumX system): time base of the sample rates; numbered like EDataRateDomainType (cast by number).
namespace Hbm.Api.Common.Enums
{
    public enum DataRateDomainType
    {
        Classic = 0,
        Decimal = 2,
        Binary = 3
    }
}
