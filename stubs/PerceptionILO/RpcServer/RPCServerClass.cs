// Stand-in for the acquisition engine's RPC server: a plain server object that records whether it was started.
namespace Engine
{
    public class RPCServerClass : RPCServer
    {
        public RPCServerState RPCStatus { get; private set; } = RPCServerState.RPC_SERVER_STATE_STOPPED;

        public void StartServer()
        {
            RPCStatus = RPCServerState.RPC_SERVER_STATE_RUNNING;
        }

        public void StopServer()
        {
            RPCStatus = RPCServerState.RPC_SERVER_STATE_STOPPED;
        }
    }
}
