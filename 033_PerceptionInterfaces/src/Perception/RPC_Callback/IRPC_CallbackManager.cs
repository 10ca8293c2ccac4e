namespace Perception.RPC_Callback
{
    /// <summary>
    /// Hands remote-control requests to the handler registered for their item or command.
    /// </summary>
    public interface IRPC_CallbackManager
    {
        /// <summary>
        /// False when another handler already serves one of its items or commands.
        /// </summary>
        bool RegisterHandler(IRPC_CallbackHandler handler);

        void UnregisterHandler(IRPC_CallbackHandler handler);
    }
}
