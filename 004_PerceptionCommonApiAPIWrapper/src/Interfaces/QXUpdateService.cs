/*
 * Pairs a service type name with its port for ConnectDevice, laid out sequentially with Unicode
 * strings for native marshalling.
 */
using System.Runtime.InteropServices;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct QXUpdateService
    {
        public string Type;
        public ushort Port;

        public QXUpdateService(string type, ushort port) {
            Type = type;
            Port = port;
        }
    }
}
