namespace Perception.RPC_Callback
{
    using System.Collections.Generic;
    using PerceptionCommon;

    /// <summary>
    /// Answers remote-control requests for the items and commands it lists.
    /// </summary>
    public interface IRPC_CallbackHandler
    {
        IEnumerable<RPC_CallBackItem> SupportedItems { get; }

        IEnumerable<RPC_CallBackCommand> SupportedCommands { get; }

        RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value);

        RPC_CallbackResult SetItem(RPC_CallBackItem item, object value);

        RPC_CallbackResult PerformCommand(RPC_CallBackCommand command, ref object value);
    }
}
