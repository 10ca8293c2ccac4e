/*
 * COM-visible singleton that receives RPC callbacks (get item, set item, perform command) and
 * routes each to the handler registered for that key. Registration is all-or-nothing: it is
 * refused if the handler is already present or any of its keys is taken, so each key maps to at
 * most one handler. Lookups hold m_HandlersLock only to find the handler, and the handler runs
 * outside the lock. Missing handlers and handler exceptions both yield Failed. String-based
 * generic calls are forwarded to RPC_GenericCallbackManager.Instance.
 */
using System;
using System.Collections.Generic;
using PerceptionCommon;

using Perception.RPC_Callback;
using Perception.Win32;

namespace Perception
{
    // This class is the entry point for IRPCCall based objects
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class RPC_CallbackManager : IRPC_CallbackManager, IRPC_GenericCallbackManager, IRPCCallBack, IRPCGenericCallback
    {
        /// <summary>
        /// Guards only lazy creation of the singleton; the handler tables use m_HandlersLock.
        /// </summary>
        private static object m_Lock = new object();
        private static RPC_CallbackManager s_Instance = null;
        /// <summary>
        /// Held in a static field and never reset in this class once the singleton is published.
        /// </summary>
        private static DataSrcManager.RunningObjectManager s_RunningObjectManager = null;

        private RPCHandlers m_LegacyHandler = null;

        private object m_HandlersLock = new object();

        /// <summary>
        /// Each item key maps to exactly one handler, while a handler may own many keys; the same
        /// holds for the command table below.
        /// </summary>
        private Dictionary<RPC_CallBackItem, IRPC_CallbackHandler> m_RegisteredItems =
            new Dictionary<RPC_CallBackItem, IRPC_CallbackHandler>();

        private Dictionary<RPC_CallBackCommand, IRPC_CallbackHandler> m_RegisteredCommands =
            new Dictionary<RPC_CallBackCommand, IRPC_CallbackHandler>();

        private RPC_CallbackManager()
        {
            m_LegacyHandler = new RPCHandlers(this);
        }

        public static RPC_CallbackManager Instance
        {
            get
            {
                lock (m_Lock)
                {
                    // Creation and publication in the running-object manager both happen once,
                    // inside the lock, so concurrent first callers share one instance.
                    if (s_Instance == null)
                    {
                        s_Instance = new RPC_CallbackManager();
                        
                        s_RunningObjectManager = new DataSrcManager.RunningObjectManagerClass();
                        s_RunningObjectManager.SetRunningObject(DataSrcManager.RunningObjectType.RPC_CALLBACK_MANAGER, s_Instance);

                    }
                }
                return s_Instance;
            }
        }

        #region IRPCCallBack Members

        void IRPCCallBack.GetItem(RPC_CallBackItem RequestedItem, ref System.Object Value, out RPC_CallbackResult CallResult)
        {
            CallResult = GetItemWithRegisteredHandler(RequestedItem, ref Value);
        }

        void IRPCCallBack.SetItem(RPC_CallBackItem SetItem, System.Object Value, out RPC_CallbackResult CallResult)
        {
            CallResult = SetItemWithRegisteredHandler(SetItem, Value);
        }

        void IRPCCallBack.PerformCommand(RPC_CallBackCommand RequestedItem, ref System.Object Value,
                   out RPC_CallbackResult CallResult)
        {
            CallResult = PerformCommandWithRegisteredHandler(RequestedItem, ref Value);
        }

        #endregion

        #region IRPC_CallbackManager Members

        public bool RegisterHandler(IRPC_CallbackHandler handler)
        {
            // The check and the inserts share one lock, so two concurrent registrations with
            // overlapping keys cannot both pass the check.
            lock (m_HandlersLock)
            {
                if (IsHandlerRegistrationPossible(handler))
                {
                    RegisterCommands(handler);
                    RegisterItems(handler);
                    return true;              
                }
            }
            return false;
        }

        /// <summary>
        /// Unregistering a handler that owns no entries does nothing.
        /// </summary>
        public void UnregisterHandler(IRPC_CallbackHandler handler)
        {
            lock (m_HandlersLock)
            {
                if (IsHandlerRegistered(handler))
                {
                    PruneCommands(handler);
                    PruneItems(handler);                    
                }
            }        
        }
        #endregion

        #region Get/Register Callback Items
        
        /// <summary>
        /// A handler counts as registered only if it is a value in either table, so one with no
        /// items and no commands never shows up; registering it returns true yet stores nothing.
        /// </summary>
        private bool IsHandlerRegistered(IRPC_CallbackHandler handler)
        {
            ICollection<IRPC_CallbackHandler> RegisteredItems = m_RegisteredItems.Values;
            ICollection<IRPC_CallbackHandler> RegisteredCommands = m_RegisteredCommands.Values;
            if (RegisteredItems.Contains(handler) || RegisteredCommands.Contains(handler))
                return true;

            return false;
        }

        /// <summary>
        /// One clash is enough: if A owns item Y, a handler offering X and Y is refused entirely
        /// and X stays unregistered.
        /// </summary>
        private bool AreItemsAlreadyRegistered(IRPC_CallbackHandler handler)
        {
            ICollection<RPC_CallBackItem> RegisteredItems = m_RegisteredItems.Keys;

            foreach (RPC_CallBackItem item in handler.SupportedItems)
            {
                if (RegisteredItems.Contains(item))
                    return true;
            }
            return false;
        }

        private bool AreCommandsAlreadyRegistered(IRPC_CallbackHandler handler)
        {
            ICollection<RPC_CallBackCommand> RegisteredCommands = m_RegisteredCommands.Keys;

            foreach (RPC_CallBackCommand item in handler.SupportedCommands)
            {
                if (RegisteredCommands.Contains(item))
                    return true;
            }
            return false;
        }

        private bool IsHandlerRegistrationPossible(IRPC_CallbackHandler handler)
        {

            if (IsHandlerRegistered(handler))
                return false;
            if (AreItemsAlreadyRegistered(handler))
                return false;
            if (AreCommandsAlreadyRegistered(handler))
                return false;


            return true;
        }

        private void RegisterCommands(IRPC_CallbackHandler handler)
        {
            foreach (RPC_CallBackCommand Command in handler.SupportedCommands)
            {
                m_RegisteredCommands.Add(Command, handler);
            }

        }

        private void RegisterItems(IRPC_CallbackHandler handler)
        {

            foreach (RPC_CallBackItem Item in handler.SupportedItems)
            {
                m_RegisteredItems.Add(Item, handler);
            }
        }


        private void PruneItems(IRPC_CallbackHandler handler)
        {
            // Builds a new dictionary without the handler's entries and swaps it in; values are
            // compared by reference, and the caller already holds m_HandlersLock.
            Dictionary<RPC_CallBackItem, IRPC_CallbackHandler> RetainedItems = new Dictionary<RPC_CallBackItem, IRPC_CallbackHandler>();

            foreach (KeyValuePair<RPC_CallBackItem, IRPC_CallbackHandler> pair in m_RegisteredItems)
            {
                if (pair.Value != handler)
                    RetainedItems.Add(pair.Key, pair.Value);
            }

            m_RegisteredItems = RetainedItems;

        }

        private void PruneCommands(IRPC_CallbackHandler handler)
        {
            Dictionary<RPC_CallBackCommand, IRPC_CallbackHandler> RetainedItems = new Dictionary<RPC_CallBackCommand, IRPC_CallbackHandler>();

            foreach (KeyValuePair<RPC_CallBackCommand, IRPC_CallbackHandler> pair in m_RegisteredCommands)
            {
                if (pair.Value != handler)
                    RetainedItems.Add(pair.Key, pair.Value);
            }

            m_RegisteredCommands = RetainedItems;
        }
        #endregion

        #region Get/Perform Registered Handler
        /// <summary>
        /// The lock covers only the lookup; the caller invokes the returned handler after release,
        /// so a slow handler does not block registration.
        /// </summary>
        private IRPC_CallbackHandler GetCallbackHandler(RPC_CallBackItem item)
        {
            lock (m_HandlersLock)
            {
                if (m_RegisteredItems.ContainsKey(item))
                {
                    return m_RegisteredItems[item];
                }
            }
            return null;
        }

        private  IRPC_CallbackHandler GetCallbackHandler(RPC_CallBackCommand command)
        {
            lock (m_HandlersLock)
            {
                if (m_RegisteredCommands.ContainsKey(command))
                {
                    return m_RegisteredCommands[command];
                }
            }
            return null;
        }

        private RPC_CallbackResult GetItemWithRegisteredHandler(RPC_CallBackItem item, ref object value)
        {
            // Failed is the default, covering the case where no handler owns the item.
            RPC_CallbackResult result = RPC_CallbackResult.Failed;
            IRPC_CallbackHandler handler = GetCallbackHandler(item);

            if (handler != null)
            {
                try
                {
                    result = handler.GetItem(item, ref value);
                }
                catch (Exception ex)
                {
                    // Exceptions are not rethrown: they are reported through the assertion and
                    // turned into Failed, so nothing propagates back to the RPC caller.
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RPC_CallbackManager: IRPC_CallbackHandler.GetItem Exception: {0} {1} {2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    result = RPC_CallbackResult.Failed;
                }
            }

            return result;
        }
        
        private RPC_CallbackResult SetItemWithRegisteredHandler(RPC_CallBackItem item, object value)
        {
            RPC_CallbackResult result = RPC_CallbackResult.Failed;
            IRPC_CallbackHandler handler = GetCallbackHandler(item);

            if (handler != null)
            {
                try
                {
                    result = handler.SetItem(item, value);
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RPC_CallbackManager: IRPC_CallbackHandler.SetItem Exception: {0} {1} {2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    result = RPC_CallbackResult.Failed;
                }
            }

            return result;
        }
        
        private RPC_CallbackResult PerformCommandWithRegisteredHandler(RPC_CallBackCommand item, ref object value)
        {
            RPC_CallbackResult result = RPC_CallbackResult.Failed;
            IRPC_CallbackHandler handler = GetCallbackHandler(item);

            if (handler != null)
            {
                try
                {
                    result = handler.PerformCommand(item, ref value);
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RPC_CallbackManager: IRPC_CallbackHandler.PerformCommand Exception: {0} {1} {2}", ex.Message, Environment.NewLine, ex.StackTrace));
                    result = RPC_CallbackResult.Failed;
                }
            }

            return result;
        }
        #endregion

        #region Generic Additions
        #region IRPC_GenericCallbackManager Members
        
        /// <summary>
        /// Generic handlers live in a separate manager, not in this class's item and command
        /// tables; the overloads differ only by handler type.
        /// </summary>
        public bool RegisterHandler(IRPC_GenericCallbackHandler handler)
        {
            return RPC_GenericCallbackManager.Instance.RegisterHandler(handler);
        }

        public void UnregisterHandler(IRPC_GenericCallbackHandler handler)
        {
            RPC_GenericCallbackManager.Instance.UnregisterHandler(handler);
        }

        #endregion

        #region IRPCGenericCallback Members

        public void ExecuteCommand(string Topic, string Item, string Command, out RPC_CallbackResult CallResult)
        {
            // The out parameters are preset before being passed by reference, so they hold Failed
            // and an empty string if the generic manager leaves them untouched.
            CallResult = RPC_CallbackResult.Failed;
            RPC_GenericCallbackManager.Instance.ExecuteCommand(Topic, Item, Command, ref CallResult);
        }

        public void ExecuteRequest(string Topic, string Item, string Request, out string Result, out RPC_CallbackResult CallResult)
        {
            Result = string.Empty;
            CallResult = RPC_CallbackResult.Failed;
            RPC_GenericCallbackManager.Instance.ExecuteRequest(Topic, Item, Request, ref Result, ref CallResult);
        }

        #endregion

        #endregion

    }
}
