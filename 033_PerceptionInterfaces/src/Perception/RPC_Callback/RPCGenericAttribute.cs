namespace Perception.RPC_Callback
{
    using System;

    /// <summary>
    /// Marks a method of a generic RPC handler that answers requests or commands.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RPCGenericAttribute : Attribute
    {
        public RPCGenericAttribute(RPCMethodType methodType)
        {
            MethodType = methodType;
        }

        public RPCMethodType MethodType { get; private set; }
    }
}
