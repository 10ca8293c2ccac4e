// Stand-in for the Hbm.Api device library (simulated QuantumX system): what LogManager writes: everything, or errors only.
namespace Hbm.Api.Logging.Enums
{
    public enum LogLevel
    {
        All,
        Error
    }
}
