namespace Perception.RPC_Callback
{
    using System;

    /// <summary>
    /// Names the topic a generic RPC handler class serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RPCGenericItemAttribute : Attribute
    {
        public RPCGenericItemAttribute(string topic, Type handlerType, bool createInstance)
        {
            Topic = topic;
            HandlerType = handlerType;
            CreateInstance = createInstance;
        }

        public string Topic { get; private set; }

        public Type HandlerType { get; private set; }

        /// <summary>
        /// False when the program creates and registers the handler itself.
        /// </summary>
        public bool CreateInstance { get; private set; }
    }
}
