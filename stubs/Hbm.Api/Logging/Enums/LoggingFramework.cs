// Stand-in for the Hbm.Api device library (simulated QuantumX system): where LogManager writes.
namespace Hbm.Api.Logging.Enums
{
    public enum LoggingFramework
    {
        FileLog
    }
}
