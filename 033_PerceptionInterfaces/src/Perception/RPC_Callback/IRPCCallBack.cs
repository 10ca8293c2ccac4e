namespace Perception.RPC_Callback
{
    using PerceptionCommon;

    /// <summary>
    /// The program's remote-control callback as the RPC server calls it: items and commands by
    /// number.
    /// </summary>
    public interface IRPCCallBack
    {
        void GetItem(RPC_CallBackItem RequestedItem, ref object Value, out RPC_CallbackResult CallResult);

        void SetItem(RPC_CallBackItem SetItem, object Value, out RPC_CallbackResult CallResult);

        void PerformCommand(RPC_CallBackCommand RequestedItem, ref object Value, out RPC_CallbackResult CallResult);
    }
}
