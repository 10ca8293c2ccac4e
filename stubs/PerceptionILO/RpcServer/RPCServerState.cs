// Stand-in for the acquisition engine's RPC server: the states of the server.
namespace Engine
{
    public enum RPCServerState
    {
        RPC_SERVER_STATE_STOPPED,
        RPC_SERVER_STATE_RUNNING
    }
}
