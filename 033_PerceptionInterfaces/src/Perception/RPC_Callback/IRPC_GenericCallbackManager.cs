namespace Perception.RPC_Callback
{
    /// <summary>
    /// Hands remote-control requests to the handler of their topic.
    /// </summary>
    public interface IRPC_GenericCallbackManager
    {
        bool RegisterHandler(IRPC_GenericCallbackHandler handler);

        void UnregisterHandler(IRPC_GenericCallbackHandler handler);
    }
}
