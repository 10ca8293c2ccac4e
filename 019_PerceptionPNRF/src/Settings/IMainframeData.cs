/*
 * Describes a mainframe: editable names plus a read-only address and serial number.
 */
namespace Perception.PNRF.Settings
{
    public interface IMainframeData
    {
        string Name { get; set; }
        string NetworkName { get; set; }
        string IPAddress { get; }
        string SerialNumber { get; }
    }
}
