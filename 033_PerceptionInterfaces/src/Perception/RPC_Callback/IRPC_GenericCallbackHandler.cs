namespace Perception.RPC_Callback
{
    using PerceptionCommon;

    /// <summary>
    /// Answers remote-control requests by topic and item name.
    /// </summary>
    public interface IRPC_GenericCallbackHandler
    {
        string Topic { get; }

        /// <summary>
        /// The handler of one item of the topic; null when the item is unknown.
        /// </summary>
        IRPC_GenericCallbackHandler GetItem(string item);

        RPC_CallbackResult ExecuteCommand(string item, string command);

        RPC_CallbackResult ExecuteRequest(string item, string request, out string result);
    }
}
