// Stand-in for the acquisition engine's RPC server (the remote-control server the engine hosts for external
// clients): only its start/stop state; the stand-in listens on no network port.
namespace Engine
{
    public interface RPCServer
    {
        void StartServer();
        void StopServer();
        RPCServerState RPCStatus { get; }
    }
}
