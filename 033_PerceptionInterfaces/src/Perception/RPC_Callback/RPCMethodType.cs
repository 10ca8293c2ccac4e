namespace Perception.RPC_Callback
{
    /// <summary>
    /// What a method marked with RPCGenericAttribute answers.
    /// </summary>
    public enum RPCMethodType
    {
        /// <summary>Called with no argument for a request; returns the value as text.</summary>
        GetValue,

        /// <summary>Called with the command text after the handler's ExecuteCommand; returns the
        /// RPC_CallbackResult.</summary>
        PostExecuteCommand,
    }
}
