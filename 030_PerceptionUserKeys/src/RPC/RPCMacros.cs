/*
 * Exposes the user key manager's scripts through the generic RPC callback topic "Macros". The
 * constructor registers the handler with the callback manager singleton if one exists, and Dispose
 * unregisters it. GetMacros lists the name of each script, and RunMacro runs one script by name
 * with a context that logs instead of showing dialogs. Both check MacrosAllowed on every call,
 * while the generic command and request entry points refuse every call.
 */
#region Using-Directives

using System;
using System.Windows.Forms;
using Perception.Core.Diagnostics;
using Perception.Interfaces;
using Perception.RPC_Callback;
using PerceptionCommon;
#endregion Using-Directives

namespace Perception.UserKeys.RPC
{
    /// <summary>
    /// Context for scripts started over RPC: it has no owner window, and notifications go to the
    /// log instead of to the user.
    /// </summary>
    class RPCMacrosContect : IScriptContext
    {
        IWin32Window IScriptContext.OwnerWindow
        {
            get { return null; }
        }

        ScriptActionResult IScriptContext.NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
        {
            // Returns the script's proposed result unchanged; for example, a while action that
            // lacks its macro proposes Stop, gets Stop back, and RunMacro then reports
            // ItemNotFound.
            DiagnosticsLogger.LogInfo("Error executing macro " + action + " " + message);
            return actionResult;
        }
    }


    [RPCGenericItem("Macros", typeof(RPCMacros), false)]
    class RPCMacros : IRPC_GenericCallbackHandler, IDisposable
    {
        /// <summary>
        /// Written after every name, the last one included: scripts "A" and "B" give "A\x1B\x1",
        /// and no scripts give "".
        /// </summary>
        const char c_itemSeparator = '\x1';

        /// <summary>
        /// One context instance is shared by every RunMacro call.
        /// </summary>
        RPCMacrosContect _context = new RPCMacrosContect();
        UserKeyManager _manager = null;

        public RPCMacros(UserKeyManager manager)
        {
            _manager = manager;
            // If there is no manager instance, the handler is never registered, and Dispose skips
            // unregistering for the same reason.
            RPC_GenericCallbackManager gcbm = RPC_GenericCallbackManager.Instance;
            if (gcbm != null)
            {
                gcbm.RegisterHandler(this);
            }
        }

        [RPCGeneric(RPCMethodType.PostExecuteCommand)]
        public RPC_CallbackResult RunMacro(string macro)
        {
            if (!_manager.MacrosAllowed)
            {
                return RPC_CallbackResult.AccessDenied;
            }

            foreach (var action in _manager.ScriptManager.AvailableActions)
            {
                var script = action as IScript;
                // The name match is exact and case-sensitive, and only the first matching script
                // runs. If that script does not return Success, the caller gets ItemNotFound, the
                // same as for an unknown name.
                if (script != null && script.Name == macro)
                {
                    if (script.RunAction(_context) != ScriptActionResult.Success)
                    {
                        break;
                    }
                    else
                    {
                        return RPC_CallbackResult.Ok;
                    }
                }
            }

            return RPC_CallbackResult.ItemNotFound;
        }

        [RPCGeneric(RPCMethodType.GetValue)]
        public string GetMacros()
        {
            if (!_manager.MacrosAllowed)
            {
                // This empty reply cannot be told apart from a manager that has no scripts.
                return string.Empty;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Actions that are not IScript are skipped, so they are neither listed nor runnable by
            // name.
            foreach (var action in _manager.ScriptManager.AvailableActions)
            {
                var script = action as IScript;
                if (script != null)
                {
                    sb.Append(script.Name);
                    sb.Append(c_itemSeparator);
                }
            }
            return sb.ToString();
        }

        string IRPC_GenericCallbackHandler.Topic
        {
            get { return "Macros"; }
        }

        /// <summary>
        /// Generic commands and requests are refused for every item, whatever the command text.
        /// </summary>
        RPC_CallbackResult IRPC_GenericCallbackHandler.ExecuteCommand(string item, string command)
        {
            return RPC_CallbackResult.AccessDenied;
        }

        RPC_CallbackResult IRPC_GenericCallbackHandler.ExecuteRequest(string item, string request, out string result)
        {
            result = string.Empty;
            return RPC_CallbackResult.AccessDenied;
        }

        IRPC_GenericCallbackHandler IRPC_GenericCallbackHandler.GetItem(string item)
        {
            // Every item name, null included, resolves to this one handler.
            return this;
        }

        #region IDisposable Support
        /// <summary>
        /// Stops a repeated Dispose from unregistering a second time.
        /// </summary>
        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // With disposing false, only the flag is set and the handler stays registered.
                if (disposing)
                {
                    RPC_GenericCallbackManager gcbm = RPC_GenericCallbackManager.Instance;
                    if (gcbm != null)
                    {
                        gcbm.UnregisterHandler(this);
                    }
                }

                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
