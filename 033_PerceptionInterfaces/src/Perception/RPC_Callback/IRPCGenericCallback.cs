namespace Perception.RPC_Callback
{
    using PerceptionCommon;

    /// <summary>
    /// The program's remote-control callback for requests and commands by topic and item name.
    /// </summary>
    public interface IRPCGenericCallback
    {
        void ExecuteCommand(string Topic, string Item, string Command, out RPC_CallbackResult CallResult);

        void ExecuteRequest(string Topic, string Item, string Request, out string Result, out RPC_CallbackResult CallResult);
    }
}
