using Perception.RPC_Callback;

namespace Perception.PowerWizard.RPC
{
    internal static class RPCCallbackManagerProvider
    {
        /// <summary>
        /// The program's RPC callback manager: its RPC_CallbackManager property, which the program
        /// (012) has and IProgram (033) does not declare yet; null without one.
        /// </summary>
        internal static IRPC_CallbackManager GetRPCCallbackManager(IProgram program)
        {
            return program?.GetType().GetProperty("RPC_CallbackManager")?.GetValue(program) as IRPC_CallbackManager;
        }
    }
}
