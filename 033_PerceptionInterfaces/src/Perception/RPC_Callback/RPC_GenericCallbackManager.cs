/*
 * Routes generic RPC calls by topic to registered handlers through one shared instance. A command
 * or request is first resolved to a handler, then to the item object that handler returns for the
 * item name. That object runs the call, and a method marked with RPCGenericAttribute may then
 * replace the result. The handler table is locked only while it is read or changed.
 */
namespace Perception.RPC_Callback
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using PerceptionCommon;

    /// <summary>
    /// The generic RPC handlers by topic. A command goes to the topic's handler for the item
    /// (ExecuteCommand), then to its [RPCGeneric(PostExecuteCommand)] method, whose result counts;
    /// a request goes to ExecuteRequest, and a [RPCGeneric(GetValue)] method gives the value.
    /// </summary>
    public sealed class RPC_GenericCallbackManager : IRPC_GenericCallbackManager
    {
        /// <summary>
        /// The only instance, created when the type initializes; the private constructor prevents
        /// any other.
        /// </summary>
        private static readonly RPC_GenericCallbackManager s_Instance = new RPC_GenericCallbackManager();

        /// <summary>
        /// Topics ignore case, so "Foo" and "foo" name the same handler.
        /// </summary>
        private readonly Dictionary<string, IRPC_GenericCallbackHandler> m_Handlers =
            new Dictionary<string, IRPC_GenericCallbackHandler>(StringComparer.OrdinalIgnoreCase);

        private RPC_GenericCallbackManager()
        {
        }

        public static RPC_GenericCallbackManager Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// False when the handler has no topic or another handler serves it.
        /// </summary>
        public bool RegisterHandler(IRPC_GenericCallbackHandler handler)
        {
            if (handler == null || string.IsNullOrEmpty(handler.Topic))
            {
                return false;
            }

            lock (m_Handlers)
            {
                IRPC_GenericCallbackHandler existing;
                if (m_Handlers.TryGetValue(handler.Topic, out existing))
                {
                    // Registering the same handler again returns true and changes nothing; a
                    // different handler for a topic already taken gets false, and the existing one
                    // stays.
                    return ReferenceEquals(existing, handler);
                }

                m_Handlers.Add(handler.Topic, handler);
                return true;
            }
        }

        public void UnregisterHandler(IRPC_GenericCallbackHandler handler)
        {
            if (handler == null || handler.Topic == null)
            {
                return;
            }

            lock (m_Handlers)
            {
                IRPC_GenericCallbackHandler existing;
                // Only the handler registered for the topic can remove it, so another object with
                // the same topic leaves the registration in place.
                if (m_Handlers.TryGetValue(handler.Topic, out existing) && ReferenceEquals(existing, handler))
                {
                    m_Handlers.Remove(handler.Topic);
                }
            }
        }

        public void ExecuteCommand(string Topic, string Item, string Command, ref RPC_CallbackResult CallResult)
        {
            IRPC_GenericCallbackHandler handler = FindItemHandler(Topic, Item);
            if (handler == null)
            {
                CallResult = RPC_CallbackResult.ItemNotFound;
                return;
            }

            // This result stands only when there is no PostExecuteCommand method; otherwise that
            // method's return value, called with the command alone, replaces it.
            CallResult = handler.ExecuteCommand(Item, Command);

            MethodInfo post = FindMethod(handler, RPCMethodType.PostExecuteCommand);
            if (post != null)
            {
                CallResult = (RPC_CallbackResult)post.Invoke(handler, new object[] { Command });
            }
        }

        public void ExecuteRequest(string Topic, string Item, string Request, ref string Result, ref RPC_CallbackResult CallResult)
        {
            IRPC_GenericCallbackHandler handler = FindItemHandler(Topic, Item);
            if (handler == null)
            {
                CallResult = RPC_CallbackResult.ItemNotFound;
                return;
            }

            string result;
            CallResult = handler.ExecuteRequest(Item, Request, out result);
            // A null result from the handler is returned as an empty string.
            Result = result ?? string.Empty;

            MethodInfo getValue = FindMethod(handler, RPCMethodType.GetValue);
            if (getValue != null)
            {
                // A GetValue method, called with no arguments, overrides both the result and the
                // status, reporting Ok even if ExecuteRequest failed.
                Result = (string)getValue.Invoke(handler, null) ?? string.Empty;
                CallResult = RPC_CallbackResult.Ok;
            }
        }

        private IRPC_GenericCallbackHandler FindItemHandler(string topic, string item)
        {
            IRPC_GenericCallbackHandler handler;
            lock (m_Handlers)
            {
                if (topic == null || !m_Handlers.TryGetValue(topic, out handler))
                {
                    return null;
                }
            }

            // GetItem runs outside the lock; a null item makes the callers report ItemNotFound.
            return handler.GetItem(item);
        }

        private static MethodInfo FindMethod(object handler, RPCMethodType methodType)
        {
            // Searches public and non-public instance methods by reflection on every call and
            // returns the first one whose attribute has the requested method type.
            foreach (MethodInfo method in handler.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attribute = (RPCGenericAttribute)Attribute.GetCustomAttribute(method, typeof(RPCGenericAttribute));
                if (attribute != null && attribute.MethodType == methodType)
                {
                    return method;
                }
            }

            return null;
        }
    }
}
